/*
 * Opens app_form through Ui.Main with a given controller and checks its child windows, the refresh
 * done by Module1.updateData, edits typed into the area grids, the write lock during a scan, and
 * the Reset, Initialize, Version and Change Ch buttons. Windows left open by earlier tests keep
 * refreshing from globalsVal.sel_ctrl, so each check reads from the window under test or from an
 * address only it uses.
 */
using System.Drawing;
using System.Windows.Forms;
using HLSeditorver2;
using Xunit;

/// <summary>
/// The main window as the picker opens it: its child windows, the live view, area edits and its
/// buttons.
/// </summary>
public class MainWindowTests
{
    private static DataGridView Grid(Form area)
    {
        // The child window fields are typed as Form, so the cast reaches the grid.
        return ((ctrl_form)area).dataGridView_1;
    }

    [Fact]
    public void Opens_titled_with_its_board_and_holding_seven_child_windows()
    {
        app_form main = Ui.Main(new HLSB_RAM_CTRL(0));

        Assert.Equal("HLSeditor for TEST Mode [ID = 1]", main.Text);
        Assert.Equal(7, main.MdiChildren.Length);
        // base16 values of 0, 8, 10h and 50h give these bases.
        Assert.Equal(new uint[] { 0x000, 0x080, 0x100, 0x500 },
            new[] { ((ctrl_form)main.ctrlform).adr_base, ((ctrl_form)main.doform).adr_base, ((ctrl_form)main.diform).adr_base, ((ctrl_form)main.drcform).adr_base });
        // Row 1 of the window at 500h is 510h.
        Assert.Equal("510", Ui.Cell(Grid(main.drcform), 1, 0));
        Assert.IsType<help_form>(main.helpform);
        // Language 1 gives the English help.
        Assert.IsType<help_form_e>(Ui.Main(new HLSB_RAM_CTRL(1), 1).helpform);
    }

    [Fact]
    public void The_live_view_shows_the_board_memory_registers_and_status()
    {
        app_form main = Ui.Main(new HLSB_USB_CTRL(0));
        HLSB_TMP_CTRL board = globalsVal.sel_ctrl;
        // Each address maps to a row of (address - base) / 16 and a column of (address mod 16) / 2
        // + 1. For example, 0FEh in the window at 080h is row 7, column 8.
        board.wr_word(0x002, 0x1111);
        board.wr_word(0x0FE, 0x2222);
        board.wr_word(0x110, 0x3333);
        board.wr_word(0x57E, 0x4444);
        board.set_reg_sts(0x580, 0x0005);
        board.set_reg_sts(0x58E, 0x0512);

        Module1.updateData(main);

        Assert.Equal("1111", Ui.Cell(Grid(main.ctrlform), 0, 2));
        Assert.Equal("2222", Ui.Cell(Grid(main.doform), 7, 8));
        Assert.Equal("3333", Ui.Cell(Grid(main.diform), 1, 1));
        Assert.Equal("4444", Ui.Cell(Grid(main.drcform), 7, 8));
        DataGridView regs = ((reg_form)main.regform).dataGridView1;
        // Register rows used here: 0 is SCR, 7 is BCR and 8 is the word at 590h. Column 2 holds
        // the value.
        Assert.Equal("0005", Ui.Cell(regs, 0, 2));
        Assert.Equal("0512", Ui.Cell(regs, 7, 2));
        Assert.Equal("4B4D", Ui.Cell(regs, 8, 2));
        // SCR 5 is not 0, so it shows RUN. BCR 0512h gives 6Mbps, FULL and LF 5, and LF is red
        // because it is not 0.
        Assert.Equal(new[] { "RUN", "6Mbps", "FULL", "5" }, new[] { main.sts_label.Text, main.bps_label.Text, main.duplex_label.Text, main.lf_label.Text });
        Assert.Equal(Color.Red, main.lf_label.ForeColor);
        // SA 0-5 are blue: SA 5 is row 0, column 6; SA 6 is column 7.
        Assert.Equal(Color.Blue, Grid(main.doform).Rows[0].Cells[6].Style.ForeColor);
        Assert.Equal(Color.Black, Grid(main.doform).Rows[0].Cells[7].Style.ForeColor);
    }

