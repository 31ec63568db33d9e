/*
 * Holds one costume's stage layout and loads it by instantiating a Resources prefab named after
 * the costume id.
 */
using UnityEngine;

public class CostumeGetStageData : MonoBehaviour
{

  public int costumeId;
  public Vector2 valkyriePos;
  public Vector2[] correctPosList;
  public float valkyrieScale = 2f;

  //! CostumeGetStageData.Instantiate
  /*! プレハブが無かったので、ResourcesからGameObject作成します。
   *  @param[in] costumeId      表示するコスチュームのId
   *  @param[in] parent         親となるTransform
   *  @return CostumeGetStageDataクラスのインスタンス
   */
  static public CostumeGetStageData Instantiate(int costumeId, Transform parent) {
    // The id is padded to two digits, so costume 3 loads "StageData03", which is added as a child
    // of parent.
    var go = NGUITools.AddChild(parent.gameObject, Resources.Load("StageData" + costumeId.ToString("D2")) as GameObject);
    return go.GetComponent<CostumeGetStageData>();
  }
}
