/*
 * Measures, trims, cuts and pads strings by Shift-JIS byte count rather than by character count,
 * so fixed-width EDI fields come out with the right number of bytes. FixedString combines
 * CutByteString with the two padding methods, and Converter calls TrimString and FixedString for
 * each output item.
 */
using System;
using System.Text;

namespace NaccsDataConverter.Classes {
    /// <summary>
    /// 文字列処理
    /// </summary>
    public class StringUtil {
        private static Encoding _BaseEncoding = Encoding.GetEncoding("shift-jis");
        private static Encoding BaseEncoding {
            get { return _BaseEncoding; }
            set { _BaseEncoding = value; }
        }
        /// <summary>
        /// 半角ベースのバイト数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ByteLength(string value) {
            // Double-byte characters count as 2 bytes and ASCII characters as 1.
            return BaseEncoding.GetBytes(value).Length;
        }
        /// <summary>
        /// トリム
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string TrimString(string value, bool rightAlign) {
            string result = string.Empty;
            // Null and empty input both give an empty string.
            if (!string.IsNullOrEmpty(value)) {
                if (rightAlign) {
                    // Right-aligned values keep trailing spaces and lose leading ones.
                    result = value.TrimStart();
                }
                else {
                    result = value.TrimEnd();
                }
            }
            return result;
        }
        /// <summary>
        /// 指定長さ文字列のの文字数を減らす
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string FixedString(string value, int length, bool rightAlign) {
            // The value is cut first and then padded, so the result is exactly length bytes.
            // "ABCDE" with length 3 gives ABC; "AB" right-aligned with length 5 gives three spaces
            // followed by AB.
            string result = CutByteString(value, length);
            if (rightAlign) {
                result = BlankPadLeft(result, length);
            }
            else {
                result = BlankPadRight(result, length);
            }
            return result;
        }
        /// <summary>
        /// 指定長さになるよう右側に空白を追加
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string BlankPadRight(string value, int length) {
            StringBuilder result = new StringBuilder();
            //分割サイズを取得
            result.Append(value);
            // Spaces are one byte each, so the pad count equals the missing bytes; when the value
            // is already longer, l is negative and nothing is added.
            int l = length - ByteLength(value);
            for (int i = 0; i < l; i++) {
                result.Append(" ");
            }
            return result.ToString();
        }
        /// <summary>
        /// 指定長さになるよう左側に空白を追加
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string BlankPadLeft(string value, int length) {
            StringBuilder result = new StringBuilder();
            //分割サイズを取得
            int l = length - ByteLength(value);
            for (int i = 0; i < l; i++) {
                result.Append(" ");
            }
            result.Append(value);
            return result.ToString();
        }
        /// <summary>
        /// 指定バイト長以下で文字を丸める
        /// </summary>
        /// <param name="value"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string CutByteString(string value, int length) {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(value)) {
                if (ByteLength(value) > length) {
                    int b = 0; //バイト数
                    int l = 0; //チャラクタ数
                    // Characters are added while they fit, and a two-byte character that would
                    // cross the limit is dropped whole. So "あい" cut to 3 bytes gives "あ" at 2
                    // bytes, and FixedString's padding then fills the last byte.
                    foreach (char ch in value.ToCharArray()) {
                        byte[] eb = BaseEncoding.GetBytes(ch.ToString());
                        if ((b + eb.Length) > length) { break; }
                        b += eb.Length;
                        l++;
                    }
                    result = value.Substring(0, l);
                }
                else {
                    result = value;
                }
            }
            return result;
        }
    }


}
