/*
 * Starts the application on an STA thread, which Windows Forms drag and drop needs, and runs
 * MainForm until it closes.
 */
using System;
using System.Windows.Forms;

namespace NaccsDataConverter {
    static class Program {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main() {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new MainForm());
        }
    }
}
