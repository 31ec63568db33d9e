/// <summary>
/// 次に読み込むシーケンスの受け渡し
/// </summary>
public class Loading
{
    public static Seq nextSeq = null;
}
