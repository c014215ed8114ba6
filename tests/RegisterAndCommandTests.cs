/*
 * Drives the Register, help and Command windows as a user would, then checks the simulated board
 * and the main window's labels. Each test builds the main form with Ui.Main and takes the board
 * from globalsVal.sel_ctrl. It acts through grid cells, fields or buttons, then calls
 * Module1.updateData so labels and grids are refreshed before asserting.
 */
using System.Linq;
using System.Windows.Forms;
using HLSeditorver2;
using Xunit;

/// <summary>
/// The Register window with its help, and the Command window.
/// </summary>
public class RegisterAndCommandTests
{
    [Fact]
    public void A_typed_register_reaches_the_board_and_the_next_refresh_shows_it()
    {
        app_form main = Ui.Main(new HLSB_PCIE_CTRL(0));
        HLSB_TMP_CTRL board = globalsVal.sel_ctrl;
        DataGridView regs = ((reg_form)main.regform).dataGridView1;

        // Row n maps to word address 580h plus 2n, so row 7 is 58Eh, row 4 is 588h and row 1 is
        // 582h; the text is read as hex, so "512" becomes 0x0512.
        Ui.Type(regs, 7, 2, "512");
        // The Val cell takes four digits, so the fifth is refused.
        Ui.Type(regs, 4, 2, "00039");
        // Non-hex text leaves the register at zero, and the refresh rewrites the cell as "0000".
        Ui.Type(regs, 1, 2, "zz");
        Module1.updateData(main);

        Assert.Equal(0x0512, ControllerTests.Read(board, 0x58E));
        Assert.Equal(0x0003, ControllerTests.Read(board, 0x588));
        Assert.Equal(0, ControllerTests.Read(board, 0x582));
        Assert.Equal(new[] { "0000", "0512" }, new[] { Ui.Cell(regs, 1, 2), Ui.Cell(regs, 7, 2) });
        Assert.Equal("6Mbps", main.bps_label.Text);
    }

    [Theory]
    [InlineData(0u)]
    [InlineData(1u)]
    public void Entering_a_register_row_brings_the_help_forward_on_its_tab(uint gui_lang)
    {
        app_form main = Ui.Main(new HLSB_RAM_CTRL(gui_lang), gui_lang);
        DataGridView regs = ((reg_form)main.regform).dataGridView1;
        TabControl tabs = ((help_form)main.helpform).tabControl1;

        // Rows SCR, SSR, HPR, INT0R, INT1R, C1CR, C2CR, BCR.
        int[] tab = { 1, 2, 2, 3, 4, 5, 5, 0 };
        // Ending the walk on row 0 leaves SCR's tab selected, whose first line is then checked in
        // the chosen language.
        for (int row = 7; row >= 0; row--)
        {
            regs.CurrentCell = regs.Rows[row].Cells[2];
            Assert.Equal(tab[row], tabs.SelectedIndex);
        }
        Assert.Equal(gui_lang == 0 ? "SCR (580h) スキャン制御レジスタ" : "SCR (580h) scan control register", tabs.SelectedTab.Controls[0].Text.Split('\n')[0]);
    }

    private static Button Button(Form form, string text)
    {
        // Looks only at buttons inside group boxes placed directly on the form; First throws if no
        // caption matches.
        return form.Controls.OfType<GroupBox>().SelectMany(box => box.Controls.OfType<Button>()).First(b => b.Text == text);
    }

    [Fact]
    public void The_command_window_sets_the_network_runs_the_scan_and_writes_a_satellite()
    {
        app_form main = Ui.Main(new HLSB_PCI_CTRL(0));
        HLSB_TMP_CTRL board = globalsVal.sel_ctrl;
        Form cmd = main.cmdform;

        Ui.Field<ComboBox>(cmd, "bps_combo").SelectedIndex = 1;
        Ui.Field<NumericUpDown>(cmd, "hub_num").Value = 5;
        Ui.Click(Button(cmd, "Set"));
        Ui.Field<NumericUpDown>(cmd, "last_sa_num").Value = 10;
        // Once the scan runs, last satellite number 10 shows up at 580h as 0x000A.
        Ui.Click(Button(cmd, "Continuous"));
        Module1.updateData(main);
        Assert.Equal(new[] { "RUN", "6Mbps", "FULL", "5" }, new[] { main.sts_label.Text, main.bps_label.Text, main.duplex_label.Text, main.lf_label.Text });
        Assert.Equal(0x000A, ControllerTests.Read(board, 0x580));

        Ui.Click(Button(cmd, "Stop"));
        Module1.updateData(main);
        Assert.Equal("STOP", main.sts_label.Text);

        Ui.Field<NumericUpDown>(cmd, "sat_sa_num").Value = 3;
        Ui.Field<NumericUpDown>(cmd, "do_num").Value = 0x1234;
        Ui.Click(Button(cmd, "Write DO"));
        // Puts 0x00C3 at board address 106h before Read, and the satellite label then reports it
        // as DI.
        board.wr_word(0x106, 0x00C3);
        Ui.Click(Button(cmd, "Read"));
        Module1.updateData(main);
        Assert.Equal("1234", Ui.Cell(((ctrl_form)main.doform).dataGridView_1, 0, 4));
        Assert.Equal("Status 0000  DO 1234  DI 00C3", Ui.Field<Label>(cmd, "sat_label").Text);
    }
}
