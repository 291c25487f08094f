/*
 * Holds input length limits for the contractor, user ID and password fields, plus a helper that
 * shows a modal dialog centred over its parent and logs instead of throwing if showing fails.
 */
using System;
using System.Windows.Forms;

namespace IssueCertApp
{
    public static class UIUtil
    {
        public const Int32 MAX_LEN_CONTRACTOR = 10;
        public const Int32 MAX_LEN_USERID = 16;
        public const Int32 MAX_LEN_PASSWORD = 20;


        // 親画面の中心に子画面を表示する
        // 画面表示に例外が出た場合はNoneを返す
        public static DialogResult ShowDialogCenter(in Form dlg, in Form parent)
        {
            using (AppLog appLog = new AppLog(string.Format("dlg[{0}], parent[{1}]", dlg.Name, parent.Name)))
            {
                try
                {
                    dlg.StartPosition = FormStartPosition.Manual;
                    // These are screen coordinates computed with integer division. A parent at
                    // (100,100) sized 800x600 with a 300x200 dialog gives 400-150+100 = 350 and
                    // 300-100+100 = 300.
                    dlg.Location = new System.Drawing.Point(parent.Width / 2 - dlg.Width / 2 + parent.Location.X, 
                        parent.Height/2 - dlg.Height/2 + parent.Location.Y);

                    DialogResult dlgRet = dlg.ShowDialog();
                    return dlgRet;
                }
                catch (Exception e)
                {
                    string str = " ダイアログボックス表示で例外が発生しました [ " + e.ToString() + " ]";
                    appLog.Do(LP.E, str);

                    return DialogResult.None;
                }
            }
        }

    }
}