    /// <summary>
    /// A board whose every read fails. It counts the reads at 600h, where only the window under
    /// test reads: the windows that other tests left open refresh from the same board.
    /// </summary>
    private class FailingBoard : HLSB_RAM_CTRL
    {
        /// <summary>
        /// Counted only at 600h, so reads from other open windows do not add to it.
        /// </summary>
        internal int reads;

        public FailingBoard() : base(0)
        {
        }

        public override unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in)
        {
            if (rd_adr == 0x600)
            {
                reads++;
            }
            // Every read throws, so each refresh fails.
            throw new System.InvalidOperationException();
        }
    }

    [Fact]
    public void A_failing_refresh_is_tried_again_only_after_100_ms()
    {
        app_form main = Ui.Main(new HLSB_RAM_CTRL(0));
        var board = new FailingBoard();
        globalsVal.sel_ctrl = board;
        ((ctrl_form)main.ctrlform).adr_base = 0x600;

        // Showing the window starts its refresh worker. It can start late, while the workers of
        // the windows that other tests left open hold the thread pool.
        main.Show();
        // Waits for the first counted read, then times one second from there.
        Pump(() => board.reads == 0);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Pump(() => clock.ElapsedMilliseconds < 1000);
        // Cancels the worker and waits until it stops before hiding, so no reads are counted after
        // the second.
        main.backgroundWorker1.CancelAsync();
        Pump(() => main.backgroundWorker1.IsBusy);
        main.Hide();

        // About ten refreshes in the second, as when they succeed.
        Assert.InRange(board.reads, 5, 15);
    }

    /// <summary>
    /// Application.DoEvents lets the UI-thread events of the worker and the forms run while the
    /// condition holds.
    /// </summary>
    private static void Pump(System.Func<bool> more)
    {
        while (more())
        {
            Application.DoEvents();
        }
    }

    [Fact]
    public void The_interrupt_rows_keep_their_value_while_the_counter_stands()
    {
        app_form main = Ui.Main(new HLSB_PCIE_CTRL(0));
        DataGridView regs = ((reg_form)main.regform).dataGridView1;

        Module1.init_reg();
        Module1.updateData(main);

        // No interrupt has come, so the rows keep the 01FFh that Module1.init_reg set.
        Assert.Equal("01FF", Ui.Cell(regs, 3, 2));
        Assert.Equal("01FF", Ui.Cell(regs, 4, 2));
    }

    [Fact]
    public void A_word_typed_in_any_area_window_is_written_and_bad_hex_becomes_0000()
    {
        app_form main = Ui.Main(new HLSB_NFS_CTRL(0));
        HLSB_TMP_CTRL board = globalsVal.sel_ctrl;

        foreach (Form area in new[] { main.ctrlform, main.doform, main.diform, main.drcform })
        {
            // +14h is row 1, column 3: 16 + (3 - 1) × 2 = 20 = 14h.
            uint adr = ((ctrl_form)area).adr_base + 0x14;
            // The cell takes four digits, so the fifth is refused.
            Ui.Type(Grid(area), 1, 3, "12abc");
            Assert.Equal(0x12AB, ControllerTests.Read(board, adr));

            // "zz" is not hex, so the cell becomes 0000 and 0 is written.
            Ui.Type(Grid(area), 1, 3, "zz");
            Assert.Equal("0000", Ui.Cell(Grid(area), 1, 3));
            Assert.Equal(0, ControllerTests.Read(board, adr));
        }
    }

    [Fact]
    public void Entering_a_cell_shows_its_address_and_SA()
    {
        app_form main = Ui.Main(new HLSB_RAM_CTRL(0));

        Grid(main.diform).CurrentCell = Grid(main.diform).Rows[2].Cells[3];

        // Row 2, column 3 of the window at 100h is 100h + 20h + 4 = 124h.
        Assert.Equal("124h", Ui.Field<Label>(main.diform, "adr_label").Text);
        // The SA is (124h - 100h) / 2 = 12h, which is 18.
        Assert.Equal("12h (18)", Ui.Field<Label>(main.diform, "sa_label").Text);
    }

    [Fact]
    public void While_the_link_runs_101h_to_4FFh_are_refused_with_a_dialog()
    {
        app_form main = Ui.Main(new HLSB_RAM_CTRL(0));
        HLSB_TMP_CTRL board = globalsVal.sel_ctrl;
        board.set_continuous_scan(1);
        // The refresh has to run so that the windows see the RUN state.
        Module1.updateData(main);

        string message = null;
        Ui.Answer<sel_form>("yes_but", dialog => message = dialog.Controls["msg_label"].Text);
        // Row 0, column 2 is 102h, inside the locked range, so a dialog appears and 102h stays 0.
        Ui.Type(Grid(main.diform), 0, 2, "1");
        Assert.Equal("アクセス許可されていません。", message);
        Assert.Equal(0, ControllerTests.Read(board, 0x102));

        // 100h and 500h are outside 101h-4FFh, so these writes go through while the scan runs.
        Ui.Type(Grid(main.diform), 0, 1, "2");
        Ui.Type(Grid(main.drcform), 0, 1, "3");
        Assert.Equal(2, ControllerTests.Read(board, 0x100));
        Assert.Equal(3, ControllerTests.Read(board, 0x500));
    }

    [Fact]
    public void Reset_and_Initialize_ask_then_rebuild_the_windows()
    {
        app_form main = Ui.Main(new HLSB_PCI_CTRL(0));
        HLSB_TMP_CTRL board = globalsVal.sel_ctrl;
        board.wr_word(0x10, 0x1234);
        // Kept to tell whether Reset rebuilt the windows.
        Form before = main.ctrlform;

        // Answering NO leaves both the windows and the memory as they were.
        Ui.Answer<sel_form>("no_but");
        Ui.Press(main, "rst_but");
        Assert.Same(before, main.ctrlform);
        Assert.Equal(0x1234, ControllerTests.Read(board, 0x10));

        Ui.Answer<sel_form>("yes_but");
        Ui.Press(main, "rst_but");
        Assert.NotSame(before, main.ctrlform);
        Assert.Equal(0, ControllerTests.Read(board, 0x10));
        // After Reset, INT0R reads FFh and the status shows STOP at 12Mbps.
        Assert.Equal(0x00FF, ControllerTests.Read(board, 0x586));
        Assert.Equal(new[] { "STOP", "12Mbps" }, new[] { main.sts_label.Text, main.bps_label.Text });

        board.wr_word(0x10, 0x1234);
        board.set_reg_sts(0x58E, 0x0512);
        Ui.Answer<sel_form>("yes_but");
        // Initialize clears memory and returns BCR to 0013h, and the main window still has its
        // seven children.
        Ui.Press(main, "init_but");
        Assert.Equal(0, ControllerTests.Read(board, 0x10));
        Assert.Equal(0x0013, ControllerTests.Read(board, 0x58E));
        Assert.Equal(7, main.MdiChildren.Length);
    }

    [Fact]
    public void Version_shows_the_open_board_and_its_driver_version()
    {
        app_form main = Ui.Main(new HLSB_RAM_CTRL(1), 1);

        string text = null;
        Ui.Answer<version_form>("ok_but", shown => text = shown.Controls["ver_label"].Text);
        Ui.Press(main, "ver_but");

        Assert.Contains("HLSeditor for TEST Mode", text);
        // With language 1 the text is English, and version FFh is padded to 00FFh.
        Assert.Contains("Driver version 00FFh", text);
    }

    [Fact]
    public void Change_Ch_shows_chip_1_and_chip_2_in_turn()
    {
        var chip1 = new HLSB_PCI2_CTRL(0);
        chip1.sel_chip(1);
        var chip2 = new HLSB_PCI2_CTRL(0);
        chip2.sel_chip(2);
        // Both chips are set in the globals so that chip_but can switch between them.
        globalsVal.sel_ctrl1 = chip1;
        globalsVal.sel_ctrl2 = chip2;
        app_form main = Ui.Main(chip1);
        main.set_chip(1);
        chip1.wr_word(0, 0x1111);
        chip2.wr_word(0, 0x2222);

        // The first click shows chip 2, and the second click goes back to chip 1.
        Ui.Click(main.chip_but);
        Assert.Equal("2222", Ui.Cell(Grid(main.ctrlform), 0, 1));
        Assert.Equal("2", main.chip_no_lab.Text);

        Ui.Click(main.chip_but);
        Assert.Equal("1111", Ui.Cell(Grid(main.ctrlform), 0, 1));
    }
}
