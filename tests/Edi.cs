/*
 * Test helpers that build EDI text and write it to disk in the program's own file encoding. Every
 * call to NewFolder yields a fresh, uniquely named temp folder, so tests never share input or
 * output files.
 */
using System;
using System.IO;
using NaccsDataConverter.Classes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NaccsDataConverter.Tests {
    /// <summary>
    /// Writes NACCS EDI messages for the tests: a 398-character header line, CRLF, one item a line.
    /// </summary>
    static class Edi {
        public static string Header(string jobCode) {
            // "ABC", the job code padded to 5 and a sender id are padded to 392, then six zeros
            // for the length field, giving 398 characters.
            return ("ABC" + jobCode.PadRight(5) + "SENDER01").PadRight(392) + "000000";
        }

        public static string Message(string jobCode, params string[] items) {
            // The last item also ends in CRLF, as the converter's expected output does.
            return Header(jobCode) + "\r\n" + string.Join("\r\n", items) + "\r\n";
        }

        public static string Write(string folder, string name, string text) {
            string path = Path.Combine(folder, name);
            FileUtil.WriteAll(path, text, ConverterDefine.FileEncoding);
            return path;
        }

        public static string NewFolder() {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "naccs-" + Guid.NewGuid().ToString("N"))).FullName;
        }
    }
}
