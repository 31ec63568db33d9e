/*
 * Shows a signed number pop-up where the last UI touch landed. It chooses a sign sprite by the
 * number's sign, hands the magnitude to NumberSprites, and restarts the Plus1 animation.
 */
using UnityEngine;

public class HomeDpPlusOnTapObj : MonoBehaviour
{
    [SerializeField]
    UISprite sprPlus;
    [SerializeField]
    Animator anim;

    public void Play(int num)
    {
        this.gameObject.SetActive(true);
        sprPlus.enabled = true;
        this.transform.GetChild(0).gameObject.SetActive(true);

        // Only x and y follow the touch; z stays as it was.
        this.transform.position = new Vector3(UICamera.lastWorldPosition.x, UICamera.lastWorldPosition.y, this.transform.position.z);

        if (num >= 0)
        {
            sprPlus.spriteName = "Num00_12";
        }
        else
        {
            sprPlus.spriteName = "Num00_14";
            num = -num;
        }

        NumberSprites spr = GetComponent<NumberSprites>();
        spr.SetNumber(num);

        // Rebind resets the Animator, so Plus1 replays from its start on every call.
        anim.Rebind();
        anim.Play("Plus1");
    }
}
