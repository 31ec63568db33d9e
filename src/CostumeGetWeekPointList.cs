/*
 * Builds the weak-point markers for one stage and answers touch queries against them. Initialize
 * first destroys markers left from a previous stage. It then picks which hole ids count as correct
 * for each difficulty, and spawns one marker per position in the stage data. Only correct holes
 * not yet listed in the costume's found holes start active and unhit. GetHitObjs, GetHitObj and
 * GetNearestPoint read the markers, so Initialize must run before them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CostumeGetWeekPointList : MonoBehaviour
{
	int costumeId;
	[SerializeField]
	GameObject prefabWeekpoint;
	
	public CostumeGetWeekpointObj[] weekPoints;
	CostumeGetStageData stageData;
	public List<int> correctIdArray{get; private set;}


	public void Initialize(CostumeGetStageData stageData)
	{
		this.stageData = stageData;

		//既存の断片をクリア
		for(int i=0; i<weekPoints.Length; i++){
			if(weekPoints[i]){
				// DestroyImmediate removes old markers at once instead of at frame end, so they
				// are gone before new children are added under the same parent.
				DestroyImmediate(weekPoints[i].gameObject);
			}
		}
		// Hole ids are indices into correctPosList, so the marker array has one slot per stage
		// position.
		weekPoints = new CostumeGetWeekpointObj[stageData.correctPosList.Length];
		costumeId = stageData.costumeId;

		//正解ポイントを決める
		CostumeMgr.CostumeData costumeData =  CostumeMgr.Instance.costumeDatas[costumeId];
		IdxResCS.IdxRes_Costume idxResCostume = CostumeMgr.Instance.idxResCostumes[costumeId];
		correctIdArray = new List<int>(CostumeMgr.Instance.correctNumMax);

		// For each difficulty, the candidates are the holes with that difficulty.
		// correctNumOfDifficulty of them are then drawn without replacement. For example,
		// candidates {2,5,7} with a count of 2 might yield 5 and then 2. Each difficulty needs at
		// least as many holes as its correct count.
		for(int difficulty=0; difficulty<CostumeMgr.HOLE_LEVEL_MAX; difficulty++){
			//指定された難易度の穴idを列挙する
			List<int> pickerList = new List<int>(weekPoints.Length);
			for(int i=0; i<weekPoints.Length; i++){
				if(idxResCostume.holeDifficulty[i] == difficulty){
					pickerList.Add(i);
				}
			}

			//難易度毎にある正解穴の数だけ、穴idをランダムに選んで正解穴のidリストに登録する
			for(int i=0; i<CostumeMgr.Instance.correctNumOfDifficulty[difficulty]; i++){
				// Random.Range with ints excludes the upper bound, so pickIndex is always a valid
				// list index.
				int pickIndex = Random.Range(0, pickerList.Count);
				correctIdArray.Add(pickerList[pickIndex]);
				pickerList.RemoveAt(pickIndex);
			}
		}

		for(int i=0; i<weekPoints.Length; i++){
			GameObject go = NGUITools.AddChild(gameObject, prefabWeekpoint);
			go.SetActive(true);
			// D2 pads to two digits, e.g. index 3 gives "weekpoint_03".
			go.name = "weekpoint_" + i.ToString("D2");
			weekPoints[i] = go.GetComponent<CostumeGetWeekpointObj>();
			weekPoints[i].transform.localPosition = (Vector3)stageData.correctPosList[i];
			
			if(correctIdArray.Contains(i)){
				// unLock becomes true when i is among the first holeNum entries of holeId, meaning
				// this correct hole was already found.
				bool unLock = false;
				if(costumeData != null){
					for(int j=0; j<costumeData.holeNum; j++){
						if(costumeData.holeId[j] == i){
							unLock = true;
						}
					}
				}

				// Found correct holes are passed as inactive. Initialize then marks them as
				// already hit, so hit tests skip them.
				weekPoints[i].Initialize(CostumeGetWeekpointObj.WeekpointType.Weekpoint, stageData.valkyrieScale, !unLock);
				weekPoints[i].id = i;
			}
			else{
				// Holes that are not correct are always inactive and marked hit, so they never
				// register touches.
				weekPoints[i].Initialize(CostumeGetWeekpointObj.WeekpointType.Weekpoint, stageData.valkyrieScale, false);
				weekPoints[i].id = i;
			}
		}
	}
	
	
	/// <summary>
	/// Returns every unhit marker accepted by IsHit. With r at zero or below, every unhit marker
	/// qualifies. Each IsHit call also stores that marker's distance to circlePos.
	/// </summary>
	public CostumeGetWeekpointObj[] GetHitObjs(Vector2 circlePos, float r = 0)
	{
		List<CostumeGetWeekpointObj> weekpointList = new List<CostumeGetWeekpointObj>(weekPoints.Length);
		
		for(int i=0; i<weekPoints.Length; i++){
			bool isHit = false;
			if(weekPoints[i].isHit == false){
				isHit = weekPoints[i].IsHit(circlePos, r);
			}
			if(isHit){
				weekpointList.Add(weekPoints[i]);
			}
		}
		
		return weekpointList.ToArray();
	}
	
	
	/// <summary>
	/// Picks the smallest distance, which GetHitObjs has just refreshed. Returns null when nothing
	/// was hit.
	/// </summary>
	public CostumeGetWeekpointObj GetHitObj(Vector2 circlePos, float r = 0)
	{
		CostumeGetWeekpointObj[] hitObjs = GetHitObjs(circlePos, r);
		
		CostumeGetWeekpointObj nearest = null;
		float mostNearest = float.MaxValue;
		foreach(CostumeGetWeekpointObj hitObj in hitObjs){
			var distance = hitObj.distance;

			if(distance < mostNearest){
				mostNearest = distance;
				nearest = hitObj;
			}
		}
		
		return nearest;
	}
	
	
	/// <summary>
	/// With r = 0 every unhit marker qualifies, so this is the nearest unhit marker overall.
	/// </summary>
	internal CostumeGetWeekpointObj GetNearestPoint(Vector2 circlePos)
	{
		return GetHitObj(circlePos, 0);
	}
}
