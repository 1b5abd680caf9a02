/*
 * Describes a conversion table as XmlSerializer reads it: a ConverterItems root holding
 * Containers, each of which holds Items. Container attributes say how many times its items repeat
 * and how source lines are grouped per repetition. Item attributes give the source line keys, the
 * output width in bytes and the alignment. Converter.Convertion reads these values, and nothing
 * here validates them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NaccsDataConverter.Classes {
    /// <summary>
    /// 変換項目情報
    /// </summary>
    public class ConverterItems {
        private List<Container> _Containers = new List<Container>();
        /// <summary>
        /// コンテナのリスト
        /// </summary>
        public List<Container> Containers {
            get { return _Containers; }
            set { _Containers = value; }
        }
    }
    /// <summary>
    /// 項目コンテナ
    /// </summary>
    public class Container {
        private List<Item> _Items = new List<Item>();
        private string _ID = string.Empty;
        /// <summary>
        /// These defaults of 1 apply when the XML omits the attribute, giving a single pass with
        /// one source line per block.
        /// </summary>
        private int _Repetition = 1;
        private int _OldOffset = 1;
        private int _OldItemsCount = 1;
        /// <summary>
        /// 項目のリスト
        /// </summary>
        public List<Item> Items {
            get { return _Items; }
            set { _Items = value; }
        }
        /// <summary>
        /// ID（コンテナのみ）
        /// </summary>
        [XmlAttribute("ID")]
        public string ID {
            get { return _ID.TrimEnd(); }
            set { _ID = value; }
        }
        /// <summary>
        /// 繰返し回数（コンテナのみ）
        /// </summary>
        [XmlAttribute("Repetition")]
        public int Repetition {
            get { return _Repetition; }
            set { _Repetition = value; }
        }
        /// <summary>
        /// 変換元繰返開始位置（コンテナのみ）
        /// </summary>
        [XmlAttribute("OldOffset")]
        public int OldOffset {
            get { return _OldOffset; }
            set { _OldOffset = value; }
        }
        /// <summary>
        /// 変換元繰返し回数（コンテナのみ）
        /// </summary>
        [XmlAttribute("OldItemsCount")]
        public int OldItemsCount {
            get { return _OldItemsCount; }
            set { _OldItemsCount = value; }
        }
    }
    /// <summary>
    /// 項目情報
    /// </summary>
    public class Item {
        private string _ID = string.Empty;
        /// <summary>
        /// Comma-separated, 1-based source line numbers within a repetition block, such as "1, 3".
        /// </summary>
        private string _Keys = string.Empty;
        /// <summary>
        /// Output width in Shift-JIS bytes; it stays 0 unless the XML sets it.
        /// </summary>
        private int _Length;
        /// <summary>
        /// When true, each value is trimmed at the start and space-padded on the left; otherwise it
        /// is trimmed at the end and padded on the right.
        /// </summary>
        private bool _Right;
        /// <summary>
        /// Built on the first read of KeyList and then kept, so later changes to Keys are not
        /// reflected.
        /// </summary>
        private List<string> _KeyList;
        /// <summary>
        /// ID
        /// </summary>
        [XmlAttribute("ID")]
        public string ID {
            get { return _ID.TrimEnd(); }
            set { _ID = value; }
        }
        /// <summary>
        /// 変換元キー
        /// </summary>
        [XmlAttribute("Keys")]
        public string Keys {
            get { return _Keys.TrimEnd(); }
            set { _Keys = value; }
        }
        /// <summary>
        /// 項目長
        /// </summary>
        [XmlAttribute("Length")]
        public int Length {
            get { return _Length; }
            set { _Length = value; }
        }
        /// <summary>
        /// 右寄せ指示
        /// </summary>
        [XmlAttribute("Right")]
        public bool Right {
            get { return _Right; }
            set { _Right = value; }
        }
        /// <summary>
        /// 変換元キーの配列
        /// </summary>
        public string[] KeyList {
            get {
                if (_KeyList == null) {
                    _KeyList = new List<string>();
                    if (!string.IsNullOrEmpty(Keys)) {
                        foreach (string key in Keys.Split(',')) {
                            _KeyList.Add(key.Trim());
                        }
                    }
                }
                // A new array is returned on each call; an empty or missing Keys gives an empty
                // array.
                return _KeyList.ToArray();
            }
        }
    }
}
