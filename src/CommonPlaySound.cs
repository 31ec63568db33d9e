/*
 * Plays sound effects through SoundDriver for UI callbacks, either the id chosen in the inspector
 * or the fixed ok, cancel and select sounds, each with true as second argument.
 */
using UnityEngine;
using IdxResCS;

public class CommonPlaySound : MonoBehaviour {
	public IdxRes_SoundData.eID id = IdxRes_SoundData.eID.NONE;
	
	public void PlaySe() {
		SoundDriver.PlaySe((int)id, true);
	}

	public void PlaySeOk() {
		// 決定音
		SoundDriver.PlaySe((int)IdxRes_SoundData.eID.ButtonOk, true);
	}
	
	public void PlaySeCancel() {
		// キャンセル音（閉じるボタン）
		SoundDriver.PlaySe((int)IdxRes_SoundData.eID.ButtonCancel, true);
	}
	
	public void PlaySeSelect() {
		// 決定音（ボタン）
		SoundDriver.PlaySe((int)IdxRes_SoundData.eID.ButtonSelect, true);
	}
}
