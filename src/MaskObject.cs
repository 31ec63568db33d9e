/*
 * Places two black quads, the children named Left and Right, on either side of a 16:9 view area to
 * cover the extra width of wider screens. Nothing happens until Camera.main exists; then the bars
 * are sized once from the Camera returned by Find.FindAnyWay and blEnable is set, so later frames
 * return at once and later resizes change nothing.
 */
using UnityEngine;

/*
	特定アスペクト比以下の場合に黒くマスクしてくれるクラス
 */
public class MaskObject : MonoBehaviour {

    private bool  blEnable;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (blEnable)
        {
            return;
        }

        if (Camera.main != null)
        {
            Camera cam = Find.FindAnyWay(transform, "Camera").GetComponent<Camera>();
            float aspect = 1.7777778f;
            // Screen pixels per world unit; at 2436x1125 with orthographicSize 5 this is 112.5,
            // making the 16:9 area 17.78 units wide and each bar (21.65 - 17.78) / 2 = 1.94 units
            // wide.
            float scale = ((float)Screen.height / (cam.orthographicSize * 2f));
            float viewWitdh = ((float)Screen.height * aspect / scale);
            float blackarea = (((float)Screen.width / scale - viewWitdh) / 2f);
            float height = (float)Screen.height / scale;

            Color col = new Color(0, 0, 0);

            // 左配置
            Transform trLeft = transform.FindChild("Left");
            trLeft.renderer.material.color = col;
            // Each bar's centre sits half the view width plus half its own width from the parent,
            // so its inner edge meets the edge of the 16:9 area.
            trLeft.position = trLeft.parent.position + new Vector3(-(viewWitdh + blackarea) / 2f, 0, 0);
            trLeft.localScale = new Vector3(blackarea, height, 1);

            // 右配置
            Transform trRight = transform.FindChild("Right");
            trRight.renderer.material.color = col;
            trRight.position = trRight.parent.position + new Vector3((viewWitdh + blackarea) / 2f, 0, 0);
            trRight.localScale = new Vector3(blackarea, height, 1);

            blEnable = true;
        }
	}
}
