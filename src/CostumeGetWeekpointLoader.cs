/*
 * Loads a costume's stage prefab and wires it into the weak-point markers, the character and the
 * snapshot list. LoadStageData resets the found-hole count for costumes already acquired, then
 * calls LoadStageDataEditor. That method replaces the previous stage object, so it must finish
 * before the snapshot list receives the new stage data.
 */
using UnityEngine;

public class CostumeGetWeekpointLoader : MonoBehaviour
{
	public int costumeId = 0;

	public CostumeGetStageData stageData { get; private set;}
	
	[SerializeField]
	CostumeGetWeekPointList weekpointList;
	[SerializeField]
	ValkyrieObj valkyrieObj;

	[SerializeField]
	GameObject goStageData;

	public CostumeGetSnapshotList snapShotList;
	
	void Start()
	{
	}
	
	//断片ステージを読み込む
	public CostumeGetStageData LoadStageData(int cosId)
	{
		costumeId = cosId;
		// Zeroing holeNum means the marker list treats no hole as found, so an acquired costume
		// starts again with every correct hole active.
		if(CostumeMgr.Instance.costumeDatas[costumeId].isAcquired){
			CostumeMgr.Instance.costumeDatas[costumeId].holeNum = 0;
		}
		LoadStageDataEditor ();
		snapShotList.Initialize(stageData, weekpointList);

		return stageData;
	}

	[ContextMenu("LoadStageDataEditor")]
	public void LoadStageDataEditor(){
		Debug.Log("LoadStageData Start");
		if(goStageData){
			DestroyImmediate(goStageData);
		}

		// The prefab name uses a two-digit id, e.g. costume 3 loads "StageData03".
		goStageData = NGUITools.AddChild(gameObject, Resources.Load("StageData" + costumeId.ToString("D2")) as GameObject);
		stageData = goStageData.GetComponent<CostumeGetStageData>();
		
		valkyrieObj.valkyrieScale = stageData.valkyrieScale;
		valkyrieObj.valkyriePos = stageData.valkyriePos;
		weekpointList.Initialize(stageData);
		valkyrieObj.SetCostumeWithMask(stageData.costumeId);
		
		Debug.Log("LoadStageData Finish");
	}
}
