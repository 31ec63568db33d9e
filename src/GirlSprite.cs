/*
 * Controls one costumed character. It is built from a resources prefab whose direct child sprites
 * form the body, and it can carry a shadow sprite as a sibling. It computes a BoxCollider2D
 * covering all the sprites, wires tap callbacks onto each sprite, tests rays against designated
 * heart areas, and plays Animator states. A face sprite replays the clip for the current
 * expression at random intervals of 0.5 to 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GirlSprite : MonoBehaviour {
    public int costumeId;

    public enum eFaceType {
        Normal = 0,
        Happy,
        Angry,
        Trouble,
        Blush,

    }

    /// <summary>
    /// Rebuilt by Initialize from the direct children that carry a Uni2DSprite.
    /// </summary>
    [SerializeField]
    private List<Uni2DSprite> sprites;
    private UI2DSprite sprMask;
    private bool isInitialized;
    private Bounds bounds;
    private Animator animator;
    [SerializeField]
    private Uni2DSprite sprFace;

    [SerializeField]
    private GameObject[] goHeartPopAreas;

    /// <summary>
    /// Taken from goHeartPopAreas if any are set; otherwise filled with each body sprite's
    /// collider.
    /// </summary>
    private Collider[] colHeartPopAreas;

    private eFaceType faceType;
    public bool isEnableFaceAnim;
    /// <summary>
    /// Seconds left until the face clip replays; it starts at 0, so the first enabled Update plays
    /// the clip at once.
    /// </summary>
    private float waitSecond;
    /// <summary>
    /// Instantiate applies this value to the parent's x and y scale, not to the sprite itself.
    /// </summary>
    public float scale = 1;

    void Start() {
        if (!isInitialized) {
            Initialize();
        }
    }

    /// <summary>
    /// The prefab path is "Sprite_Cos" plus the costume suffix for cosId and optionId.
    /// </summary>
    public static GirlSprite Instantiate(int cosId, GameObject parent, int optionId = 0) {
        GirlSprite girlSprite = null;
        string uri = "Sprite_Cos" + CostumeMgr.GetCostumeIdSuffix(cosId, optionId);
        GameObject instance = Instantiate(Resources.Load(uri)) as GameObject;
        girlSprite = instance.GetComponent<GirlSprite>();

        Vector3 source_pos = instance.transform.localPosition;
        Vector3 scale = new Vector3(girlSprite.scale, girlSprite.scale, 1.0f);
        Transform tr = instance.transform;
        // Assigning the parent keeps the world position, so the prefab's own local position is
        // restored on the next line.
        tr.parent = parent.transform;
        tr.localPosition = source_pos;
        tr.localRotation = Quaternion.identity;
        tr.localScale = Vector3.one;
        // Overwrites the parent's scale with this prefab's scale field.
        tr.parent.localScale = scale;

        instance.layer = LayerMask.NameToLayer("BG");
        instance.SetActive(true);
        girlSprite.Initialize();

        // New instances start with the Animator disabled and face animation off.
        girlSprite.StopAnim();
        return girlSprite;
    }
	
    public void Initialize() {
        // Clearing first allows Initialize to run again without duplicating entries.
        sprites.Clear();
        for (int i = 0; i < transform.childCount; i++) {
            var child = transform.GetChild(i);
            Uni2DSprite child_sprite = child.GetComponent<Uni2DSprite>();
            if (child_sprite != null) {
                sprites.Add(child_sprite);
                child_sprite.gameObject.layer = LayerMask.NameToLayer("BG");
                // This refers to the character's own rigidbody, not the child's, and turns off
                // gravity when one is present.
                if (rigidbody) {
                    rigidbody.useGravity = false;
                }
            }
        }

        if (goHeartPopAreas != null && goHeartPopAreas.Length > 0) {
            colHeartPopAreas = new Collider[goHeartPopAreas.Length];
            for (int i = 0; i < colHeartPopAreas.Length; i++) {
                colHeartPopAreas[i] = goHeartPopAreas[i].collider;
            }
        }
        else {
            colHeartPopAreas = new Collider[sprites.Count];
            for (int i = 0; i < colHeartPopAreas.Length; i++) {
                colHeartPopAreas[i] = sprites[i].collider;
            }
        }

        // Min and max start at zero, so the box always includes the local origin. For example, one
        // 40×20 sprite at (50,0) gives min (0,-10) and max (70,10), so the size is (70,20) and the
        // centre is (35,0).
        Vector3 boundsMin = Vector3.zero;
        Vector3 boundsMax = Vector3.zero;
        foreach (Uni2DSprite spr in sprites) {
            // Uses the sprite's data width and height around its local position, ignoring child
            // scale and rotation.
            float halfWidth = spr.SpriteData.spriteWidth / 2f;
            float halfHeigth = spr.SpriteData.spriteHeight / 2f;
            float l = spr.transform.localPosition.x - halfWidth;
            float t = spr.transform.localPosition.y + halfHeigth;
            float r = spr.transform.localPosition.x + halfWidth;
            float b = spr.transform.localPosition.y - halfHeigth;

            if (l < boundsMin.x) {
                boundsMin.x = l;
            }

            if (t > boundsMax.y) {
                boundsMax.y = t;
            }

            if (r > boundsMax.x) {
                boundsMax.x = r;
            }

            if (b < boundsMin.y) {
                boundsMin.y = b;
            }
        }

        bounds.SetMinMax(boundsMin, boundsMax);

        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();
        if (!boxCollider) {
            boxCollider = gameObject.AddComponent<BoxCollider2D>();
        }

        boxCollider.size = bounds.size;
        boxCollider.center = bounds.center;

        // iOSならば Trigger OFF
        if(GameDefine.iOS){
            boxCollider.isTrigger = true;
        }
        Debug.Log("bounds = " + bounds);
        isInitialized = true;
    }

    /// <summary>
    /// EventDelegate.Set replaces any existing callbacks, so calling this again swaps the handlers
    /// instead of adding more.
    /// </summary>
    public void SetTapEvent(EventDelegate.Callback onPress, EventDelegate.Callback onRelease) {
        for (int i = 0; i < sprites.Count; i++) {
            UIEventTrigger uiEvent = sprites[i].gameObject.GetComponent<UIEventTrigger>();
            if (!uiEvent) {
                uiEvent = sprites[i].gameObject.AddComponent<UIEventTrigger>();
            }
            EventDelegate.Set(uiEvent.onPress, onPress);
            EventDelegate.Set(uiEvent.onRelease, onRelease);
        }
    }

    public static GirlSprite InstantiateWithMask(int cosId, int optId, GameObject parent, bool isMask) {
        GirlSprite girlSprite = GirlSprite.Instantiate(cosId, parent, optId);
        if (isMask) {
            girlSprite.CopyMask();
        }
        return girlSprite;
    }

    /// <summary>
    /// The resource name is "Cos" plus the two-digit costume id plus "_Shadow"; for example,
    /// costumeId 7 gives "Cos07_Shadow". The shadow sprite is added under the parent, pushed 10
    /// units further along z, and offset and scaled using the costume table entry for this id.
    /// </summary>
    public void CopyMask() {
        string uri = "Cos" + this.costumeId.ToString("D2") + "_Shadow";
        Sprite spr = Resources.Load<Sprite>(uri);
        GameObject obj = NGUITools.AddChild(transform.parent.gameObject);
        obj.name = uri;
        this.sprMask = obj.AddComponent<UI2DSprite>();
        this.sprMask.sprite2D = spr;
        this.sprMask.MakePixelPerfect();
        Vector3 position = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 10);
        position.x += SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[this.costumeId].maskPosX;
        position.y += SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[this.costumeId].maskPosY;
        float scale = SingletonMonoBehaviour<CostumeMgr>.Instance.idxResCostumes[this.costumeId].maskScale;

        obj.transform.localPosition = position;
        obj.transform.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// Returns the left, top, right and bottom edges of the Collider2D's world bounds as points on
    /// the axes, with the other coordinates zero. The call also overwrites the cached bounds.
    /// </summary>
    public Vector3[] GetSides() {
        Vector3[] ret = new Vector3[4];
        Collider2D col = this.GetComponent<Collider2D>();
        bounds = col.bounds;
        
        ret[0] = new Vector3(bounds.min.x, 0f);
        ret[1] = new Vector3(0f, bounds.max.y);
        ret[2] = new Vector3(bounds.max.x, 0f);
        ret[3] = new Vector3(0f, bounds.min.y);
        
        return ret;
    }

    public void PlayAnim(string stateName) {
        if (!this.animator) {
            this.animator = GetComponent<Animator>();
            if (!this.animator) {
                return;
            }
        }
        this.animator.enabled = true;
        this.animator.Play(stateName);
    }

    /// <summary>
    /// If there is no Animator this returns early and StopFaceAnimation is not reached.
    /// </summary>
    public void StopAnim() {
        if (!this.animator) {
            this.animator = GetComponent<Animator>();
            if (!this.animator) {
                return;
            }
        }
        this.animator.enabled = false;
        StopFaceAnimation();
    }

    /// <summary>
    /// The shadow is destroyed first, because it is a sibling and would survive destroying this
    /// object.
    /// </summary>
    public void DestroyWithMask() {
        if (this.sprMask) {
			GameObject.DestroyImmediate(this.sprMask.gameObject);
		}
		GameObject.DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Copies the template tween's colours, curve, duration and delay onto the shadow sprite and
    /// starts it. CopyMask must have run first.
    /// </summary>
    internal TweenColor MaskFadeOut(TweenColor tcSrc, Shader maskShader) {
        TweenColor tc = sprMask.gameObject.AddComponent<TweenColor>();
        tc.gameObject.AddComponent<AnimatedColor>();
        tc.from = tcSrc.from;
        tc.to = tcSrc.to;
        tc.animationCurve = tcSrc.animationCurve;
        tc.duration = tcSrc.duration;
        tc.delay = tcSrc.delay;
        tc.enabled = true;
        tc.PlayForward();
        return tc;
    }

    /// <summary>
    /// Returns true when there are no areas or when running on iOS; otherwise it returns true if
    /// any area's collider is hit within distance. Initialize must have filled the area array
    /// before this is called.
    /// </summary>
    public bool IsHeartPopArea(Ray ray, float distance) {
        if (colHeartPopAreas.Length == 0) {
            return true;
        }

        // iOSならば、ハートはレイキャストチェック無いで消える
        if(GameDefine.iOS){
            return true;
        }

        RaycastHit hit;
        for (int i = 0; i < colHeartPopAreas.Length; i++ ) {
            if (colHeartPopAreas[i].Raycast(ray, out hit, distance)) {
                return true;
            }
        }

        return false;
    }

    public void ChangeFaceType(eFaceType _faceType) {
        StopFaceAnimation();

        faceType = _faceType;
        // The expression index must be below ClipCount; for example, Blush (4) needs at least five
        // clips, otherwise face animation stays off.
        PlayFaceAnimationAuto();
    }

    public void PlayFaceAnimationAuto(){
        if (sprFace == null) return;

        if (sprFace.spriteAnimation.ClipCount > (int)faceType) {
            isEnableFaceAnim = true;
            PlayFaceAnimation();
        }
    }

    private void PlayFaceAnimation() {
        if (sprFace == null) return;
        if (sprFace.spriteAnimation.ClipCount > (int)faceType) {
            sprFace.spriteAnimation.Stop();
            sprFace.spriteAnimation.Play((int)faceType);
            // The end handler is reassigned on every play, replacing the previous one.
            sprFace.spriteAnimation.onAnimationEndEvent = delegate(Uni2DAnimationEvent uni2dAnimEvent) {
                sprFace.spriteAnimation.Play();
                sprFace.spriteAnimation.Stop();
            };
        }
    }

    public void StopFaceAnimation() {
        isEnableFaceAnim = false;
    }

    /// <summary>
    /// Loops while the object is active, replaying the face clip after a random wait of 0.5 to 5
    /// seconds.
    /// </summary>
    IEnumerator FaceAnimationCoroutine() {
        while (this.gameObject.activeSelf) {
            PlayFaceAnimation();

            float waitSecond = Random.Range(0.5f, 5.0f);

            yield return new WaitForSeconds(waitSecond);
        }
    }

    void Update() {
        if (isEnableFaceAnim) {
            // RealTime.deltaTime is used, so the countdown ignores Time.timeScale.
            this.waitSecond -= RealTime.deltaTime;
            if (this.waitSecond < 0) {
                PlayFaceAnimation();
                this.waitSecond = Random.Range(0.5f, 5.0f);
            }
        }
    }
}
