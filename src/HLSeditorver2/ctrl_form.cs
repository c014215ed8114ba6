/*
 * Shows eight rows of board memory as an editable hex grid and sends each finished edit to the
 * board. The constructor fills each row with its address and eight "0000" cells. CellEnter passes
 * the position to Module1 to show the address and SA, and CellEndEdit lets Module1.cellValSet
 * normalise the text before the same cell is parsed and written.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HLSeditorver2
{
    /// <summary>
    /// One area window: 128 bytes from base16 × 16 as 8 rows of eight words. Column 0 is the row's
    /// address and columns 1-8 the words, in hex. An edited word is checked by cellValSet and
    /// written by writeMKYData at the cell's address.
    /// </summary>
    public class ctrl_form : Form
    {
        public DataGridView dataGridView_1;

        public uint adr_base;

        private Label adr_label;

        private Label sa_label;

        public ctrl_form(int base16, string title, short x, short y, Form parent)
        {
            this.InitializeComponent();
            // base16 counts 16-byte units, so 50h gives adr_base 500h.
            this.adr_base = (uint)(base16 * 16);
            this.Text = title;
            this.Location = new Point(x, y);
            for (int row = 0; row < 8; row++)
            {
                object[] cells = new object[9];
                // X3 gives three digits; for example, row 1 of the window at 500h shows "510".
                cells[0] = (this.adr_base + (uint)row * 16u).ToString("X3");
                for (int column = 1; column < 9; column++)
                {
                    cells[column] = "0000";
                }
                this.dataGridView_1.Rows.Add(cells);
            }
        }

        private void InitializeComponent()
        {
            this.dataGridView_1 = new DataGridView();
            this.adr_label = new Label();
            this.sa_label = new Label();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView_1).BeginInit();
            this.SuspendLayout();
            this.dataGridView_1.AllowUserToAddRows = false;
            this.dataGridView_1.AllowUserToDeleteRows = false;
            this.dataGridView_1.AllowUserToResizeColumns = false;
            this.dataGridView_1.AllowUserToResizeRows = false;
            this.dataGridView_1.BackgroundColor = Color.White;
            for (int column = 0; column < 9; column++)
            {
                DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
                col.HeaderText = (column == 0 ? "Adr." : "+" + ((column - 1) * 2).ToString("X"));
                // Set on the cell template: Mono's column setter does not pass it on to the cells.
                ((DataGridViewTextBoxCell)col.CellTemplate).MaxInputLength = 4;
                col.ReadOnly = (column == 0);
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.Width = 44;
                this.dataGridView_1.Columns.Add(col);
            }
            this.dataGridView_1.DefaultCellStyle.Font = new Font("Consolas", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.dataGridView_1.DefaultCellStyle.SelectionBackColor = Color.Cyan;
            this.dataGridView_1.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.dataGridView_1.Location = new Point(0, 0);
            this.dataGridView_1.MultiSelect = false;
            this.dataGridView_1.Name = "dataGridView_1";
            this.dataGridView_1.RowHeadersVisible = false;
            this.dataGridView_1.Size = new Size(400, 206);
            this.dataGridView_1.CellEndEdit += this.dataGridView_1_CellEndEdit;
            this.dataGridView_1.CellEnter += this.dataGridView_1_CellEnter;
            this.adr_label.Location = new Point(8, 210);
            this.adr_label.Name = "adr_label";
            this.adr_label.Size = new Size(120, 18);
            this.adr_label.Text = "---h";
            this.sa_label.Location = new Point(140, 210);
            this.sa_label.Name = "sa_label";
            this.sa_label.Size = new Size(160, 18);
            this.sa_label.Text = "--h (--)";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(400, 232);
            this.ControlBox = false;
            this.Controls.Add(this.dataGridView_1);
            this.Controls.Add(this.adr_label);
            this.Controls.Add(this.sa_label);
            this.Name = "ctrl_form";
            this.StartPosition = FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)this.dataGridView_1).EndInit();
            this.ResumeLayout(false);
        }

        private void dataGridView_1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            Module1.dataGridView_CellEnter(e, this.adr_label, this.sa_label, this.adr_base);
        }

        private void dataGridView_1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = this.dataGridView_1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            Module1.cellValSet((uint)e.ColumnIndex, (uint)e.RowIndex, Convert.ToString(cell.Value), this.dataGridView_1);
            // Each row spans 16 bytes and each data column one word, as in dataGridView_CellEnter.
            uint adr = this.adr_base + (uint)e.RowIndex * 16u + (uint)(e.ColumnIndex - 1) * 2u;
            // The value is read from the cell again after cellValSet, so it is the normalised text
            // that gets parsed. For example, row 1, column 3 of the window at 100h writes to 114h.
            Module1.writeMKYData((ushort)adr, Convert.ToUInt16(Convert.ToString(cell.Value), 16));
        }
    }
}
