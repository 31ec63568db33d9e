/*
 * Settings page that edits three volume sliders and two notification toggles held on singleton
 * managers. Start copies the current SoundMgr volumes and StaminaMgr flags into the controls and
 * wires the slider callbacks. Each change is written to its manager at once. The OK button saves
 * through SaveMgr before returning to the main view.
 */
using UnityEngine;

/// <summary>
/// セッティングビュー
/// </summary>
public class OtherSettingView : MonoBehaviour
{
	/// <summary>
	/// メインビュー
	/// </summary>
	public	OtherMainView	mainView;
	
	/// <summary>
	/// ボイスバー
	/// </summary>
	[SerializeField]
	UISlider		uiBarVoice;
	
	/// <summary>
	/// BGMバー
	/// </summary>
	[SerializeField]
	UISlider		uiBarBgm;
	
	/// <summary>
	/// SEバー
	/// </summary>
	[SerializeField]
	UISlider		uiBarSe;

	[SerializeField]
	UIButton		buttonStaminaOn;
	[SerializeField]
	UIButton		buttonStaminaOff;

	[SerializeField]
	UIButton		buttonKoukandoOn;
	[SerializeField]
	UIButton		buttonKoukandoOff;

	bool[] isInitializedSlider;

	void Start()
	{
		uiBarVoice.value	= SingletonMonoBehaviour<SoundMgr>.Instance.volumeVoice;
		uiBarSe.value		= SingletonMonoBehaviour<SoundMgr>.Instance.volumeSe;
		uiBarBgm.value		= SingletonMonoBehaviour<SoundMgr>.Instance.volumeBgm;

		// Voice and SE apply when a drag ends, so their preview sound plays once per adjustment.
		// BGM uses onChange, so the music volume follows the slider as it moves.
		uiBarVoice.onDragFinished	= this.OnValueChangeSliderVoice;
		uiBarSe.onDragFinished		= this.OnValueChangeSliderSe;
		EventDelegate.Set( uiBarBgm.onChange, OnValueChangeSliderBgm );
			
		// Each On/Off pair acts as a toggle. The button for the current state is disabled, leaving
		// only the opposite one pressable.
		if( SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableStaminaNotice )
		{
			buttonStaminaOn.isEnabled		= false;
			buttonStaminaOff.isEnabled		= true;
		}else{
			buttonStaminaOn.isEnabled		= true;
			buttonStaminaOff.isEnabled		= false;
		}

		if( SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableKoukandoNotice ) {
			buttonKoukandoOn.isEnabled		= false;
			buttonKoukandoOff.isEnabled		= true;
		}else{
			buttonKoukandoOn.isEnabled		= true;
			buttonKoukandoOff.isEnabled		= false;
		}
	}

	void Update()
	{
	}

	public void OnClickOKButton()
	{
		// Changes already sit in the managers. This call writes them to save data before the page
		// closes.
		SaveMgr.Save( false );
		gameObject.SetActive( false );
		mainView.gameObject.SetActive( true );
	}

	public void OnValueChangeSliderVoice()
	{
		// Updates both the stored setting and the driver's playback volume. The preview voice
		// plays only when no drag is in progress.
		SingletonMonoBehaviour<SoundMgr>.Instance.SetVolume( SoundMgr.eSoundType.Voice, uiBarVoice.value );
		SoundDriver.SetVoiceVolume( uiBarVoice.value );
		
		if( !UICamera.isDragging ){
			SoundDriver.PlayVoice( (int)IdxResCS.IdxRes_SoundMenu.eID.voSettingVoice );
		}
	}

	public void OnValueChangeSliderSe()
	{
		SingletonMonoBehaviour<SoundMgr>.Instance.SetVolume( SoundMgr.eSoundType.Se, uiBarSe.value );
		SoundDriver.SetSeVolume( uiBarSe.value );
		
		// Plays a button sound at the new SE volume so the user hears the result.
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonOk, true );
	}

	public void OnValueChangeSliderBgm()
	{
		SingletonMonoBehaviour<SoundMgr>.Instance.SetVolume( SoundMgr.eSoundType.Bgm, uiBarBgm.value );
		// The SoundMgr value is set first, and BgmPlayer.SetVolume is then called without a value
		// of its own.
		SingletonMonoBehaviour<BgmPlayer>.Instance.SetVolume();
	}

	public void OnClickStaminaNoticeOn()
	{
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonSelect, true );
		// Each notice handler plays the select sound, writes the flag and flips the pair's enabled
		// states the same way Start does.
		SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableStaminaNotice	= true;
		buttonStaminaOn.isEnabled		= false;
		buttonStaminaOff.isEnabled		= true;
	}

	public void OnClickStaminaNoticeOff()
	{
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonSelect, true );
		SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableStaminaNotice	= false;
		buttonStaminaOn.isEnabled		= true;
		buttonStaminaOff.isEnabled		= false;
	}
	
	public void OnClickKoukandoNoticeOn()
	{
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonSelect, true );
		SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableKoukandoNotice	= true;
		buttonKoukandoOn.isEnabled		= false;
		buttonKoukandoOff.isEnabled		= true;
	}

	public void OnClickKoukandoNoticeOff()
	{
		SoundDriver.PlaySe( (int)IdxResCS.IdxRes_SoundMenu.eID.ButtonSelect, true );
		SingletonMonoBehaviour<StaminaMgr>.Instance.isEnableKoukandoNotice	= false;
		buttonKoukandoOn.isEnabled		= true;
		buttonKoukandoOff.isEnabled		= false;
	}
}
