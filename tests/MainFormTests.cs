/*
 * Drives MainForm's contractor box directly and watches the error dialogs it raises through
 * ClosingConfirmForms. That helper starts a WinForms timer that, every 100 ms, closes the first
 * open ConfirmForm it finds and records the text of its messageLabel. Because the timer ticks on
 * the UI thread's message loop, it can close dialogs shown modally there. Callers dispose the
 * returned timer to stop it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace IssueCertApp.Tests
{
    /// <summary>Needs a display (xvfb-run).</summary>
    public class MainFormTests
    {
        /// <summary>Closes each modal ConfirmForm once it is up and notes its message.</summary>
        internal static Timer ClosingConfirmForms(List<string> shown)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is ConfirmForm dialog)
                    {
                        shown.Add(dialog.Controls["messageLabel"].Text);
                        dialog.Close();
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void ContractorBox_RejectsASymbolWithTheErrorDialog_AndKeepsAlphanumerics()
        {
            var shown = new List<string>();
            using (var form = new MainForm())
            using (ClosingConfirmForms(shown))
            {
                var box = (CustomTextBox)form.Controls["contractorTextBox"];

                box.Text = "ab12";
                Assert.Equal("ab12", box.Text);
                Assert.Empty(shown);

                box.PrevText = box.Text;    // as the KeyPress handler does before each key
                box.Text = "ab12!";
                // Setting Text to a value with a symbol shows the dialog at once and puts PrevText
                // back into the box.
                Assert.Equal(new[] { "ご契約者番号は英数字のみです。" }, shown);
                Assert.Equal("ab12", box.Text);
            }
        }
    }
}
