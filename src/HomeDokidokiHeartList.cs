/*
 * Manages heart pickups placed at random points on the girl. The first Initialize creates one
 * heart per maximum stamina from the prefab. Later calls re-place the hearts whose stamina data is
 * active. Collect sends the nearest heart within a scaled radius to moveTarget.
 */
using UnityEngine;

public class HomeDokidokiHeartList : MonoBehaviour
{
	[SerializeField]
	HomeGirlObj girlObj;

	[SerializeField]
	GameObject prefabDokidokiHeart;
	HomeDokidokiHeartObj[] heartObjs;

	UIPanel uiPanel;
	
	[SerializeField]
	Transform moveTarget;

	[SerializeField]
	ParticleSystem particleMoveFinish;

	readonly float COLLECT_DISTANCE = 80;

	public void Initialize()
	{
		// 既存の参照を取得
		if(uiPanel == null){
			uiPanel = GetComponent<UIPanel>();
		}
		
		if(heartObjs == null){
			// The prefab is active while cloned so the clones start active, then it is hidden
			// again.
			prefabDokidokiHeart.gameObject.SetActive(true);

			heartObjs = new HomeDokidokiHeartObj[StaminaMgr.Instance.staminaNumMax];
			for(int i=0; i<heartObjs.Length; i++){
				GameObject go = NGUITools.AddChild(gameObject, prefabDokidokiHeart);
				heartObjs[i] = go.GetComponent<HomeDokidokiHeartObj>();
				Vector3 pos = girlObj.GetRandomPoint(uiPanel);
				// z is set to this list's own z so the hearts sit on its plane.
				pos.z = transform.position.z;
				heartObjs[i].Initialize(i, pos, particleMoveFinish);
			}
			prefabDokidokiHeart.gameObject.SetActive(false);
		}
		else{
			for(int i=0; i<heartObjs.Length; i++){
				if(StaminaMgr.Instance.heartDatas[i].isActive){
					Appear(i);
				}
			}
		}
	}
	
	public int Collect(Vector2 touchPos)
	{
		// The radius of 80 is scaled by the list's world scale, e.g. a scale of 0.5 gives 40. The
		// nearest heart inside the radius wins, and -1 means none was close enough.
		float minDistance = COLLECT_DISTANCE * transform.lossyScale.x;
		int hitIndex = -1;
		for(int i=0; i<heartObjs.Length; i++){
			float distance = heartObjs[i].GetDistance(touchPos);
			if(distance < minDistance){
				minDistance = distance;
				hitIndex = i;
			}
		}

		if(hitIndex == -1){
			return hitIndex;
		}

		heartObjs[hitIndex].Collect(moveTarget);
		return hitIndex;
	}
	
	public void Appear(int id)
	{
		// Ids outside the heart array are ignored.
		if(id >= 0 && id < heartObjs.Length){
			Vector3 pos = girlObj.GetRandomPoint(uiPanel);
			pos.z = transform.position.z;
			heartObjs[id].Appear(pos);
		}
	}
}
