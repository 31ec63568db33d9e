// このソースコードはツールによって生成されています

namespace IdxResCS
{
	/// <summary>
	/// ホームメッセージ
	/// </summary>
	public class IdxRes_HomeMessage
	{
		/// <summary>
		/// Entries run from HomeMessage000 to HomeMessage016, so Max is 17, the message count.
		/// </summary>
		public enum eID
		{
			HomeMessage000 = 0,
			HomeMessage001,
			HomeMessage002,
			HomeMessage003,
			HomeMessage004,
			HomeMessage005,
			HomeMessage006,
			HomeMessage007,
			HomeMessage008,
			HomeMessage009,
			HomeMessage010,
			HomeMessage011,
			HomeMessage012,
			HomeMessage013,
			HomeMessage014,
			HomeMessage015,
			HomeMessage016,
			Max
		}

		public string text;
		public bool isRandom;
		/// <summary>
		/// startTime and endTime are bare ints; this class does not check that startTime is less
		/// than endTime.
		/// </summary>
		public int startTime;
		public int endTime;
	}
}
