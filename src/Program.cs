/*
 * Starts the WinForms application on an STA thread with MainForm as the main window, and reports
 * unhandled UI-thread exceptions in an error message box.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace IssueCertApp
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Registered before Application.Run so exceptions raised in UI event handlers reach
            // the handler below instead of the default dialog.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Application.Run実行中に発生した例外をできる限り処理する。
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs exp)
        {
            string errinfo = "";
            if (exp != null)
            {
                // Prefers the exception's own text and falls back to the event args' text; if exp
                // is null the box shows an empty message.
                errinfo = exp.Exception?.ToString() ?? exp.ToString();
            }

            MessageBox.Show(errinfo, "アプリケーションの実行で例外が発生しました",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
