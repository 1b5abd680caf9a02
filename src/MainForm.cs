/*
 * The main window converts files dropped onto its panel. OnLoad creates the Converter, and so
 * loads the tables, unless isDesigning is set. A drop expands folders into their top-level files
 * and hands the list to ExcuteConvert, which converts each file, writes results into a subfolder
 * and failures into error.txt, and reports progress in the caption. Drops are disabled during a
 * batch and re-enabled in its finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Deployment.Application;
using System.Windows.Forms;
using NaccsDataConverter.Classes;

namespace NaccsDataConverter {

    /// <summary>
    /// メインフォーム
    /// </summary>
    public class MainForm : Form {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbGuide;
        private System.Windows.Forms.Panel pnMain;
        private Converter _Converter;
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.lbGuide = new System.Windows.Forms.Label();
            this.pnMain = new System.Windows.Forms.Panel();
            this.pnMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbGuide
            // 
            this.lbGuide.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbGuide.AutoSize = true;
            this.lbGuide.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbGuide.Location = new System.Drawing.Point(34, 50);
            this.lbGuide.Name = "lbGuide";
            this.lbGuide.Size = new System.Drawing.Size(288, 15);
            this.lbGuide.TabIndex = 1;
            this.lbGuide.Text = "ここにファイルまたはフォルダをドラッグアンドドロップ";
            this.lbGuide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnMain
            // 
            this.pnMain.AllowDrop = true;
            this.pnMain.Controls.Add(this.lbGuide);
            this.pnMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnMain.Location = new System.Drawing.Point(0, 0);
            this.pnMain.Name = "pnMain";
            this.pnMain.Size = new System.Drawing.Size(354, 114);
            this.pnMain.TabIndex = 3;
            this.pnMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.pnMain.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 114);
            this.Controls.Add(this.pnMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NaccsDataConverter";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.pnMain.ResumeLayout(false);
            this.pnMain.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// When this is true, OnLoad leaves _Converter null, so no table files are read.
        /// </summary>
        protected bool isDesigning = (AppDomain.CurrentDomain.FriendlyName == "DefaultDomain" && !ApplicationDeployment.IsNetworkDeployed);
        public MainForm() {
            InitializeComponent();
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (isDesigning) { return; }
            _Converter = new Converter();
        }
        /// <summary>
        /// コントロールのドラッグエンター
        /// 1ファイルの場合はドロップを許可
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_DragEnter(object sender, DragEventArgs e) {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) {
                e.Effect = DragDropEffects.None;
            }
            else {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                // Exactly one dropped item, either a file or a folder, is accepted; a drop of
                // several items is refused.
                if (files.Length != 1) {
                    e.Effect = DragDropEffects.None;
                }
                else {
                    e.Effect = DragDropEffects.All;
                }
            }
        }
        /// <summary>
        /// コントロールのドラッグドロップイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_DragDrop(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files.Length > 0) {
                    string[] convertFiles = ExtractConvertFiles(files);
                    if (convertFiles.Length > 0) {
                        // Output goes next to the dropped item, not inside it. Dropping folder
                        // C:\data\in makes destFolder C:\data, so the results and error.txt go
                        // under C:\data.
                        ExcuteConvert(convertFiles, Path.GetDirectoryName(files[0]));
                    }
                }
            }
        }
        /// <summary>
        /// 対象ファイルリストの抽出
        /// </summary>
        private string[] ExtractConvertFiles(string[] files) {
            List<string> result = new List<string>();
            foreach (string value in files) {
                //フォルダの場合は配下のファイルを追加
                if (Directory.Exists(value)) {
                    // Every top-level file is taken whatever its extension; files that are not EDI
                    // fail later and are logged.
                    result.AddRange(Directory.GetFiles(value, "*.*", ConverterDefine.FileSearchOption));
                }
                else {
                    result.Add(value);
                }
            }

            return result.ToArray();
        }
        /// <summary>
        /// 変換の実行
        /// </summary>
        private void ExcuteConvert(string[] files, string destFolder) {
            string caption = this.Text;
            int doneFileCount = 0;
            int errorCount = 0;
            bool isError = false;
            // A drop while DoEvents runs would start a second batch inside this one.
            this.pnMain.AllowDrop = false;
            try {
                // The error log from an earlier batch is removed, so error.txt lists only the
                // failures of this batch.
                FileUtil.DeleteFile(PathInfo.ErrorFilePath(destFolder));
                ExcuteStatus(doneFileCount, files.Length);
                foreach (string currentFile in files) {
                    string convertedValue = null;
                    try {
                        // Any failure of a single file, such as a read error or an unsupported job
                        // code, is logged with its message and counted, and the loop then moves on
                        // to the next file.
                        convertedValue = _Converter.Convert(currentFile);
                    }
                    catch (Exception e) {
                        convertedValue = null;
                        errorCount++;
                        WriteError(destFolder, currentFile, e);
                    }
                    //変換に成功した場合はファイルを出力
                    if (convertedValue != null) {
                        // WriteAll overwrites, so converting the same file again replaces its
                        // earlier output.
                        FileUtil.WriteAll(PathInfo.ConvertedFilePath(destFolder, Path.GetFileName(currentFile)), convertedValue, ConverterDefine.FileEncoding);
                    }
                    doneFileCount++;
                    ExcuteStatus(doneFileCount, files.Length);
                }
            }
            catch (Exception ex) {
                // Exceptions outside the per-file catch land here, such as a failure to write an
                // output file or the error file. The batch stops and the summary message is
                // skipped.
                isError = true;
                MessageBox.Show(this, ex.Message, "IOエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally {
                if (isError==false) {
                    if (errorCount > 0) {
                        MessageBox.Show(this, ConverterDefine.MsgError, "変換失敗", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else {
                        MessageBox.Show(this, ConverterDefine.MsgEnded, "変換成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // The caption and the drop permission are restored in every case.
                this.Text = caption;
                this.pnMain.AllowDrop = true;
            }
        }
        /// <summary>
        /// キャプションに状態表示
        /// </summary>
        private void ExcuteStatus(int count, int max) {
            this.Text = string.Format(ConverterDefine.MsgExcuting, count, max);
            // Pumps messages so the caption updates during the synchronous loop; this also lets
            // clicks run in the middle of a batch, while ExcuteConvert refuses new drops.
            System.Windows.Forms.Application.DoEvents();
        }
        private void WriteError(string destFolder, string file, Exception e) {
            string writeValue = file;
            if (e != null) {
                // Each log line is the file path, a space, and then the exception message.
                writeValue = string.Format("{0} {1}", file, e.Message);
            }
            //エラー出力
            FileUtil.AppendLine(PathInfo.ErrorFilePath(destFolder), writeValue, ConverterDefine.FileEncoding);
        }
    }
}
