using UnityEngine;

/// <summary>
/// シングルトンパターンをクラスに持たせるスクリプト<br />
/// なお、あえてスレッドセーフにしていない
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour	// MonoBehaviourを継承する型のみ
{
	private static T instance;

	/// <summary>
	/// インスタンスが存在する場合はそのインスタンスを返す<br />
	/// 存在しない場合はシーン内から検索する
	/// </summary>
	public static T Instance{
		get{
			// Lazy lookup, so an instance placed in the scene beforehand is found even before its
			// Awake.
			if(instance == null){
				// Inspector上で予めインスタンスを用意するために変更した。
				instance = (T)FindObjectOfType(typeof(T));
				// Inspectorに用意してない場合はinstanceはnull
				if(instance == null){
					Debug.LogError(typeof(T) + "is nothing");
				}
			}

			return instance;
		}
	}

	protected virtual void Awake(){
		CheckInstance();
	}

	/// <summary>
	/// 継承先のAwakeでenabledをfalseにしている等でAwakeが呼ばれない場合に使用する
	/// </summary>
	/// <returns><c>true</c>, if instance was checked, <c>false</c> otherwise.</returns>
	protected bool CheckInstance(){
		// A duplicate destroys only this component, not its GameObject.
		if(this == Instance) return true;

		Destroy(this);
		return false;
	}

	/// <summary>
	/// Checks the cached field without searching, so it is false until Instance has been read once.
	/// </summary>
	public static bool ExistInstance(){
		return instance != null;
	}
}
