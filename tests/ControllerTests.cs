/*
 * Runs every controller family through the same open sequence and checks writes, reset values,
 * commands and interrupt reads through get_reg_sts and rd_data. Parallel runs are turned off for
 * the assembly because the other test classes set the shared globalsVal.sel_ctrl and leave windows
 * open that refresh from it.
 */
using System;
using HLSeditorver2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The board controllers, driven as the picker opens them: the five families through the board
/// stand-in and test mode through its own memory.
/// </summary>
public unsafe class ControllerTests
{
    /// <summary>
    /// Sets the sequence id, closes and reopens the handle, then calls chk_envi. It returns the
    /// same object so a call can open and use it in one line.
    /// </summary>
    internal static HLSB_TMP_CTRL Open(HLSB_TMP_CTRL ctrl)
    {
        ctrl.set_seq_id(0);
        ctrl.close_hndl();
        ctrl.init_hndl();
        ctrl.chk_envi();
        return ctrl;
    }

    /// <summary>
    /// Turns get_reg_sts's pointer result into a return value.
    /// </summary>
    internal static ushort Read(HLSB_TMP_CTRL ctrl, uint adr)
    {
        ushort val = 0;
        ctrl.get_reg_sts(adr, &val);
        return val;
    }

    /// <summary>
    /// Factories rather than instances, so each theory case gets a fresh controller. The PCI2 one
    /// must pick chip 1 before it is opened.
    /// </summary>
    public static TheoryData<Func<HLSB_TMP_CTRL>> Families => new TheoryData<Func<HLSB_TMP_CTRL>>
    {
        () => new HLSB_USB_CTRL(0),
        () => new HLSB_NFS_CTRL(0),
        () => new HLSB_PCI_CTRL(0),
        () => new HLSB_PCIE_CTRL(0),
        () => { var c = new HLSB_PCI2_CTRL(0); c.sel_chip(1); return c; },
        () => new HLSB_RAM_CTRL(0),
    };

    [Theory]
    [MemberData(nameof(Families))]
    public void A_written_word_reads_back_and_init_reg_restores_the_reset_state(Func<HLSB_TMP_CTRL> make)
    {
        HLSB_TMP_CTRL ctrl = Open(make());
        ushort* words = stackalloc ushort[3];

        ctrl.wr_word(0x102, 0x12AB);
        ctrl.set_reg_sts(0x58E, 0x0512);
        // Reading three words from 100h returns the word at 102h as words[1], with both of its
        // neighbours still 0.
        ctrl.rd_data(0x100, 3, words);
        Assert.Equal(new ushort[] { 0, 0x12AB, 0 }, new[] { words[0], words[1], words[2] });
        Assert.Equal(0x0512, Read(ctrl, 0x58E));

        ctrl.init_reg();
        ctrl.rd_data(0x100, 3, words);
        Assert.Equal(0, words[1]);
        // After init_reg, memory is 0 again and BCR is back to its reset value of 0013h.
        Assert.Equal(0x0013, Read(ctrl, 0x58E));
        Assert.Equal(0x4B4D, Read(ctrl, 0x590));
    }

    [Theory]
    [MemberData(nameof(Families))]
    public void Scan_network_and_satellite_commands_write_the_board_words(Func<HLSB_TMP_CTRL> make)
    {
        HLSB_TMP_CTRL ctrl = Open(make());
        ushort val = 0;

        // Hub 5 goes into bits 8-10 (500h), full duplex sets bit 4 (10h) and speed 2 goes into
        // bits 0-1, which gives 0512h.
        ctrl.basic_ctrl_reg_set(5, 1, 2);
        Assert.Equal(0x0512, Read(ctrl, 0x58E));
        ctrl.set_single_scan(10);
        // The single-scan last SA sits in the high byte, so 10 becomes 0A00h.
        Assert.Equal(0x0A00, Read(ctrl, 0x580));
        // The last SA is 6 bits wide: 70 becomes 6.
        ctrl.set_continuous_scan(70);
        // The continuous scan also clears the single-scan byte, since the whole of SCR reads
        // 0006h.
        Assert.Equal(0x0006, Read(ctrl, 0x580));

        ctrl.set_sat_do(3, 0x1234);
        // SA 3's DO word is at 80h + 3 × 2 = 86h.
        Assert.Equal(0x1234, Read(ctrl, 0x86));
        ctrl.get_sat_do(3, &val);
        Assert.Equal(0x1234, val);
        // SA 3's DI is at 100h + 6 and its status at 000h + 6, so plain word writes there are what
        // the get_sat_* calls return.
        ctrl.wr_word(0x106, 0x00C3);
        ctrl.get_sat_di(3, &val);
        Assert.Equal(0x00C3, val);
        ctrl.wr_word(0x06, 0x8001);
        ctrl.get_sat_sts(3, &val);
        Assert.Equal(0x8001, val);
    }

    [Fact]
    public void The_two_PCI2_chips_hold_their_own_memory_and_registers()
    {
        var chip1 = new HLSB_PCI2_CTRL(0);
        chip1.sel_chip(1);
        var chip2 = new HLSB_PCI2_CTRL(0);
        chip2.sel_chip(2);
        // Only chip 1 is opened, yet chip 2 is used directly and still keeps its own memory and
        // registers.
        Open(chip1);

        chip1.wr_word(0x10, 0x1111);
        chip2.wr_word(0x10, 0x2222);
        chip2.basic_ctrl_reg_set(1, 0, 1);
        Assert.Equal(0x1111, Read(chip1, 0x10));
        Assert.Equal(0x2222, Read(chip2, 0x10));
        Assert.Equal(0x0013, Read(chip1, 0x58E));
        // basic_ctrl_reg_set(1, 0, 1) gives hub 1 (100h), half duplex (0) and 3Mbps (1), which is
        // 0101h.
        Assert.Equal(0x0101, Read(chip2, 0x58E));

        // A reset of chip 1 leaves chip 2 alone.
        chip1.rst_board();
        Assert.Equal(0, Read(chip1, 0x10));
        Assert.Equal(0x2222, Read(chip2, 0x10));
        Assert.Equal(0x3359, Read(chip2, 0x592));
    }

    [Theory]
    [MemberData(nameof(Families))]
    public void The_interrupt_reads_follow_the_board(Func<HLSB_TMP_CTRL> make)
    {
        HLSB_TMP_CTRL ctrl = Open(make());
        // It starts at 01FFh so the test can tell whether get_int_sts changed it.
        ushort sts = 0x01FF;
        ushort counter = 0;

        ctrl.set_int_sts(0x00FF);
        ctrl.set_int1_sts(0x0003);
        Assert.Equal(0x00FF, Read(ctrl, 0x586));
        Assert.Equal(0x0003, Read(ctrl, 0x588));

        ctrl.get_int_sts(&sts, &counter);
        if (ctrl is HLSB_PCI_CTRL || ctrl is HLSB_PCIE_CTRL || ctrl is HLSB_PCI2_CTRL)
        {
            // No interrupt has come, so the counter has not moved and the value shown stays.
            Assert.Equal(0, counter);
            Assert.Equal(0x01FF, sts);
        }
        else
        {
            // No interrupt calls: the status is INT0R, and the counter moves on every read.
            Assert.Equal(1, counter);
            Assert.Equal(0x00FF, sts);
            ctrl.get_int1_sts(&sts, &counter);
            Assert.Equal(2, counter);
            Assert.Equal(0x0003, sts);
        }
    }
}
