/*
 * Builds a one-label text from the assembly version and, while a controller is selected, that
 * board's name and driver version. lang picks between the Japanese and English strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HLSeditorver2
{
    /// <summary>
    /// The program's name and version and, once a board is open, its name and the driver version
    /// that chk_envi read. lang 0 is Japanese, any other value English.
    /// </summary>
    public class version_form : Form
    {
        private Label ver_label;

        private Button ok_but;

        public version_form(uint lang)
        {
            this.InitializeComponent();
            string text = "HLSeditor\n" + (lang == 0u ? "バージョン " : "Version ") + typeof(version_form).Assembly.GetName().Version;
            // A null check, because without a selected controller there is no board name or driver
            // version to show.
            if (globalsVal.sel_ctrl != null)
            {
                // X4 pads the version to four hex digits, so FFh shows as "00FFh".
                text += "\n\n" + globalsVal.sel_ctrl.board_msg + "\n" + (lang == 0u ? "ドライバ バージョン " : "Driver version ") + globalsVal.sel_ctrl.dll_version.ToString("X4") + "h";
            }
            this.ver_label.Text = text;
            this.Text = (lang == 0u ? "バージョン情報" : "Version");
            this.ok_but.Text = (lang == 0u ? "閉じる" : "OK");
        }

        private void InitializeComponent()
        {
            this.ver_label = new Label();
            this.ok_but = new Button();
            this.SuspendLayout();
            this.ver_label.Font = new Font("Consolas", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ver_label.Location = new Point(12, 12);
            this.ver_label.Name = "ver_label";
            this.ver_label.Size = new Size(316, 110);
            this.ok_but.Location = new Point(243, 128);
            this.ok_but.Name = "ok_but";
            this.ok_but.Size = new Size(85, 28);
            this.ok_but.Click += this.ok_but_Click;
            this.AcceptButton = this.ok_but;
            this.ClientSize = new Size(340, 168);
            this.Controls.Add(this.ver_label);
            this.Controls.Add(this.ok_but);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "version_form";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private void ok_but_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
