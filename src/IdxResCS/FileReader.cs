/*
 * Reads master-data text laid out as nested tags into untyped rows, and helps copy values into
 * typed structures. ReadXmlFile has ReadElement scan the text by hand into a small Element tree.
 * It then flattens exactly three levels under the root into lists, items and members. ParseValue
 * turns each member's text into a bool, int, float or string. Sub offers two reflection helpers
 * over a typed structure: one prints its public fields, and one writes a converted value into a
 * range of an array field, growing the array when needed.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

namespace IdxResCS
{
    //
    //  読み込んだままのマスターデータ（File<T>に格納する前）
    //
    public class RawFile : List<Data<RawStructure>>
    {
    }

    public class RawStructure
    {
        public List<RawMember> members = new List<RawMember>();
    }

    public class RawMember
    {
        public string memberName;
        public object value;
    }

    //
    //  マスターデータのXML読み込み
    //
    //  <IdxRes_Xxx>                        ファイル（ルート）
    //      <Lv001>                         リスト（Data、タグ名がラベル）
    //          <Item>                      要素（RawStructure）
    //              <value>10</value>       メンバ（RawMember）
    //              <IntArray[0:0]>1</IntArray[0:0]>
    //          </Item>
    //      </Lv001>
    //  </IdxRes_Xxx>
    //
    //  Name[a:b] はXMLの名前として正しくないので、System.Xmlを使わずにこの形だけを読む。
    //  値の型は文字列で決まる: true/false は bool、整数は int、小数点を含む数は float、
    //  "..." で囲んだものとそれ以外は string（数字だけの文字列は "1234" と書く）。
    //
    public static class FileReader
    {
        /// <summary>
        /// Decodes the bytes as UTF-8 and reads only the first top-level element. Text of the root
        /// and of the lists is dropped, and a member's own child elements are ignored; only its
        /// text is parsed. Input with no element yields an empty RawFile.
        /// </summary>
        public static RawFile ReadXmlFile(byte[] bin)
        {
            string xml = Encoding.UTF8.GetString(bin);
            int pos = 0;
            Element root = ReadElement(xml, ref pos);

            RawFile raw = new RawFile();
            if (root == null) {
                return raw;
            }
            foreach (Element list in root.children) {
                Data<RawStructure> data = new Data<RawStructure>(list.name);
                foreach (Element item in list.children) {
                    RawStructure structure = new RawStructure();
                    foreach (Element member in item.children) {
                        RawMember rawMember = new RawMember();
                        rawMember.memberName = member.name;
                        rawMember.value = ParseValue(member.text);
                        structure.members.Add(rawMember);
                    }
                    data.Add(structure);
                }
                raw.Add(data);
            }
            return raw;
        }

        private class Element
        {
            public string name;
            public string text = string.Empty;
            public List<Element> children = new List<Element>();
        }

        // 宣言・コメントを飛ばして次の要素を読む。なければnull
        private static Element ReadElement(string xml, ref int pos)
        {
            while (true) {
                int open = xml.IndexOf('<', pos);
                if (open < 0) {
                    return null;
                }
                if (StartsAt(xml, open, "<?") || StartsAt(xml, open, "<!--")) {
                    string end = StartsAt(xml, open, "<?") ? "?>" : "-->";
                    pos = xml.IndexOf(end, open) + end.Length;
                    continue;
                }
                // Reached only when the first tag found at top level is a closing tag; nested
                // calls never see one here, because the text loop consumes closing tags itself.
                if (xml[open + 1] == '/') {
                    return null;
                }
                int close = xml.IndexOf('>', open);
                string tag = xml.Substring(open + 1, close - open - 1).Trim();
                Element element = new Element();
                bool isEmpty = tag.EndsWith("/");
                // Attributes are dropped: for <Item id="3"/> the tag text is Item id="3"/, which
                // is flagged as empty, and the name becomes Item.
                element.name = tag.TrimEnd('/').Trim().Split(' ')[0];
                pos = close + 1;
                if (isEmpty) {
                    return element;
                }

                // Text is gathered from every run between child tags, so for <a>x<b/>y</a> the
                // text of a is xy. The next closing tag ends the element, whatever its name.
                StringBuilder text = new StringBuilder();
                while (true) {
                    int next = xml.IndexOf('<', pos);
                    text.Append(xml, pos, next - pos);
                    pos = next;
                    if (StartsAt(xml, pos, "</")) {
                        pos = xml.IndexOf('>', pos) + 1;
                        break;
                    }
                    if (StartsAt(xml, pos, "<!--")) {
                        pos = xml.IndexOf("-->", pos) + 3;
                        continue;
                    }
                    Element child = ReadElement(xml, ref pos);
                    element.children.Add(child);
                }
                element.text = Unescape(text.ToString().Trim());
                return element;
            }
        }

        private static bool StartsAt(string xml, int pos, string s)
        {
            return string.CompareOrdinal(xml, pos, s, 0, s.Length) == 0;
        }

        private static string Unescape(string s)
        {
            // &amp; is replaced last so an escaped entity stays literal: &amp;lt; becomes &lt;,
            // not <.
            return s.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }

        /// <summary>
        /// The order of the checks decides the type. Exact true or false comes first, then a quoted
        /// string with its quotes removed, then an int (optional sign, no spaces). A float is tried
        /// only if a dot is present. So "1234" gives the string 1234, -5 gives the int -5 and 2.5 a
        /// float, while 1e3, True, or an int too large for int stay plain strings.
        /// </summary>
        private static object ParseValue(string s)
        {
            int i;
            float f;
            if (s == "true") {
                return true;
            }
            if (s == "false") {
                return false;
            }
            if (s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"")) {
                return s.Substring(1, s.Length - 2);
            }
            if (int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out i)) {
                return i;
            }
            if (s.Contains(".") && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) {
                return f;
            }
            return s;
        }
    }

    public static class Sub
    {
        //
        //  構造体のメンバを「名前 = 値」で1行ずつ出力
        //
        public static string GetStructureDumpString(object structure)
        {
            StringBuilder sb = new StringBuilder();
            // Only public instance fields are listed; an IntArray holding 1 and 2 prints as "
            // IntArray = {1, 2}", and a null field prints an empty value.
            foreach (FieldInfo field in structure.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                object value = field.GetValue(structure);
                Array array = value as Array;
                if (array != null) {
                    List<string> elems = new List<string>();
                    foreach (object elem in array) {
                        elems.Add(Convert.ToString(elem, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    sb.AppendLine(string.Format("  {0} = {{{1}}}", field.Name, string.Join(", ", elems.ToArray())));
                }
                else {
                    sb.AppendLine(string.Format("  {0} = {1}", field.Name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            return sb.ToString();
        }

        //
        //  配列メンバ Name[a:b] の a から b までに値を入れる（T[] のメンバのみ、足りなければ配列を伸ばす）
        //
        public static void AddArrayMemberCore<T>(FieldInfo field, object structure, int arrayIndex, int elemIndex, object value)
        {
            // Returns without change for any field whose type is not exactly T[]; an int[] field
            // called with T as float is left alone.
            if (field.FieldType != typeof(T[])) {
                return;
            }
            // Indices from arrayIndex through the larger of the two are filled with the same
            // value. For Name[2:4] = 7 on a null field, a length-5 array gets 7 at 2, 3 and 4. For
            // Name[4:2] only index 4 is set; slots never written keep default(T).
            int last = Math.Max(arrayIndex, elemIndex);
            T[] array = (T[])field.GetValue(structure);
            if (array == null) {
                array = new T[last + 1];
            }
            else if (array.Length <= last) {
                Array.Resize(ref array, last + 1);
            }
            // Uses the invariant culture, turning for example an int 3 into 3f for a float array;
            // ChangeType throws when no conversion exists.
            T elem = (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            for (int i = arrayIndex; i <= last; i++) {
                array[i] = elem;
            }
            field.SetValue(structure, array);
        }
    }
}
