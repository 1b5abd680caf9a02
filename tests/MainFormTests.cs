/*
 * Integration tests for MainForm. Each test opens a real form and calls its private drag handlers
 * through reflection, with the arguments Windows Forms would pass. Captions are recorded through
 * TextChanged. A 50 ms timer closes each message box while it is shown and notes its title, so a
 * run that ends in a box still returns to the test. Input files go to fresh temp folders. Tests
 * that lock files assert what lands in 変換済み and error.txt.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NaccsDataConverter.Classes;
using Xunit;

namespace NaccsDataConverter.Tests {
    /// <summary>
    /// Drives MainForm's handlers as Windows Forms calls them on a drag and a drop.
    /// </summary>
    public class MainFormTests {
        static MainForm Open() {
            MainForm form = new MainForm();
            // Show creates the window, so the caption and controls can be checked as a user would
            // see them.
            form.Show();
            return form;
        }

        static object Field(object owner, string name) {
            // Reads a private instance field by name. Tests use it to reach controls and the
            // converter's table cache.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static DragEventArgs Drag(IDataObject data) {
            // Key state and position are zero. All effects are allowed and Copy is the one
            // proposed, so a handler that sets Effect can be checked against these defaults.
            return new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy);
        }

        static void Handle(MainForm form, string handler, DragEventArgs e) {
            // The form is passed as sender, matching how the designer wires its own events.
            typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, e });
        }

        /// <summary>
        /// Drops the paths and returns, in order, the captions the form showed and, marked "box:",
        /// those of the message boxes, each closed as it opens.
        /// </summary>
        static List<string> Drop(MainForm form, params string[] paths) {
            List<string> seen = new List<string>();
            // Subscribed before the drop so the first progress caption is caught too.
            form.TextChanged += (s, e) => seen.Add(form.Text);
            // A Windows Forms timer ticks only while messages are pumped, here by the modal
            // message box's own loop, so it closes each box soon after it opens.
            using (Timer closer = new Timer { Interval = 50 }) {
                closer.Tick += (s, e) => {
                    // Copied to an array first because closing a form changes
                    // Application.OpenForms while it is enumerated.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray()) {
                        seen.Add("box:" + box.Text);
                        box.Close();
                    }
                };
                closer.Start();
                // The handler is invoked synchronously. The tests expect the whole run, through
                // the caption reset, to be recorded once this returns.
                Handle(form, "MainForm_DragDrop", Drag(new DataObject(DataFormats.FileDrop, paths)));
            }
            return seen;
        }

        [Fact]
        public void Start_OpensWindowWithGuideAndLoadsTables() {
            // A table another program reads, as one in a folder the user may not write, is still loaded.
            using (new FileStream(PathInfo.ItemTablePath("IFA"), FileMode.Open, FileAccess.Read, FileShare.Read))
            using (MainForm form = Open()) {
                Assert.Equal("NaccsDataConverter", form.Text);
                Assert.Equal("ここにファイルまたはフォルダをドラッグアンドドロップ", ((Label)Field(form, "lbGuide")).Text);
                // Two private hops: the form's converter, then its job-code-keyed table cache.
                Hashtable tables = (Hashtable)Field(Field(form, "_Converter"), "ItemTable");
                Assert.Equal(new[] { "EOA", "IFA", "IOA", "IQA" }, tables.Keys.Cast<string>().OrderBy(k => k));
            }
        }

        [Fact]
        public void DragEnter_AcceptsOnlyOneFileOrFolder() {
            using (MainForm form = Open()) {
                // The path only has to be a single FileDrop entry. It is not checked on disk here.
                DragEventArgs one = Drag(new DataObject(DataFormats.FileDrop, new[] { "/tmp" }));
                DragEventArgs two = Drag(new DataObject(DataFormats.FileDrop, new[] { "/tmp/a", "/tmp/b" }));
                DragEventArgs text = Drag(new DataObject(DataFormats.Text, "IFA"));
                foreach (DragEventArgs e in new[] { one, two, text }) {
                    Handle(form, "MainForm_DragEnter", e);
                }
                Assert.Equal(DragDropEffects.All, one.Effect);
                Assert.Equal(DragDropEffects.None, two.Effect);
                Assert.Equal(DragDropEffects.None, text.Effect);
            }
        }

        [Fact]
        public void DropFile_WritesConvertedFileAndReportsSuccess() {
            string folder = Edi.NewFolder();
            string file = Edi.Write(folder, "in.txt", Edi.Message("IFA", "ITEM1", "AB", "CD", "42"));

            using (MainForm form = Open()) {
                Panel panel = (Panel)Field(form, "pnMain");
                List<bool> dropAllowed = new List<bool>();
                // Added before Drop's own handler, so for each caption change the panel's
                // AllowDrop is captured alongside it.
                form.TextChanged += (s, e) => dropAllowed.Add(panel.AllowDrop);
                List<string> seen = Drop(form, file);

                Assert.Equal(new[] { "変換中(0/1ファイル完了)", "変換中(1/1ファイル完了)", "box:変換成功", "NaccsDataConverter" }, seen);
                // No second batch can be dropped in while this one runs.
                Assert.Equal(new[] { false, false, false }, dropAllowed);
                Assert.True(panel.AllowDrop);
            }
            // Output keeps the input's file name, in a 変換済み folder beside the dropped file.
            string output = File.ReadAllText(Path.Combine(folder, "変換済み", "in.txt"), ConverterDefine.FileEncoding);
            Assert.StartsWith(Edi.Header("IFA").Substring(0, 392), output);
        }

        [Fact]
        public void DropFolder_ConvertsTopLevelFilesIntoParent() {
            string parent = Edi.NewFolder();
            string folder = Path.Combine(parent, "in");
            // One file for each of the four job codes that have tables, so every table is
            // exercised.
            foreach (string code in new[] { "IFA", "EOA", "IOA", "IQA" }) {
                Edi.Write(folder, code + ".txt", Edi.Message(code, "1", "2", "3"));
            }
            // A file in a subfolder is expected not to be converted.
            Edi.Write(Path.Combine(folder, "sub"), "deep.txt", Edi.Message("IFA", "1"));

            using (MainForm form = Open()) {
                Assert.Contains("box:変換成功", Drop(form, folder));
            }
            // For a dropped folder, 変換済み is created in its parent, not inside it.
            string[] written = Directory.GetFiles(Path.Combine(parent, "変換済み")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "EOA.txt", "IFA.txt", "IOA.txt", "IQA.txt" }, written);
            // A run with no failures leaves no error.txt behind.
            Assert.False(File.Exists(Path.Combine(parent, "error.txt")));
        }

        [Fact]
        public void DropFolder_ListsFailedFilesInErrorTxt() {
            string parent = Edi.NewFolder();
            string folder = Path.Combine(parent, "in");
            string good = Edi.Write(folder, "good.txt", Edi.Message("IFA", "1"));
            string locked = Edi.Write(folder, "locked.txt", Edi.Message("IFA", "1"));
            // Not an EDI message at all, so it fails as an EDI error rather than an unknown job
            // code.
            string plain = Edi.Write(folder, "plain.txt", "plain text\r\n" + new string('x', 500));
            // XYZ has no item table, so it is reported as not covered.
            string other = Edi.Write(folder, "other.txt", Edi.Message("XYZ", "1"));
            // Pre-existing content is expected to be gone once the run rewrites the file.
            string errorFile = Edi.Write(parent, "error.txt", "from an earlier run\r\n");

            List<string> seen;
            // Held open without sharing, so the program cannot read it.
            using (new FileStream(locked, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (MainForm form = Open()) {
                seen = Drop(form, folder);
            }

            Assert.Contains("box:変換失敗", seen);
            // One file failing does not stop the others from being converted.
            Assert.True(File.Exists(Path.Combine(parent, "変換済み", "good.txt")));
            // Sorted because the order of the lines is not part of what is checked.
            string[] errors = File.ReadAllLines(errorFile, ConverterDefine.FileEncoding).OrderBy(l => l).ToArray();
            Assert.Equal(new[] {
                locked + " " + ConverterDefine.FileReadError,
                other + " " + ConverterDefine.FileNotCovered,
                plain + " " + ConverterDefine.FileEdiError,
            }, errors);
        }

        [Fact]
        public void DropFile_StopsOnIoErrorWithoutSummary() {
            string folder = Edi.NewFolder();
            string file = Edi.Write(folder, "in.txt", Edi.Message("IFA", "1"));
            // A file where the output folder should go makes writing the output fail.
            Edi.Write(folder, "変換済み", "");

            using (MainForm form = Open()) {
                List<string> seen = Drop(form, file);

                // No 1/1 progress and no success or failure box: the I/O error box ends the run
                // and the caption is reset.
                Assert.Equal(new[] { "変換中(0/1ファイル完了)", "box:IOエラー", "NaccsDataConverter" }, seen);
            }
        }
    }
}
