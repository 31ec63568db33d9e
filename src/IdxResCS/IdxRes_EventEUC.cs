// このソースコードはツールによって生成されています

namespace IdxResCS
{
	/// <summary>
	/// イベント：通常チャット_000
	/// </summary>
	public class IdxRes_EventCos01
	{
		/// <summary>
		/// Entries number from zero in order, so Chat004 is 4 and Max, placed last, is 5, the
		/// number of chat entries.
		/// </summary>
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Max
		}

		/// <summary>
		/// These eleven fields are repeated with the same names and types in every event class of
		/// this file; the classes share no base type or interface, so code written for one cannot
		/// take another in its place.
		/// </summary>
		public int windowType;
		public int fadeType;
		/// <summary>
		/// bg, voiceName, text and text2 are strings and hold null, not an empty string, until
		/// assigned.
		/// </summary>
		public string bg;
		/// <summary>
		/// costumeId is a plain int; nothing here ties it to IdxRes_Costume.eID, so this type does
		/// not reject a value outside 0 to 7.
		/// </summary>
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		/// <summary>
		/// nextYes and nextNo default to 0 like every int field, so an unset pair cannot be told
		/// apart from an explicit 0.
		/// </summary>
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：通常チャット_001
	/// </summary>
	public class IdxRes_EventCos02
	{
		/// <summary>
		/// Max here is 7, after Chat006.
		/// </summary>
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Chat005,
			Chat006,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：通常チャット_002
	/// </summary>
	public class IdxRes_EventCos03
	{
		/// <summary>
		/// Max here is 6, after Chat005.
		/// </summary>
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Chat005,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：通常チャット_003
	/// </summary>
	public class IdxRes_EventCos04
	{
		/// <summary>
		/// Max is 8, after Chat007; IdxRes_EventCos05 below has the same eight entries but is a
		/// separate enum type.
		/// </summary>
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Chat005,
			Chat006,
			Chat007,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：通常チャット_004
	/// </summary>
	public class IdxRes_EventCos05
	{
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Chat005,
			Chat006,
			Chat007,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：通常チャット_005
	/// </summary>
	public class IdxRes_EventCos06
	{
		/// <summary>
		/// Max is 9, the longest chat list in this file.
		/// </summary>
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Chat005,
			Chat006,
			Chat007,
			Chat008,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：通常チャット_006
	/// </summary>
	public class IdxRes_EventCos07
	{
		/// <summary>
		/// Max is 7, after Chat006.
		/// </summary>
		public enum eID
		{
			Chat000 = 0,
			Chat001,
			Chat002,
			Chat003,
			Chat004,
			Chat005,
			Chat006,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：エンディング
	/// </summary>
	public class IdxRes_EventEnding
	{
		/// <summary>
		/// Cut entries run from Cut000 to Cut013, so Max is 14.
		/// </summary>
		public enum eID
		{
			Cut000 = 0,
			Cut001,
			Cut002,
			Cut003,
			Cut004,
			Cut005,
			Cut006,
			Cut007,
			Cut008,
			Cut009,
			Cut010,
			Cut011,
			Cut012,
			Cut013,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		/// <summary>
		/// isBgm is a bool, so it is false when a record leaves it unset.
		/// </summary>
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}

	/// <summary>
	/// イベント：プロローグ_000
	/// </summary>
	public class IdxRes_EventPrologue
	{
		/// <summary>
		/// Max is 12, after Cut011.
		/// </summary>
		public enum eID
		{
			Cut000 = 0,
			Cut001,
			Cut002,
			Cut003,
			Cut004,
			Cut005,
			Cut006,
			Cut007,
			Cut008,
			Cut009,
			Cut010,
			Cut011,
			Max
		}

		public int windowType;
		public int fadeType;
		public string bg;
		public int costumeId;
		public int faceId;
		public string voiceName;
		public bool isBgm;
		public string text;
		public string text2;
		public int nextYes;
		public int nextNo;
	}
}
