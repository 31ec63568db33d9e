/*
 * Maps readable labels to row numbers of the sound tables. The rows are int constants taken from
 * the tables' eID enums, so a label can be passed wherever a row index is expected.
 */
using IdxResCS;

/// <summary>
/// コスチューム取得画面の音（IdxRes_SoundCosGetの行）
/// </summary>
public class SoundData
{
	public static class VoiceLabel
	{
		public const int Start		= (int)IdxRes_SoundCosGet.eID.voStart;
		public const int TutorialEnd	= (int)IdxRes_SoundCosGet.eID.voTutorialEnd;
		public const int Cossytoku		= (int)IdxRes_SoundCosGet.eID.voClear;
		public const int Continue		= (int)IdxRes_SoundCosGet.eID.voContinue;
		public const int Retire		= (int)IdxRes_SoundCosGet.eID.voRetire;
	}

	public static class SeLabel
	{
		/// <summary>
		/// Labels and rows don't always share a name: Decide is ButtonOk, Over is seTimeUp, Finish
		/// is seWhiteOut, and Cossytoku above is voClear.
		/// </summary>
		public const int Decide			= (int)IdxRes_SoundCosGet.eID.ButtonOk;
		public const int Count			= (int)IdxRes_SoundCosGet.eID.seHintCount;
		public const int Countershort	= (int)IdxRes_SoundCosGet.eID.seTimerCount;
		public const int Over			= (int)IdxRes_SoundCosGet.eID.seTimeUp;
		public const int Finish			= (int)IdxRes_SoundCosGet.eID.seWhiteOut;
	}
}

/// <summary>
/// コスチューム選択画面の効果音（IdxRes_SoundMenuの行）
/// </summary>
public static class Se
{
	public const int SE_LINK_OPEN = (int)IdxRes_SoundMenu.eID.seCosChange;
}

/// <summary>
/// コスチューム選択画面のボイス（IdxRes_SoundMenuの行）
/// </summary>
public static class ChVoice
{
	public const int VALKYRIE_WEAR = (int)IdxRes_SoundMenu.eID.voCosChange;
}
