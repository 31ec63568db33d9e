// このソースコードはツールによって生成されています

namespace IdxResCS
{
	/// <summary>
	/// 着せ替え情報
	/// </summary>
	public class IdxRes_Costume
	{
		/// <summary>
		/// Max comes after the last entry, so its value, 8, equals the number of costume IDs.
		/// </summary>
		public enum eID
		{
			Costume000 = 0,
			Costume001,
			Costume002,
			Costume003,
			Costume004,
			Costume005,
			Costume006,
			Costume007,
			Max
		}

		public int id;
		public int level;
		public string costumeName;
		public int price;
		public int priceHint;
		public int priceContinue;
		public int correctNum;
		public int[] correctNumOfDifficulty;
		public int limitTime;
		public int feverDpBonus;
		public int feverLimitTime;
		/// <summary>
		/// These eight Hard fields repeat price through feverLimitTime, in the same order and
		/// types, as a second set of values.
		/// </summary>
		public int priceHard;
		public int priceHintHard;
		public int priceContinueHard;
		public int correctNumHard;
		public int[] correctNumOfDifficultyHard;
		public int limitTimeHard;
		public int feverDpBonusHard;
		public int feverLimitTimeHard;
		public int priceResetChallengeTime;
		/// <summary>
		/// Array fields such as this one hold null until something assigns them.
		/// </summary>
		public int[] holeDifficulty;
		public float maskPosX;
		public float maskPosY;
		public float maskScale;
	}
}
