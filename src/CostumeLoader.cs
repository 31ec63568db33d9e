/*
 * Swaps the sprite of a UI2DSprite to one of the inspector-configured costume entries loaded from
 * Resources, then applies that entry's position, one uniform scale and width, keeping the current
 * z values.
 */
using UnityEngine;

public class CostumeLoader : MonoBehaviour {
	[SerializeField]
	UI2DSprite	target;
	[SerializeField]
	int			costumeId;
	
	[SerializeField]
	Data[]		datas;
	
	[System.Serializable]
	public class Data {
		public string			spritePath = "Cos00_0";
		public Vector2			localPosition = Vector2.zero;
		public float			localScale = 1f;	// スケールは一つにしておく
		public int				sizeX = 730;		// UI2DSprite.widthは直接弄れない。
	}

	// Use this for initialization
	void Start () {
		if (!target) {
			target = GetComponent<UI2DSprite>();
		}
	}
	
	public UI2DSprite Load (int idx){
		// An index outside datas returns null and leaves the sprite and costumeId unchanged.
		if (idx < 0 || idx >= datas.Length) {
			return null;
		}

		costumeId = idx ;

		//リソースロードからセットへ
		target.sprite2D = Resources.Load<Sprite>( datas[idx].spritePath) ;

		// 各アイテムに対して個別調整を行う
		target.transform.localPosition = new Vector3( datas[idx].localPosition.x, datas[idx].localPosition.y, target.transform.localPosition.z );
		target.transform.localScale = new Vector3( datas[idx].localScale, datas[idx].localScale, target.transform.localScale.z );
		target.width = datas[idx].sizeX;

		return target;
	}
}
