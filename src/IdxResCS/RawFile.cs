/*
 * Turns parsed master-data XML into typed lists. File<T> is a list of tables (Data<T>), and each
 * table is a labeled list of rows of type T. A File gets a RawFile from FileReader.ReadXmlFile, or
 * is given one, creates one T per raw row with Activator.CreateInstance, and copies each raw
 * member into the public field with the same name; names ending in ']' go to array fields through
 * Sub.AddArrayMemberCore. GetDumpString on File and Data builds a text listing of every row
 * through Sub.GetStructureDumpString.
 */
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

namespace IdxResCS
{
    //
    //  マスターデータ格納４　最後
    //
    public class Data<IdxResStructure> : List<IdxResStructure>
    {
        /// <summary>
        /// The table label from the raw data; an empty label means no label appears in dump
        /// headers.
        /// </summary>
        protected string m_dataLabel = string.Empty;
        public Data() {}
        public Data(string dataLanel) { m_dataLabel = dataLanel; }

        public string GetDumpString() {
            return GetDumpString(-1); }
        /// <summary>
        /// Builds a header from the label and index, then lists each row under it. Label Shop with
        /// index 2 gives [Shop(2)][0], [Shop(2)][1] and so on; no label with index 2 gives [2][0];
        /// index 0 or -1 shows only the label, and with no label the rows are just [0], [1].
        /// </summary>
        public string GetDumpString(int dataIndex)
        {
            string rawLabel = string.Empty;
            string index = string.Empty;
            if (dataIndex > 0) {
                if (m_dataLabel == string.Empty) {
                    index = string.Format("{0}", dataIndex );
                }
                else {
                    index = string.Format("({0})", dataIndex );
                }
            }
            if (m_dataLabel != string.Empty || index != string.Empty) {
                rawLabel = string.Format("[{0}{1}]", m_dataLabel, index );
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Count; i++) 
            {
                sb.AppendLine(string.Format("{0}[{1}]", rawLabel, i ));
                sb.AppendLine( Sub.GetStructureDumpString( this[i] ) );
            }
            return sb.ToString();
        }

        public string dataLabel { get { return m_dataLabel; } }

    }


    public class File<IdxResStructure> : List<Data<IdxResStructure>>
    {
        protected File() { }

        //
        //  マスターデータ格納１
        //
        public File(string xmlFileName)
        {
            // The path is a Resources path without extension, loaded as a TextAsset so its raw
            // bytes can be parsed.
            TextAsset file = Resources.Load(xmlFileName) as TextAsset;
            CreateFromXmlBinary(file.bytes);
        }


        //
        //  マスターデータ格納２
        //
        public File(byte[] bin)
        {
            CreateFromXmlBinary(bin);
        }


        //
        //  マスターデータ格納２
        //
        public File(RawFile raw)
        {
            CreateFromRawFile(raw);
        }


        //
        //  マスターデータ格納３
        //
        public void CreateFromXmlBinary(byte[] bin)
        {
            RawFile raw = FileReader.ReadXmlFile(bin);
            CreateFromRawFile(raw);
        }

        /// <summary>
        /// Adds tables to this list instead of replacing them, so loading into a File that already
        /// has data appends more tables.
        /// </summary>
        private void CreateFromRawFile(RawFile raw)
        {
            System.Type structureType = typeof(IdxResStructure);
            foreach (Data<RawStructure> rawData in raw)
            {
                Data<IdxResStructure> data = new Data<IdxResStructure>(rawData.dataLabel);
                foreach (RawStructure rawStructure in rawData)
                {
                    IdxResStructure structure = (IdxResStructure)System.Activator.CreateInstance(structureType);

                    foreach (RawMember rawMember in rawStructure.members)
                    {
                        // <SampleList>
                        //     <Item>
                        //         <BoolArray[0:0]>true</BoolArray[0:0]>  boolに対する配列
                        //         <BoolArray[1:1]>false</BoolArray[1:1]>
                        //         <BoolArray[2:2]>true</BoolArray[2:2]>
                        //
                        //         <IntArray[0:0]>1000</IntArray[0:0]>
                        //         <IntArray[1:1]>5000</IntArray[1:1]>
                        //         <IntArray[2:2]>300</IntArray[2:2]>
                        //     </Item>
                        // </SampleList>

                        if (rawMember.memberName.EndsWith("]")) {
                            // Splitting IntArray[1:1] on '[', ':' and ']' gives IntArray, 1, 1 and
                            // an empty last entry; the field name is strs[0], the array index
                            // strs[1] and the element index strs[2].
                            string[] strs = rawMember.memberName.Split( new char[]{'[' , ':' , ']'} );
                            FieldInfo field = structureType.GetField( strs[0] );
                            if( field != null)
                            {
                                int elemIndex = int.Parse(strs[2]);
                                int arrayIndex = int.Parse(strs[1]);

                                // The same element is handed over once each for int, float and
                                // bool, the element types used by the array columns.
                                Sub.AddArrayMemberCore<int>( field , structure , arrayIndex, elemIndex, rawMember.value);
                                Sub.AddArrayMemberCore<float>( field , structure , arrayIndex, elemIndex, rawMember.value);
                                Sub.AddArrayMemberCore<bool>( field , structure , arrayIndex, elemIndex, rawMember.value);
                            }
                        }
                        else {
                            FieldInfo field = structureType.GetField(rawMember.memberName);
                            if (field != null) {
                                // FieldInfo.SetValue throws an ArgumentException if the raw value
                                // cannot be assigned to the field's type, which stops loading of
                                // the whole file.
                                field.SetValue(structure, rawMember.value);
                            }
                        }
                    }
                    data.Add(structure);
                }
                Add(data);
            }
        }

        /// <summary>
        /// Concatenates every table's dump, passing each table's list position as its index.
        /// </summary>
        public string GetDumpString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Count; i++) 
            {
                sb.Append( this[i].GetDumpString(i) );
            }
            return sb.ToString();
        }


    }
}
