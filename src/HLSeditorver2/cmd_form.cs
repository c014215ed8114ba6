/*
 * Builds a fixed dialog of three group boxes and turns each button press into one call on
 * globalsVal.sel_ctrl, the controller picked for the session. Every handler reads its inputs from
 * the controls at the moment of the click, so nothing is kept between presses. The maxima set on
 * the numeric boxes keep the later casts in range: hub 7, SA 63 and DO FFFFh. Read fills one label
 * from three separate satellite reads, and Write DO goes to the SA that Read uses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HLSeditorver2
{
    /// <summary>
    /// The board commands of the selected controller: network settings (BCR), scan start and stop
    /// (SCR), and one satellite's status, DO and DI, with a DO write.
    /// </summary>
    public class cmd_form : Form
    {
        private ComboBox bps_combo;

        private CheckBox full_chk;

        private NumericUpDown hub_num;

        private NumericUpDown last_sa_num;

        private NumericUpDown sat_sa_num;

        private Label sat_label;

        private NumericUpDown do_num;

        public cmd_form(short x, short y)
        {
            this.InitializeComponent();
            this.Location = new Point(x, y);
        }

        /// <summary>
        /// Sets the text, position and width, adds the control to parent and returns it typed as T,
        /// so a caller can keep configuring it, store it in a field or hook its Click in the same
        /// expression.
        /// </summary>
        private static T place<T>(Control parent, T control, string text, int x, int y, int width) where T : Control
        {
            control.Text = text;
            control.Location = new Point(x, y);
            control.Width = width;
            parent.Controls.Add(control);
            return control;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            GroupBox net_box = place(this, new GroupBox(), "Network (BCR)", 6, 4, 246);
            net_box.Height = 104;
            place(net_box, new Label(), "BPS", 10, 24, 46);
            this.bps_combo = place(net_box, new ComboBox(), "", 60, 20, 90);
            this.bps_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.bps_combo.Items.AddRange(new object[] { "3Mbps", "6Mbps", "12Mbps" });
            this.bps_combo.SelectedIndex = 2;
            this.full_chk = place(net_box, new CheckBox(), "FULL", 162, 20, 70);
            this.full_chk.Checked = true;
            place(net_box, new Label(), "Hub", 10, 56, 46);
            this.hub_num = place(net_box, new NumericUpDown(), "", 60, 52, 60);
            this.hub_num.Maximum = 7;
            place(net_box, new Button(), "Set", 162, 50, 74).Click += this.set_but_Click;

            GroupBox scan_box = place(this, new GroupBox(), "Scan (SCR)", 6, 112, 246);
            scan_box.Height = 88;
            place(scan_box, new Label(), "Last SA", 10, 24, 60);
            this.last_sa_num = place(scan_box, new NumericUpDown(), "", 76, 20, 60);
            this.last_sa_num.Maximum = 63;
            place(scan_box, new Button(), "Continuous", 6, 52, 82).Click += this.cont_but_Click;
            place(scan_box, new Button(), "Single", 92, 52, 70).Click += this.single_but_Click;
            place(scan_box, new Button(), "Stop", 166, 52, 70).Click += this.stop_but_Click;

            GroupBox sat_box = place(this, new GroupBox(), "Satellite", 6, 204, 246);
            sat_box.Height = 124;
            place(sat_box, new Label(), "SA", 10, 24, 60);
            this.sat_sa_num = place(sat_box, new NumericUpDown(), "", 76, 20, 60);
            this.sat_sa_num.Maximum = 63;
            place(sat_box, new Button(), "Read", 162, 18, 74).Click += this.read_but_Click;
            this.sat_label = place(sat_box, new Label(), "Status ----  DO ----  DI ----", 10, 54, 226);
            place(sat_box, new Label(), "DO", 10, 90, 60);
            this.do_num = place(sat_box, new NumericUpDown(), "", 76, 86, 60);
            this.do_num.Hexadecimal = true;
            this.do_num.Maximum = 0xFFFF;
            place(sat_box, new Button(), "Write DO", 162, 84, 74).Click += this.do_but_Click;

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(258, 334);
            this.ControlBox = false;
            this.Name = "cmd_form";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "=== Command ===";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The hub count and duplex go in as read from the controls, full duplex as 1 and half as
        /// 0. For example, Hub 5, FULL and 6Mbps send 5, 1 and 2, which reads back as BCR 0512h.
        /// </summary>
        private void set_but_Click(object sender, EventArgs e)
        {
            // Speed codes 1-3 are 3, 6 and 12 Mbps, in the order of the list.
            globalsVal.sel_ctrl.basic_ctrl_reg_set((byte)this.hub_num.Value, this.full_chk.Checked ? 1 : 0, (byte)(this.bps_combo.SelectedIndex + 1));
        }

        private void cont_but_Click(object sender, EventArgs e)
        {
            // Single and Continuous share one Last SA box, and its maximum of 63 keeps the byte
            // cast lossless.
            globalsVal.sel_ctrl.set_continuous_scan((byte)this.last_sa_num.Value);
        }

        private void single_but_Click(object sender, EventArgs e)
        {
            globalsVal.sel_ctrl.set_single_scan((byte)this.last_sa_num.Value);
        }

        /// <summary>
        /// An SCR of 0 stops the scan.
        /// </summary>
        private void stop_but_Click(object sender, EventArgs e)
        {
            globalsVal.sel_ctrl.set_continuous_scan(0);
        }

        /// <summary>
        /// Unsafe because each get_sat_* call fills its result through a pointer to one of the
        /// locals below.
        /// </summary>
        private unsafe void read_but_Click(object sender, EventArgs e)
        {
            ushort sts = 0;
            ushort sa_do = 0;
            ushort sa_di = 0;
            byte sa = (byte)this.sat_sa_num.Value;
            globalsVal.sel_ctrl.get_sat_sts(sa, &sts);
            globalsVal.sel_ctrl.get_sat_do(sa, &sa_do);
            globalsVal.sel_ctrl.get_sat_di(sa, &sa_di);
            // X4 pads each word to four hex digits, so a status of 8001h shows as "8001" and 3
            // shows as "0003".
            this.sat_label.Text = "Status " + sts.ToString("X4") + "  DO " + sa_do.ToString("X4") + "  DI " + sa_di.ToString("X4");
        }

        private void do_but_Click(object sender, EventArgs e)
        {
            // do_num is hexadecimal with a maximum of FFFFh, so the ushort cast never truncates.
            // The SA is the one in the box that Read uses.
            globalsVal.sel_ctrl.set_sat_do((byte)this.sat_sa_num.Value, (ushort)this.do_num.Value);
        }
    }
}
