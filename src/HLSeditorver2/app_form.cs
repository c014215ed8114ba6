/*
 * Main window for the board editor: a top strip of status labels and buttons, with the rest of the
 * client area left for child windows since the form is an MDI container. Once the form is shown, a
 * background worker marshals a refresh through Module1.updateData onto the UI thread about ten
 * times a second. The chip button toggles between chip 1 and chip 2. It swaps globalsVal.sel_ctrl
 * and the strip colour before refreshing. Reset and Initialize first ask for confirmation through
 * sel_form, and act only when it returns 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace HLSeditorver2
{
    public class app_form : Form
    {
        /// <summary>
        /// Selected chip. set_chip and Chip_but_Click treat 1 as chip 1 and every other value as
        /// chip 2.
        /// </summary>
        public uint chip_no;

        /// <summary>
        /// 0 selects Japanese dialog text and any other value selects English; it is also passed on
        /// to init_app and version_form.
        /// </summary>
        private uint gui_lang;

        public version_form fm_ver;

        public uint board_no;

        public Button chip_but;

        public Label chip_no_lab;

        public Label chip_dis_lab;

        public ushort baseVal;

        public Form helpform;

        public Form ctrlform;

        public Form doform;

        public Form drcform;

        public Form diform;

        public Form regform;

        public Form cmdform;

        private TableLayoutPanel tableLayoutPanel2;

        public Label sts_label;

        private Label label1;

        public Label bps_label;

        private Label label2;

        public Label label3;

        public Label lf_label;

        private Button rst_but;

        private Button init_but;

        private Button ver_but;

        public Label duplex_label;

        private Panel panel1;

        private TableLayoutPanel tableLayoutPanel3;

        public BackgroundWorker backgroundWorker1;

        private IContainer components;

        /// <summary>
        /// Built once in the constructor and reused by every Invoke from the worker thread.
        /// </summary>
        private app_form.app_rfst_del app_rfst_del_ptr;

        public delegate void app_rfst_del();

        public app_form(uint gui_lang, uint board_no)
        {
            this.InitializeComponent();
            this.gui_lang = gui_lang;
            this.board_no = board_no;
            // Created before Module1.init_app and before Shown starts the worker, so the first
            // Invoke has a target.
            this.app_rfst_del_ptr = new app_form.app_rfst_del(this.app_rfst);
            Module1.init_app(this, gui_lang);
        }

        /// <summary>
        /// Disposing the components also stops the refresh worker and exits the application, so
        /// closing this form ends the process.
        /// </summary>
        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
            this.backgroundWorker1.CancelAsync();
            global::System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Stores the raw value but shows "2" for anything other than 1; for example set_chip(0)
        /// shows chip 2, and a later toggle then picks chip 1.
        /// </summary>
        public void set_chip(uint chip_no)
        {
            this.chip_no = chip_no;
            if (this.chip_no == 1u)
            {
                this.chip_no_lab.Text = "1";
                this.panel1.BackColor = Color.FromArgb(192, 255, 255);
                this.chip_but.Visible = true;
                this.chip_dis_lab.Visible = true;
                this.chip_no_lab.Visible = true;
                // sel_ctrl is switched before updateData, so the refresh reads the newly selected
                // chip's controls.
                globalsVal.sel_ctrl = globalsVal.sel_ctrl1;
                Module1.updateData(this);
            }
            else
            {
                this.chip_no_lab.Text = "2";
                this.panel1.BackColor = Color.FromArgb(255, 192, 192);
                this.chip_but.Visible = true;
                this.chip_dis_lab.Visible = true;
                this.chip_no_lab.Visible = true;
                globalsVal.sel_ctrl = globalsVal.sel_ctrl2;
                Module1.updateData(this);
            }
        }

        public void app_rfst()
        {
            Module1.updateData(this);
        }

        public void resetForm()
        {
            Module1.reset_app(this);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(app_form));
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.chip_but = new Button();
            this.panel1 = new Panel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.chip_no_lab = new Label();
            this.chip_dis_lab = new Label();
            this.lf_label = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.sts_label = new Label();
            this.duplex_label = new Label();
            this.bps_label = new Label();
            this.ver_but = new Button();
            this.init_but = new Button();
            this.rst_but = new Button();
            this.backgroundWorker1 = new BackgroundWorker();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel2.BackColor = Color.DimGray;
            this.tableLayoutPanel2.ColumnCount = 6;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 500f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 118f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 118f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 118f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 118f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.chip_but, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.ver_but, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.init_but, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.rst_but, 2, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Top;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.Size = new Size(872, 28);
            this.tableLayoutPanel2.TabIndex = 3;
            this.chip_but.Dock = DockStyle.Fill;
            this.chip_but.FlatStyle = FlatStyle.Flat;
            this.chip_but.Font = new Font("Consolas", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.chip_but.ForeColor = Color.White;
            this.chip_but.Location = new Point(503, 2);
            this.chip_but.Margin = new Padding(3, 2, 3, 0);
            this.chip_but.Name = "chip_but";
            this.chip_but.Size = new Size(112, 26);
            this.chip_but.TabIndex = 19;
            this.chip_but.Text = "Change Ch";
            this.chip_but.UseVisualStyleBackColor = true;
            this.chip_but.Visible = false;
            this.chip_but.Click += this.Chip_but_Click;
            this.panel1.BackColor = Color.FromArgb(192, 255, 255);
            this.panel1.Controls.Add(this.tableLayoutPanel3);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(500, 28);
            this.panel1.TabIndex = 18;
            this.tableLayoutPanel3.BackColor = Color.Turquoise;
            this.tableLayoutPanel3.ColumnCount = 9;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15.08832f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 11.63955f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15.73496f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 17.24379f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12.90323f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 8.870968f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 8.266129f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 4.233871f));
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5.590667f));
            this.tableLayoutPanel3.Controls.Add(this.chip_no_lab, 8, 0);
            this.tableLayoutPanel3.Controls.Add(this.chip_dis_lab, 7, 0);
            this.tableLayoutPanel3.Controls.Add(this.lf_label, 6, 0);
            this.tableLayoutPanel3.Controls.Add(this.label3, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this.label2, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this.label1, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.sts_label, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.duplex_label, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.bps_label, 2, 0);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(0, 0);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel3.Size = new Size(500, 28);
            this.tableLayoutPanel3.TabIndex = 0;
            this.chip_no_lab.AutoSize = true;
            this.chip_no_lab.Dock = DockStyle.Left;
            this.chip_no_lab.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.chip_no_lab.ForeColor = Color.Black;
            this.chip_no_lab.Location = new Point(471, 0);
            this.chip_no_lab.Name = "chip_no_lab";
            this.chip_no_lab.Size = new Size(18, 28);
            this.chip_no_lab.TabIndex = 7;
            this.chip_no_lab.Text = "0";
            this.chip_no_lab.TextAlign = ContentAlignment.MiddleLeft;
            this.chip_no_lab.Visible = false;
            this.chip_dis_lab.AutoSize = true;
            this.chip_dis_lab.Dock = DockStyle.Right;
            this.chip_dis_lab.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.chip_dis_lab.ForeColor = Color.Black;
            this.chip_dis_lab.Location = new Point(450, 0);
            this.chip_dis_lab.Name = "chip_dis_lab";
            this.chip_dis_lab.Size = new Size(15, 28);
            this.chip_dis_lab.TabIndex = 7;
            this.chip_dis_lab.Text = "#";
            this.chip_dis_lab.TextAlign = ContentAlignment.MiddleRight;
            this.chip_dis_lab.Visible = false;
            this.lf_label.Anchor = AnchorStyles.Left;
            this.lf_label.AutoSize = true;
            this.lf_label.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lf_label.ForeColor = Color.Black;
            this.lf_label.Location = new Point(409, 4);
            this.lf_label.Name = "lf_label";
            this.lf_label.Size = new Size(18, 19);
            this.lf_label.TabIndex = 6;
            this.lf_label.Text = "0";
            this.lf_label.TextAlign = ContentAlignment.MiddleLeft;
            this.label3.Anchor = AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label3.Location = new Point(367, 4);
            this.label3.Name = "label3";
            this.label3.Size = new Size(36, 19);
            this.label3.TabIndex = 3;
            this.label3.Text = "LF:";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            this.label2.Anchor = AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(223, 4);
            this.label2.Name = "label2";
            this.label2.Size = new Size(72, 19);
            this.label2.TabIndex = 2;
            this.label2.Text = "Duplex:";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            this.label1.Anchor = AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(85, 4);
            this.label1.Name = "label1";
            this.label1.Size = new Size(45, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "BPS:";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            this.sts_label.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            this.sts_label.AutoSize = true;
            this.sts_label.BackColor = Color.DimGray;
            this.sts_label.FlatStyle = FlatStyle.System;
            this.sts_label.Font = new Font("Consolas", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.sts_label.ForeColor = Color.Yellow;
            this.sts_label.Location = new Point(3, 4);
            this.sts_label.Name = "sts_label";
            this.sts_label.Size = new Size(69, 19);
            this.sts_label.TabIndex = 0;
            this.sts_label.Text = "STOP";
            this.sts_label.TextAlign = ContentAlignment.MiddleCenter;
            this.duplex_label.Anchor = AnchorStyles.Left;
            this.duplex_label.AutoSize = true;
            this.duplex_label.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.duplex_label.Location = new Point(301, 4);
            this.duplex_label.Name = "duplex_label";
            this.duplex_label.Size = new Size(45, 19);
            this.duplex_label.TabIndex = 5;
            this.duplex_label.Text = "Full";
            this.duplex_label.TextAlign = ContentAlignment.MiddleLeft;
            this.bps_label.Anchor = AnchorStyles.Left;
            this.bps_label.AutoSize = true;
            this.bps_label.Font = new Font("Consolas", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.bps_label.Location = new Point(136, 4);
            this.bps_label.Name = "bps_label";
            this.bps_label.Size = new Size(63, 19);
            this.bps_label.TabIndex = 4;
            this.bps_label.Text = "12Mbps";
            this.bps_label.TextAlign = ContentAlignment.MiddleLeft;
            this.ver_but.Cursor = Cursors.Help;
            this.ver_but.Dock = DockStyle.Fill;
            this.ver_but.FlatStyle = FlatStyle.Flat;
            this.ver_but.Font = new Font("Consolas", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.ver_but.ForeColor = Color.White;
            this.ver_but.Location = new Point(857, 2);
            this.ver_but.Margin = new Padding(3, 2, 3, 0);
            this.ver_but.Name = "ver_but";
            this.ver_but.Size = new Size(112, 26);
            this.ver_but.TabIndex = 17;
            this.ver_but.Text = "Version";
            this.ver_but.UseVisualStyleBackColor = true;
            this.ver_but.Click += this.ver_but_Click;
            this.init_but.Dock = DockStyle.Fill;
            this.init_but.FlatStyle = FlatStyle.Flat;
            this.init_but.Font = new Font("Consolas", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.init_but.ForeColor = Color.White;
            this.init_but.Location = new Point(739, 2);
            this.init_but.Margin = new Padding(3, 2, 3, 0);
            this.init_but.Name = "init_but";
            this.init_but.Size = new Size(112, 26);
            this.init_but.TabIndex = 16;
            this.init_but.Text = "Initialize";
            this.init_but.UseVisualStyleBackColor = true;
            this.init_but.Click += this.init_but_Click;
            this.rst_but.Dock = DockStyle.Fill;
            this.rst_but.FlatStyle = FlatStyle.Flat;
            this.rst_but.Font = new Font("Consolas", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.rst_but.ForeColor = Color.White;
            this.rst_but.Location = new Point(621, 2);
            this.rst_but.Margin = new Padding(3, 2, 3, 0);
            this.rst_but.Name = "rst_but";
            this.rst_but.Size = new Size(112, 26);
            this.rst_but.TabIndex = 15;
            this.rst_but.Text = "Reset";
            this.rst_but.UseVisualStyleBackColor = true;
            this.rst_but.Click += this.rst_but_Click;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += this.backgroundWorker1_DoWork;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            base.ClientSize = new Size(1090, 951);
            base.Controls.Add(this.tableLayoutPanel2);
            this.ForeColor = Color.Black;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.IsMdiContainer = true;
            base.Name = "app_form";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = "HLSeditor for HLS-36USB [ID = 1]";
            base.Shown += this.app_form_Shown;
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            base.ResumeLayout(false);
        }

        private void rst_but_Click(object sender, EventArgs e)
        {
            sel_form sel_form;
            int result;
            if (this.gui_lang == 0u)
            {
                sel_form = new sel_form("HLSeditor", "ボードをリセットしましょうか？\n(ハードウェアリセット) ", "はい", "いいえ", 0);
                sel_form.ShowDialog();
                result = sel_form.result;
            }
            else
            {
                sel_form = new sel_form("HLSeditor", "Do you reset the board?\n(Hardware reset) ", "YES", "NO", 0);
                sel_form.ShowDialog();
                result = sel_form.result;
            }
            sel_form.Dispose();
            // Any other result, such as choosing NO, leaves the board untouched.
            if (result == 1)
            {
                // After the hardware reset, updateInt runs before resetForm; init_but_Click runs
                // the same two calls in the opposite order.
                Module1.resetBoard();
                Module1.updateInt(this);
                this.resetForm();
            }
        }

        private void init_but_Click(object sender, EventArgs e)
        {
            sel_form sel_form;
            int result;
            if (this.gui_lang == 0u)
            {
                sel_form = new sel_form("HLSeditor", "MKY36のレジスタを初期化しますか？\n(現在稼動中である場合は、ネットワークが停止します。) ", "はい", "いいえ", 0);
                sel_form.ShowDialog();
                result = sel_form.result;
            }
            else
            {
                sel_form = new sel_form("HLSeditor", "Do you want to initialize register?\n(In case running, network are stopped) ", "YES", "NO", 0);
                sel_form.ShowDialog();
                result = sel_form.result;
            }
            sel_form.Dispose();
            if (result == 1)
            {
                // Registers are initialised first, then the form is reset and interrupt state
                // refreshed.
                Module1.init_reg();
                this.resetForm();
                Module1.updateInt(this);
            }
        }

        private void ver_but_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog closes, and the dialog is then disposed, so later
            // clicks normally fall through to the last branch and open a fresh dialog.
            if (this.fm_ver == null)
            {
                this.fm_ver = new version_form(this.gui_lang);
                this.fm_ver.ShowDialog();
                this.fm_ver.Dispose();
            }
            else if (this.fm_ver.Visible)
            {
                this.fm_ver.BringToFront();
            }
            else
            {
                this.fm_ver = new version_form(this.gui_lang);
                this.fm_ver.ShowDialog();
                this.fm_ver.Dispose();
            }
        }

        /// <summary>
        /// Runs on the worker thread until cancellation is requested. Each pass runs the refresh on
        /// the UI thread and then sleeps 100 ms, which gives about ten refreshes a second. An
        /// exception on any pass is swallowed and the loop carries on after the same sleep. The
        /// attribute lets corrupted-state exceptions reach that catch as well.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                try
                {
                    if (this.backgroundWorker1.CancellationPending)
                    {
                        // Marks the run as cancelled so the worker's completion result reports
                        // cancellation.
                        e.Cancel = true;
                        break;
                    }
                    // Invoke blocks the worker until the refresh finishes on the UI thread, so two
                    // refreshes never overlap.
                    this.Invoke(this.app_rfst_del_ptr, new object[0]);
                }
                catch
                {
                }
                // Sleeps outside the try, so a failing pass still waits before the next attempt.
                System.Threading.Thread.Sleep(100);
            }
        }

        private void app_form_Shown(object sender, EventArgs e)
        {
            // Spins on the UI thread until any earlier run has ended, because RunWorkerAsync
            // throws while the worker is busy.
            while (this.backgroundWorker1.IsBusy)
            {
            }
            this.backgroundWorker1.RunWorkerAsync();
        }

        private void Chip_but_Click(object sender, EventArgs e)
        {
            // Flips between chip 1 and 2; any value other than 1 goes to chip 1.
            if (this.chip_no == 1u)
            {
                this.set_chip(2u);
            }
            else
            {
                this.set_chip(1u);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // On the managed path, base.Dispose(true) sits in finally so the form is still
            // disposed if DisposeComponents throws.
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
