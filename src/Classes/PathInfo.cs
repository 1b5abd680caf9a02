/*
 * Builds the three paths the app uses: mapping tables in a Resource folder beside the executable,
 * error.txt in the output folder, and converted files in a fixed subfolder of that folder.
 */
using System.IO;
using System.Windows.Forms;

namespace NaccsDataConverter.Classes {
    public class PathInfo {

        private const string ItemTableName = @"Resource\{0}.xml";
        private const string ErrorFileName = "error.txt";
        private const string ConvertFolderName = "変換済み";

        /// <summary>
        /// エラーファイルのパス
        /// </summary>
        public static string ErrorFilePath(string folder) {
            return Path.Combine(folder, ErrorFileName);
        }

        public static string ItemTablePath(string name) {
            // For example, the name IFA gives Resource\IFA.xml under the executable's directory.
            return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), string.Format(ItemTableName, name));
        }

        public static string ConvertedFilePath(string folder, string name) {
            return Path.Combine(folder, Path.Combine(ConvertFolderName, name));
        }

    }
}
