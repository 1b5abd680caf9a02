/*
 * Unit tests for the conversion pieces. Each test builds NACCS EDI text with Edi, on disk or in
 * memory, and compares the exact strings or byte counts that Converter, StringUtil.FixedString and
 * SimpleNaccsData.RevisionLength produce.
 */
using System;
using NaccsDataConverter.Classes;
using Xunit;

namespace NaccsDataConverter.Tests {
    public class ConverterTests {
        [Fact]
        public void Convert_RebuildsIfaMessageByItsTable() {
            string file = Edi.Write(Edi.NewFolder(), "a.txt",
                Edi.Message("IFA", "ITEM1   ", "AB", "CD", "  42", "D1", "7", "D2", "8", "D3"));

            string result = new Converter().Convert(file);

            // The expected body follows the IFA table: ITEM1 is padded to 10, AB and CD are joined
            // into one 20-wide field, and 42 is right-aligned to 8. Each D item and its number
            // form a repeated block, and D3's missing number becomes six blanks.
            string body = "ITEM1     \r\n" + "ABCD".PadRight(20) + "\r\n" + "      42\r\n"
                + "D1          \r\n     7\r\n" + "D2          \r\n     8\r\n" + "D3          \r\n      \r\n";
            // The header keeps its first 392 characters, and the six-digit length becomes 000510.
            // That is the body's 110 characters (12 + 22 + 10 + 3 × 22) plus 400 for the
            // 398-character header and its CRLF.
            Assert.Equal(Edi.Header("IFA").Substring(0, 392) + "000510\r\n" + body, result);
        }

        [Fact]
        public void Convert_StopsRepetitionsWhenSourceRunsOut() {
            string file = Edi.Write(Edi.NewFolder(), "a.txt", Edi.Message("IFA", "1", "2", "3", "4", "5", "6"));

            string[] lines = new Converter().Convert(file).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            // Header, three HEAD items and one DETAIL block: the second block would start at item 7.
            Assert.Equal(6, lines.Length);
        }

        [Fact]
        public void FixedString_CutsOnCharacterBoundaryAndPadsBySide() {
            // Each kana counts two, so a third would reach six. The cut stops at four and one
            // space pads the side opposite the alignment.
            Assert.Equal("あい ", StringUtil.FixedString("あいう", 5, false));
            Assert.Equal(" あい", StringUtil.FixedString("あいう", 5, true));
            Assert.Equal("   12", StringUtil.FixedString("12", 5, true));
        }

        [Fact]
        public void RevisionLength_CountsBodyInEucJpPlusHeader() {
            SimpleNaccsData data = new SimpleNaccsData();
            data.NaccsData = Edi.Message("IFA", "ｱｲ", "漢");

            data.RevisionLength();

            // Half-width katakana take 2 bytes each in EUC-JP (1 in Shift-JIS): 4 + 2 + 2 + 2 + 400.
            Assert.Equal(410, data.Length);
            Assert.Equal("000410\r\n", data.Header.Substring(392));
        }
    }
}
