/*
 * Shows eleven registers as rows of name, address and four-digit hex value in a grid on a
 * fixed-size form. Only the value column can be edited, and the last three rows are locked. When
 * an edit ends, the cell's indices and text go to Module1.cellValSet, the parent form goes to
 * Module1.set_board_sts, and keystrokes are queued to move the cursor. A key filter counts hex
 * digits typed into the editor, tabs onward after the fourth, and drops other keys except
 * backspace. Entering a cell passes its row to Module1.regHelpMap, and setDataDataGrid writes
 * values back into the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HLSeditorver2
{
    public partial class reg_form : Form
    {
        private Form parent;
        /// <summary>
        /// Counts hex digits typed in the current edit: reset when an edit begins, raised by each
        /// hex key and lowered by backspace, never below zero.
        /// </summary>
        private short key_press_count;
        public DataGridView dataGridView1;
        private DataGridViewTextBoxColumn regName;
        private DataGridViewTextBoxColumn Adr;
        private DataGridViewTextBoxColumn VAL;
        private System.ComponentModel.Container components;

        public reg_form(Form parent_in, short x_pos, short y_pos)
        {
            InitializeComponent();
            Point reg_location = new Point(x_pos, y_pos);
            this.Location = reg_location;

            // Row order fixes the register index: setDataDataGrid and regHelpMap both take a row
            // index, so moving a row changes which register an index reaches.
            dataGridView1.Rows.Add(new object[] { "SCR", "580", "0000" });
            dataGridView1.Rows.Add(new object[] { "SSR", "582", "0000" });
            dataGridView1.Rows.Add(new object[] { "HPR", "584", "0000" });
            dataGridView1.Rows.Add(new object[] { "INT0R", "586", "0000" });
            dataGridView1.Rows.Add(new object[] { "INT1R", "588", "0000" });
            dataGridView1.Rows.Add(new object[] { "C1CR", "58A", "0000" });
            dataGridView1.Rows.Add(new object[] { "C2CR", "58C", "0000" });
            dataGridView1.Rows.Add(new object[] { "BCR", "58E", "0013" });
            dataGridView1.Rows.Add(new object[] { "CCR(1)", "590", "4B4D" });
            dataGridView1.Rows.Add(new object[] { "CCR(2)", "592", "3359" });
            dataGridView1.Rows.Add(new object[] { "CCR(3)", "594", "2036" });
            // Rows 8 to 10 are the three CCR rows; their values stay fixed even though the VAL
            // column is editable.
            dataGridView1.Rows[8].Cells[2].ReadOnly = true;
            dataGridView1.Rows[9].Cells[2].ReadOnly = true;
            dataGridView1.Rows[10].Cells[2].ReadOnly = true;

            parent = parent_in;

            // These handlers are added after dataGridView1_CellEndEdit, which InitializeComponent
            // subscribed, so they run after it in subscription order.
            dataGridView1.CellEndEdit += this.cellValSet_CellEndEdit;
            dataGridView1.CellEndEdit += this.set_board_sts_CellEndEdit;
            dataGridView1.ClearSelection();

            dataGridView1.Cursor = new Cursor("aero_arrow_!.cur");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            this.dataGridView1 = new DataGridView();
            this.regName = new DataGridViewTextBoxColumn();
            this.Adr = new DataGridViewTextBoxColumn();
            this.VAL = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            alternatingStyle.SelectionBackColor = Color.Cyan;
            alternatingStyle.SelectionForeColor = Color.Black;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = alternatingStyle;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            this.dataGridView1.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = Color.White;
            headerStyle.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerStyle.SelectionBackColor = Color.Cyan;
            headerStyle.SelectionForeColor = Color.Black;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.regName,
            this.Adr,
            this.VAL});
            defaultStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultStyle.BackColor = SystemColors.Window;
            defaultStyle.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultStyle.ForeColor = SystemColors.ControlText;
            defaultStyle.SelectionBackColor = Color.Cyan;
            defaultStyle.SelectionForeColor = Color.Black;
            defaultStyle.WrapMode = DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = defaultStyle;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = SystemColors.ActiveBorder;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Margin = new Padding(0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = Color.Cyan;
            rowHeaderStyle.SelectionForeColor = Color.Black;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidth = 51;
            this.dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            // Mono draws no text in a row lower than the font's line and some padding: 22 leaves room,
            // and the window is tall enough for the 11 rows.
            this.dataGridView1.RowTemplate.Height = 22;
            this.dataGridView1.Size = new Size(130, 201);
            this.dataGridView1.TabIndex = 2;
            this.dataGridView1.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
            this.dataGridView1.CellClick += new DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(this.RegdataGrid_CellContentClick);
            this.dataGridView1.CellDoubleClick += new DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.CellEnter += new DataGridViewCellEventHandler(this.dataGridView1_CellEnter);
            this.dataGridView1.CellLeave += new DataGridViewCellEventHandler(this.dataGridView1_CellLeave);
            this.dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);
            // 
            // regName
            // 
            this.regName.DataPropertyName = "regName";
            this.regName.HeaderText = "Name";
            this.regName.MaxInputLength = 10;
            this.regName.MinimumWidth = 6;
            this.regName.Name = "regName";
            this.regName.ReadOnly = true;
            this.regName.Resizable = DataGridViewTriState.False;
            this.regName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.regName.Width = 50;
            // 
            // Adr
            // 
            this.Adr.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Adr.DataPropertyName = "Adr";
            this.Adr.HeaderText = "Adr.";
            this.Adr.MaxInputLength = 5;
            this.Adr.MinimumWidth = 6;
            this.Adr.Name = "Adr";
            this.Adr.ReadOnly = true;
            this.Adr.Resizable = DataGridViewTriState.False;
            this.Adr.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // VAL
            // 
            this.VAL.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.VAL.DataPropertyName = "Val";
            this.VAL.HeaderText = "Val";
            this.VAL.MaxInputLength = 4;
            // Mono's column setter does not pass the limit on to the cell template, so set it there.
            ((DataGridViewTextBoxCell)this.VAL.CellTemplate).MaxInputLength = 4;
            this.VAL.MinimumWidth = 6;
            this.VAL.Name = "VAL";
            this.VAL.Resizable = DataGridViewTriState.False;
            this.VAL.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // reg_form
            // 
            this.AutoScaleDimensions = new SizeF(9F, 19F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(130, 201);
            this.ControlBox = false;
            this.Controls.Add(this.dataGridView1);
            this.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Location = new Point(8, 342);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(148, 330);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(148, 330);
            this.Name = "reg_form";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "=== Register ===";
            this.Enter += new EventHandler(this.reg_form_Enter);
            this.Leave += new EventHandler(this.reg_form_Leave);
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }

        private void reg_form_Enter(object sender, EventArgs e)
        {
            var colorScheme = new System.Windows.Forms.DataGridViewCellStyle();
            colorScheme.SelectionBackColor = Color.Cyan;
            // A fresh style replaces the whole rows default, with cyan selection while the form
            // has focus.
            this.dataGridView1.RowsDefaultCellStyle = colorScheme;
        }

        private void reg_form_Leave(object sender, EventArgs e)
        {
            var colorScheme = new System.Windows.Forms.DataGridViewCellStyle();
            // A white selection on a white background hides the selected row while the form is not
            // focused.
            colorScheme.SelectionBackColor = Color.White;
            this.dataGridView1.RowsDefaultCellStyle = colorScheme;
        }

        private void set_board_sts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            Module1.set_board_sts(sender, e, parent);
        }

        private void RegdataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void cellValSet_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dg_in;
            dg_in = (DataGridView)sender;
            // Passes the column and row as unsigned indices, the cell's value as text, and the
            // grid itself.
            Module1.cellValSet((uint)e.ColumnIndex, (uint)e.RowIndex, Convert.ToString(dg_in.Rows[e.RowIndex].Cells[e.ColumnIndex].Value), dg_in);
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks in the name or address column clear the selection, so only value cells show
            // as selected.
            if (e.ColumnIndex < 2)
                dataGridView1.ClearSelection();
        }

        public void setDataDataGrid(UInt16 index, UInt16 data_input)
        {
            // Writes four upper-case hex digits, so 19 at index 7 puts "0013" in the BCR row.
            dataGridView1.Rows[index].Cells[2].Value = data_input.ToString("X4");
        }

        private void dataGridView1_KeyPressEvent(object sender, KeyPressEventArgs e)
        {
            // Narrows the character to a signed byte for Module1.isxdigit; characters above 127
            // wrap to negative values.
            sbyte key = (sbyte)e.KeyChar;
            if (Module1.isxdigit(key) != 0)
            {
                key_press_count = (short)(key_press_count + 1);
                // Typing "1", "2" and "3" gives a count of 3; the fourth digit makes it 4 and
                // sends Tab, moving on at the column's four-character limit.
                if (key_press_count > 3)
                    SendKeys.Send("{tab}");
            }
            else if (key == 8)
            {
                if (key_press_count > 0)
                    key_press_count = (short)(key_press_count - 1);
            }
            else
            {
                // Marking the key handled keeps it out of the cell, so only hex digits and
                // backspace (8) reach the text.
                e.Handled = true;
            }
        }

        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            e.Control.KeyPress += new KeyPressEventHandler(dataGridView1_KeyPressEvent);
            // The handler removes itself after its first call, so the key filter is attached to
            // the first editing control shown and not again on later edits.
            dataGridView1.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(dataGridView1_EditingControlShowing);
        }

        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            key_press_count = 0;
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Queues an Up and then a Right keystroke after each edit.
            SendKeys.Send("{up}");
            SendKeys.Send("{right}");
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 2)
                dataGridView1.ClearSelection();
        }

        /// <summary>
        /// Brings the help window forward on the tab of the register entered.
        /// </summary>
        private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            Module1.regHelpMap((uint)e.RowIndex, parent);
        }

        private void dataGridView1_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Resets the left cell's own background to white.
            dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.White;
        }
    }
}
