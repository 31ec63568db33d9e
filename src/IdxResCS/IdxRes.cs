/*
 * Plain data records for master-data tables, one class per table: public fields hold one row's
 * columns and each nested eID enum names the rows in order, with Max equal to the row count.
 * File<T> in RawFile.cs fills these classes by reflection, matching each XML element name to a
 * public field name and skipping names with no match, so a renamed field leaves that column at its
 * default without any error. Array columns are filled element by element from bracketed element
 * names. Each class relies on its implicit parameterless constructor, which
 * Activator.CreateInstance needs.
 */
namespace IdxResCS 
{
    //
    //  プレゼントコード
    //
    public class IdxRes_PresentCode
    {
        public string code;                    // プレゼントコード
        public int luckNum;                    // コードID
        public bool isEnabled;                 // 利用できるのか
        public enum eID
        {
            Code000,
            Code001,
            Code002,
            Code003,
            Code004,
            Code005,
            Code006,
            Code007,
            Code008,
            Code009,
            Code010,
            Code011,
            Code012,
            Code013,
            Code014,
            Code015,
            Code016,
            Code017,
            Code018,
            Code019,
            Code020,
            Code021,
            Code022,
            Code023,
            Code024,
            Code025,
            Code026,
            Code027,
            Code028,
            Code029,
            Code030,
            Code031,
            Code032,
            Code033,
            Code034,
            Code035,
            Code036,
            Code037,
            Code038,
            Code039,
            Code040,
            Code041,
            Code042,
            Code043,
            Code044,
            Code045,
            Code046,
            Code047,
            Code048,
            Code049,
            Code050,
            Code051,
            Code052,
            Code053,
            Code054,
            Code055,
            Code056,
            Code057,
            Code058,
            Code059,
            Code060,
            Code061,
            Code062,
            Code063,
            Code064,
            Code065,
            Code066,
            Code067,
            Code068,
            Code069,
            Code070,
            Code071,
            Code072,
            Code073,
            Code074,
            Code075,
            Code076,
            Code077,
            Code078,
            Code079,
            Code080,
            Code081,
            Code082,
            Code083,
            Code084,
            Code085,
            Code086,
            Code087,
            Code088,
            Code089,
            Code090,
            Code091,
            Code092,
            Code093,
            Code094,
            Code095,
            Code096,
            Code097,
            Code098,
            Code099,
            Max
        }
    }

    //
    //  ショップmasterdata
    //
    public class IdxRes_ShopCatalog
    {
        public string productId;              // Apple iTunesの登録してるプロダクトID
        public int num;                       // 購入した時に付与されるかけらの数
        public int numOmake;                  // かけらのおまけ数（iTunesには数値しか渡せないので文字列に変換して渡す）
        public int price;                     // 価格（単位は日本円）
        public enum eID
        {
            Item00,
            Item01,
            Item02,
            Item03,
            Item04,
            Max
        }
    }

    //
    //  コスチューム取得
    //
    public class IdxRes_SoundCosGet
    {
        public string id;                      // サウンドID
        public string audio;                   // ファイル名
        public float volume;                   // ボリ（大きすぎたので調整）
        public enum eID
        {
            ButtonOk,
            ButtonCancel,
            ButtonSelect,
            GetWindow,
            seNear,
            seOpen,
            seTimerCount,
            seTimeUp,
            seWhiteOut,
            seHintCount,
            voTutorialEnd,
            voStart,
            voOpenInNear,
            voOpenFind01,
            voNotFound,
            voOpenNothing00,
            voOpenNothing01,
            voClear,
            voTimeUp,
            voResultGet,
            voContinue,
            voRetire,
            Max
        }
    }

    //
    //  効果音
    //
    public class IdxRes_SoundData
    {
        public string id;                      // サウンドID
        public string audio;                   // ファイル名
        public float volume;                   // ボリ（大きすぎたので調整）
        public enum eID
        {
            /// <summary>
            /// NONE = -1 leaves ButtonOk at 0, so row indices still start at zero and Max is 7;
            /// NONE falls outside the row range.
            /// </summary>
            NONE = -1,
            ButtonOk,
            ButtonCancel,
            ButtonSelect,
            GetWindow,
            TitleCall00,
            TitleCall01,
            TitleCall02,
            Max
        }
    }

    //
    //  サウンド
    //
    public class IdxRes_SoundMenu
    {
        public string id;                      // サウンドID
        public string audio;                   // ファイル名
        public float volume;                   // ボリ（大きすぎたので調整）
        public enum eID
        {
            ButtonOk,
            ButtonCancel,
            ButtonSelect,
            GetWindow,
            seCosChange,
            seEventBoo,
            seEventToHome,
            seEventWhiteOut,
            voTutorialClose,
            voGreetingMorning,
            voGreetingDaytime,
            voGreetingNight,
            voGreetingMidnight,
            voGreetingAfteralongtime,
            voPresentGet,
            voSuply,
            voTouch_Normal00,
            voTouch_Normal01,
            voTouchS_Happy00,
            voTouchS_Happy01,
            voTouch_Critical,
            voTouch_Bad00,
            voTouch_Bad01,
            voTouch_Angry,
            seTouchSlap,
            seTouchCollect,
            seTouchIOS,
            voTouchCollect,
            voFeverStart,
            seFeverStart,
            seFeverFinish,
            voCosChange,
            voSettingVoice,
            vo_00_event00,
            vo_00_event01,
            vo_00_event02,
            vo_00_event03,
            vo_00_event03_2,
            vo_00_event04,
            voLevelUp,
            Max
        }
    }

