/*
 * Turns one NACCS EDI file into a reshaped EDI string, using mapping tables chosen by job code.
 * The constructor loads every table that exists on disk into ItemTable. Convert then reads the
 * file as Shift-JIS, checks its header layout, picks the table by the header's job code, and runs
 * each container of that table through Convertion, which appends output lines to a new
 * SimpleNaccsData. Every failure surfaces as an Exception whose message is one of the
 * ConverterDefine texts, and the caller writes that message to its error log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;
using System.Xml.Serialization;

namespace NaccsDataConverter.Classes {
    /// <summary>
    /// EDIデータの変換
    /// </summary>
    public class Converter {
        /// <summary>
        /// Maps a table name (one of the ConvertTables enum names) to its loaded ConverterItems; it
        /// is filled once in the constructor and only read afterwards.
        /// </summary>
        private Hashtable ItemTable = new Hashtable();
        /// <summary>
        /// 初期化
        /// </summary>
        public Converter() {
            ItemTableLoad();
        }
        /// <summary>
        /// 変換を行う
        /// 変換出来ない場合は例外をthrowする
        /// </summary>
        public string Convert(string file) {
            string value = null;
            //文字列の取得
            try {
                value = FileUtil.ReadAll(file, ConverterDefine.FileEncoding);
            }
            catch (Exception e) {
                throw new Exception(ConverterDefine.FileReadError, e);
            }
            //NACCS EDI以外の形式なら処理を終了
            if (!SimpleNaccsData.IsEdiData(value)) {
                throw new Exception(ConverterDefine.FileEdiError);
            }
            SimpleNaccsData srcData = new SimpleNaccsData();
            srcData.NaccsData = value;
            // The job code read from the header is the lookup key, so only files whose job code
            // equals a loaded table name get converted.
            ConverterItems convertItem = TargetItemTable(srcData.JobCode);
            //EDI形式の場合は変換対象かを検査
            if (convertItem == null) {
                throw new Exception(ConverterDefine.FileNotCovered);
            }
            //変換作業
            SimpleNaccsData destData = new SimpleNaccsData();
            // The whole header is carried over, including the job code and the old length field;
            // RevisionLength later overwrites only the length field.
            destData.Header = srcData.Header;
            foreach (Container container in convertItem.Containers) {
                Convertion(container, srcData.Items, destData);
            }
            // This must run after all lines are appended, because the length is computed from the
            // finished body.
            destData.RevisionLength();
            return destData.NaccsData;
        }
        /// <summary>
        /// 変換
        /// </summary>
        private void Convertion(Container container, List<string> srcvalues, SimpleNaccsData destData) {
            for (int i = 0; i < container.Repetition; i++) {
                // For repetition i the source block begins at OldItemsCount*i + OldOffset
                // (1-based): with OldItemsCount 3 and OldOffset 5, i = 2 gives start 11.
                int start = (container.OldItemsCount * i) + container.OldOffset;
                // Once a block would begin past the last source line, the remaining repetitions
                // are dropped; lines already appended stay in the output.
                if (start > srcvalues.Count) { return; }
                foreach (Item item in container.Items) {
                    StringBuilder buffer = new StringBuilder();
                    //キーリストの結合
                    foreach (string key in item.KeyList) {
                        int keyv;
                        if (int.TryParse(key, out keyv)) {
                            // OldOffset cancels out here, so the index is OldItemsCount*i + key -
                            // 1; in the example above, key 2 reads srcvalues[7]. Non-numeric keys
                            // and indexes past the end add nothing.
                            int index = start + (keyv - 1) - container.OldOffset;
                            if (index < srcvalues.Count) {
                                buffer.Append(StringUtil.TrimString(srcvalues[index], item.Right));
                            }
                        }
                    }
                    // Every item yields exactly one output line, blank-padded to Length bytes even
                    // when no key resolved.
                    string destvalue = StringUtil.FixedString(buffer.ToString(), item.Length, item.Right);
                    destData.Items.Add(destvalue);
                }
            }
        }
        /// <summary>
        /// 変換テーブルの読み込み
        /// </summary>
        private void ItemTableLoad() {
            foreach (string tableName in Enum.GetNames(typeof(ConverterDefine.ConvertTables))) {
                string path = PathInfo.ItemTablePath(tableName);
                if (File.Exists(path)) {
                    ConverterItems table = XmlUtil.LoadFromFile<ConverterItems>(path);
                    if (table.Containers.Count > 0) {
                        ItemTable.Add(tableName, table);
                    }
                }
            }
        }
        /// <summary>
        /// ジョブ区分による変換テーブルの取得
        /// 変換テーブルが定義されていない場合はnullを返す
        /// </summary>
        private ConverterItems TargetItemTable(string key) {
            ConverterItems result = null;
            if (ItemTable.Contains(key)) {
                result = (ConverterItems)ItemTable[key];
            }
            return result;
        }
    }
}
