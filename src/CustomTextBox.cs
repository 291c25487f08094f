/*
 * TextBox subclass that adds a PrevText string property, starting empty and set only from outside,
 * and owns a component container that is disposed with the control.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace IssueCertApp
{   // 前回値を保持するテキストボックス
    public class CustomTextBox : TextBox
    {
        private IContainer components;


        // 前回のテキスト を保持する
        public string PrevText { get; set; } = "";

        /// <summary>
        /// コンストラクタ<br/>
        /// </summary>
        public CustomTextBox() :
            base()
        {
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// The container is released only on explicit disposal (disposing true), not from
        /// finalization, before TextBox releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

    }
}
