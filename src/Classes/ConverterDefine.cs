/*
 * Holds the app's message texts and settings. It also defines SimpleNaccsData, which models an EDI
 * file as a fixed 400-character header line followed by CRLF-separated body records, and FileUtil,
 * which reads and writes files. SimpleNaccsData keeps the header in a char array whose last two
 * slots always hold CRLF, and the job code and length fields are read and written in place at
 * fixed positions. Setting NaccsData splits raw text into the header and Items; reading NaccsData
 * joins them back, with Body rebuilding the record lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace NaccsDataConverter.Classes {
    /// <summary>
    /// 定義
    /// </summary>
    public class ConverterDefine {
        #region 定数
        /// <summary>
        /// {0} is the count of finished files and {1} the total; MainForm shows the result in the
        /// window caption.
        /// </summary>
        public const string MsgExcuting = "変換中({0}/{1}ファイル完了)";
        public const string MsgEnded = "全てのファイルの変換に成功しました。";
        public const string MsgError = "変換に失敗したファイルがあります。\r\nerror.txtを参照して下さい。";
        public const string FileReadError = "ファイルが破損しています。";
        public const string FileEdiError = "NACCS EDI以外の形式です。";
        public const string FileNotCovered = "変換対象外のファイルです。";
        /// <summary>
        /// Dropped folders contribute only their direct files, not files in subfolders.
        /// </summary>
        public const SearchOption FileSearchOption = SearchOption.TopDirectoryOnly;
        #endregion
        #region 列挙
        /// <summary>
        /// Each name serves both as the XML table file name and as the job code it matches.
        /// </summary>
        public enum ConvertTables {
            IFA = 0,
            EOA = 1,
            IOA = 2,
            IQA = 3
        }
        #endregion
        #region プロパティ
        public static Encoding FileEncoding {
            // Input and output files are read and written in Shift-JIS; a new encoding lookup runs
            // on every get.
            get { return Encoding.GetEncoding("shift-jis"); }
        }
        #endregion
    }
    /// <summary>
    /// NACCSデータクラス（簡易）
    /// 400byteのヘッダー部と400byteずつのボディ部からなる
    /// </summary>
    public class SimpleNaccsData {
        public const string EUCCodePage = "euc-jp";
        /// <summary>
        /// Always 400 chars: header text in slots 0-397 and CRLF in 398-399. The constructor sets
        /// the CRLF, and no setter touches those two slots, since each one copies at most 398 chars
        /// or writes a fixed field inside that range.
        /// </summary>
        private readonly char[] mHeaderChars;
        private const int CnHeaderLen = 400;
        /// <summary>
        /// Positions are 1-based and the code subtracts 1, so the job code occupies indexes 3-7 and
        /// the length field indexes 392-397.
        /// </summary>
        private const int CnJobcodePos = 4;
        private const int CnJobcodeLen = 5;
        private const int CnLengthPos = 393;
        private const int CnLengthLen = 6;
        /// <summary>
        /// The EDI newline is CRLF on every platform, not Environment.NewLine.
        /// </summary>
        private const string CnNewLine = "\r\n";
        private List<string> _Items = new List<string>();
        /// <summary>
        /// 行情報
        /// </summary>
        public List<string> Items {
            get { return _Items; }
            set { _Items = value; }
        }
        /// <summary>
        /// NACCS EDIデータの形式か？
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEdiData(string value) {
            bool result = false;
            if (value.Length > CnHeaderLen) {
                // True only when the text is longer than 400 chars and its first CRLF sits at
                // index 398, that is, when the first line is exactly 398 characters.
                result = (value.IndexOf(CnNewLine) == CnHeaderLen - 2);
            }
            return result;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SimpleNaccsData() {
            string init = "";
            init = init.PadRight(CnHeaderLen - 2, ' ');    //空白で初期化
            init += CnNewLine;                                 //末尾に改行を入れる
            mHeaderChars = init.ToCharArray();
        }
        /// <summary>
        /// NACCS EDI文字列
        /// </summary>
        public string NaccsData {
            get { return this.Header + this.Body; }
            set {
                //改行コードを置換えて格納
                string naccsdata = value.Replace("\r", "");
                naccsdata = naccsdata.Replace("\n", CnNewLine);
                // Header keeps only the first 398 chars. The body is taken from index 400, past
                // the header's CRLF, which relies on the 398-char first line that IsEdiData
                // checks.
                this.Header = naccsdata;
                if (naccsdata.Length > CnHeaderLen) {
                    this.Body = naccsdata.Substring(CnHeaderLen);
                }
                else {
                    this.Body = "";
                }
            }
        }
        /// <summary>
        /// IPヘッダー：400バイト固定
        /// </summary>
        public string Header {
            get { return new string(mHeaderChars); }
            set {
                string header = value;
                //長さ合わせ
                if (header.Length >= CnHeaderLen) {
                    // Longer input is cut and shorter input space-padded, so exactly 398 chars are
                    // copied and the CRLF slots stay intact.
                    header = header.Substring(0, CnHeaderLen - 2);
                }
                else {
                    header = header.PadRight(CnHeaderLen - 2, ' ');
                }
                //char配列にコピー
                header.CopyTo(0, mHeaderChars, 0, CnHeaderLen - 2 /*改行コードを除くサイズ*/);
            }
        }
        public string Body {
            get {
                StringBuilder result = new StringBuilder();
                foreach (string rec in Items) {
                    // Each record gets a CRLF, the last one included, so a non-empty body always
                    // ends with CRLF.
                    result.Append(rec).Append(CnNewLine);
                }
                return result.ToString();
            }
            set {
                _Items.Clear();
                if (!string.IsNullOrEmpty(value)) {
                    string body = value;
                    // The trailing CRLF is ensured and then stripped, so the split yields no empty
                    // last record: A CRLF B CRLF becomes A LF B and then items A and B. A null or
                    // empty body leaves Items empty.
                    if (!body.EndsWith(CnNewLine)) {
                        body += CnNewLine;
                    }
                    body = body.Substring(0, body.Length - 2).Replace("\r", "");
                    _Items.AddRange(body.Split('\n'));
                }
            }
        }
        public void RevisionLength() {
            // The length field counts the EUC-JP bytes of the body plus the 400-char header. One
            // record ABC gives 5 body bytes with its CRLF, so 405, which is stored as 000405.
            this.Length = Encoding.GetEncoding(EUCCodePage).GetByteCount(this.Body) + CnHeaderLen;
        }
        /// <summary>
        /// ジョブ区分
        /// </summary>
        public string JobCode {
            // Reads header indexes 3-7, with trailing spaces removed.
            get { return this.Header.Substring(CnJobcodePos - 1, CnJobcodeLen).TrimEnd(); }
            set {
                string jobcode = value.TrimEnd();
                jobcode = jobcode.PadRight(CnJobcodeLen, ' ');
                // The code is space-padded to five, and only its first five characters are copied,
                // so a longer code is cut.
                jobcode.CopyTo(0, mHeaderChars, CnJobcodePos - 1, CnJobcodeLen);
            }
        }
        /// <summary>
        /// 情報部レングス
        /// </summary>
        public int Length {
            get {
                int result = 0;
                // The field lies inside the header, so only the first 400 chars of NaccsData
                // matter here; blank or non-numeric text gives 0.
                string value = this.NaccsData.Substring(CnLengthPos - 1, CnLengthLen).TrimEnd();
                if (!string.IsNullOrEmpty(value)) {
                    if (!int.TryParse(value, out result)) {
                        result = 0;
                    }
                }
                return result;
            }
            set {
                string digits = value.ToString();
                // A number wider than six digits is written as 000000; other numbers are
                // zero-padded on the left, so 405 becomes 000405.
                if (digits.Length > CnLengthLen) {
                    digits = "0";
                }
                digits = digits.PadLeft(CnLengthLen, '0');
                digits.CopyTo(0, mHeaderChars, CnLengthPos - 1, CnLengthLen);
            }
        }
    }
    /// <summary>
    /// ファイルアクセス関連
    /// </summary>
    public class FileUtil {
        /// <summary>
        /// 全部読み込み
        /// </summary>
        public static string ReadAll(string path, Encoding encoding) {
            string result = null;
            using (StreamReader fread = new StreamReader(path, encoding)) {
                // Trailing whitespace, including the final line break, is removed before the text
                // is returned.
                result = fread.ReadToEnd().TrimEnd();
            }
            return result;
        }
        /// <summary>
        /// 追記（ライン）
        /// </summary>
        /// <param name="path"></param>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        public static void AppendLine(string path, string value, Encoding encoding) {
            // The directory is created and any read-only flag is cleared first, so the write is
            // not refused for either reason.
            CreateDirector(Path.GetDirectoryName(path));
            ReadOnlyCancel(path);
            using (StreamWriter fwrite = new StreamWriter(path, true, encoding)) {
                fwrite.WriteLine(value);
            }
        }
        /// <summary>
        /// 書き込み（上書き）
        /// </summary>
        /// <param name="path"></param>
        /// <param name="value"></param>
        /// <param name="encoding"></param>
        public static void WriteAll(string path, string value, Encoding encoding) {
            CreateDirector(Path.GetDirectoryName(path));
            ReadOnlyCancel(path);
            using (StreamWriter fwrite = new StreamWriter(path, false, encoding)) {
                fwrite.Write(value);
            }
        }
        /// <summary>
        /// 読み取り属性を解除する
        /// </summary>
        /// <param name="path"></param>
        public static void ReadOnlyCancel(string path) {
            if (File.Exists(path)) {
                FileAttributes currentAttributes = File.GetAttributes(path);
                if ((currentAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                    // Only the ReadOnly bit is cleared; all other attributes are kept.
                    currentAttributes = currentAttributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(path, currentAttributes);
                }
            }
        }
        /// <summary>
        /// ファイルの消去
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteFile(string path) {
            if (File.Exists(path)) {
                ReadOnlyCancel(path);
                File.Delete(path);
            }
        }
        /// <summary>
        /// フォルダの作成
        /// </summary>
        public static void CreateDirector(string folder) {
            if (!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }
        }
    }
}
