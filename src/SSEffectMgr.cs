/*
 * Singleton that plays SpriteStudio effects. The values of eEffectId are indices into ssEffects,
 * so the inspector order must match them. Every assigned effect starts hidden; Play shows and
 * starts one, and Stop hides it.
 */
using UnityEngine;

public class SSEffectMgr : SingletonMonoBehaviour<SSEffectMgr>
{
	public Script_SpriteStudio_PartsRoot[] ssEffects;
	public enum eEffectId{
		TapStart = 0,
		Memorize,
		Counter,
		Dokihatsu,
		CosMaster,
		Challenge,
		Slap,
		Fever,
		CosMaster2,
		/// <summary>
		/// CosMaster1 is an alias of CosMaster, index 4, while CosMaster2 is index 8.
		/// </summary>
		CosMaster1 = CosMaster,
	}

	void Start()
	{
		for(int i=0; i<ssEffects.Length; i++){
			// Null slots are skipped here, but Play and Stop index the array without checking.
			if(ssEffects[i]){
				ssEffects[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void Play(eEffectId id, int PlayTimes = 1)
	{
		ssEffects[(int)id].PlayTimes = PlayTimes;
		ssEffects[(int)id].gameObject.SetActive(true);
		ssEffects[(int)id].AnimationPlay();
	}
	
	public void Play(eEffectId id, string animationName, int PlayTimes = 1)
	{
		ssEffects[(int)id].PlayTimes = PlayTimes;
		ssEffects[(int)id].gameObject.SetActive(true);
		// The animation is looked up by name before it plays.
		int idxAnimation = ssEffects[(int)id].AnimationGetIndexNo(animationName);
		ssEffects[(int)id].AnimationPlay(idxAnimation);
	}
	
	public void Stop(eEffectId id)
	{
		ssEffects[(int)id].gameObject.SetActive(false);
	}

	public void SetOnFinishedCallBack(eEffectId id, System.Action onFinished)
	{
		// Replaces any earlier end callback for that effect. The wrapper ignores the GameObject
		// argument and returns true.
		ssEffects[(int)id].FunctionPlayEnd = delegate(GameObject go)
		{
			onFinished();
			return true;
		};
	}
}
