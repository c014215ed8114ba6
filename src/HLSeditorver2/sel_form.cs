/*
 * Shows a message with one or two buttons and records in result which one closed it. result is set
 * to 0 in the constructor, so any way of closing other than the first button leaves 0. Callers
 * read it after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HLSeditorver2
{
    /// <summary>
    /// The modal question or notice. result is 1 when the first button closes it, and 0
    /// otherwise. Mode 0 asks with both buttons; mode 1 tells, with the first button only.
    /// </summary>
    public class sel_form : Form
    {
        public int result;

        private Label msg_label;

        private Button yes_but;

        private Button no_but;

        public sel_form(string title, string message, string yes, string no, int mode)
        {
            this.InitializeComponent();
            this.Text = title;
            this.msg_label.Text = message;
            this.yes_but.Text = yes;
            this.no_but.Text = no;
            // Any mode other than 0 hides the second button.
            this.no_but.Visible = (mode == 0);
            this.result = 0;
        }

        private void InitializeComponent()
        {
            this.msg_label = new Label();
            this.yes_but = new Button();
            this.no_but = new Button();
            this.SuspendLayout();
            this.msg_label.Location = new Point(12, 12);
            this.msg_label.Name = "msg_label";
            this.msg_label.Size = new Size(376, 60);
            this.yes_but.Location = new Point(212, 80);
            this.yes_but.Name = "yes_but";
            this.yes_but.Size = new Size(85, 28);
            this.yes_but.Click += this.yes_but_Click;
            this.no_but.Location = new Point(303, 80);
            this.no_but.Name = "no_but";
            this.no_but.Size = new Size(85, 28);
            this.no_but.Click += this.no_but_Click;
            this.AcceptButton = this.yes_but;
            this.ClientSize = new Size(400, 120);
            this.Controls.Add(this.msg_label);
            this.Controls.Add(this.yes_but);
            this.Controls.Add(this.no_but);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "sel_form";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private void yes_but_Click(object sender, EventArgs e)
        {
            this.result = 1;
            this.Close();
        }

        private void no_but_Click(object sender, EventArgs e)
        {
            this.result = 0;
            this.Close();
        }
    }
}