    //
    //  スタミナ上限
    //
    public class IdxRes_StaminaMax
    {
        public int value;                      // スタミナの値
        public int lvupCost;                   // このLvにするにはいくら必要か
        public int supplyCost;                 // スタミナ回復の天才に出会えたらいくら必要か
        public enum eID
        {
            Lv001,                    // ゼロLv（追加しました）
            Max
        }
    }

    //
    //  最大スタミナ増加速度
    //
    public class IdxRes_StaminaSpeed
    {
        public int requireCostumeNum;          // 必要コスチューム数
        public float duration;                 // スタミナを消費できない時間（燃料切れて回復までの時間）
        public float growTime;                 // スタミナ回復にかかる時間基準
        public int dpValueSmall;               // 回復するスタミナ（微小）
        public int dpValueBig;                 // 回復するスタミナ（大きい）
        public float durationFever;            // フィーバー時スタミナを消費できない時間（燃料切れて回復までの時間）
        public float growTimeFever;            // フィーバー時スタミナ回復にかかる時間基準
        public enum eID
        {
            Lv00,                     // ボタン0
            Lv01,                     // ボタン1
            Lv02,                     // ボタン2
            Lv03,                     // ボタン3
            Lv04,                     // ボタン4
            Lv05,                     // ボタン5
            Lv06,                     // ボタン6
            Max
        }
    }

    //
    //  ステータス成長仕様
    //
    public class IdxRes_Status
    {
        public int LvupCostSpeed;              // ゲージの増分
        public int LvupCostCapacity;           // レベルアップ
        public float gatherSpeed;              // 時間単位あたりの増分
        public float gatherCapacity;           // 消費ゲージの増分Ｌｖを挙げるともらえるものを先に登録する。Ｌｖ２をクリアするとＬｖ３の収穫率が確定
        public enum eID
        {
            Lv001,
            Lv002,
            Lv003,
            Lv004,
            Lv005,
            Lv006,
            Lv007,
            Lv008,
            Lv009,
            Lv010,
            Lv011,
            Lv012,
            Lv013,
            Lv014,
            Lv015,
            Lv016,
            Lv017,
            Lv018,
            Lv019,
            Lv020,
            Lv021,
            Lv022,
            Lv023,
            Lv024,
            Lv025,
            Lv026,
            Lv027,
            Lv028,
            Lv029,
            Lv030,
            Max
        }
    }

    //
    //  Tapダメージ増分計算
    //
    public class IdxRes_TapDpPlus
    {
        public int value;                      // ボタン連打で貯まるゲージ
        public int lvupCost;                   // ボタン連打で必要なゲージ
        public enum eID
        {
            Lv001,                    // ボタン0
            Lv002,                    // ボタン1
            Lv003,                    // ボタン2
            Lv004,                    // ボタン3
            Lv005,                    // ボタン4
            Lv006,                    // ボタン5
            Lv007,                    // ボタン6
            Lv008,                    // ボタン7
            Lv009,                    // ボタン8
            Lv010,                    // ボタン9
            Max
        }
    }

    //
    //  Tapダメージ計算
    //
    public class IdxRes_TapDpValue
    {
        public int normal;                     // 普通時のダメージ
        public int happy;                      // 小happy時のダメージ
        public int critical;                   // critical
        public int bad;                        // badbad時のダメージ
        public int angry;                      // angry時のダメージ
        public enum eID
        {
            Normal,
            High,
            Max
        }
    }

    //
    //  テキスト文言
    //
    public class IdxRes_Text
    {
        public string text;                    // 表示される文言ここで、Ｕｎｉｔｙ側にわたす文字列のステータス白色表示をする
        public enum eID
        {
            PolicyData00,
            PolicyData01,
            Max
        }
    }

    //
    //  サンプルデータ
    //
    public class IdxRes_Sample
    {
        public int Int;                        // 整数
        public float Float;                    // 浮動小数
        public bool Bool;                      // true/false
        public string String;                  // 文字列
        public bool[] BoolArray;               // true/false
        public int[] IntArray;                 // 整数
        public float[] FloatArray;             // 浮動小数
        public enum eID
        {
            Data000,                  // サンプルデータ０
            Data001,                  // サンプルデータ１
            Data002,                  // サンプルデータ２
            Max
        }
    }
}
