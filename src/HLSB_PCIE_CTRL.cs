/*
 * Drives an HLSB-36PCIEXP board through Module1's PCIE_Hls functions, turning each HLSB_TMP_CTRL
 * operation into word reads and writes at fixed byte addresses. init_hndl opens the board chosen
 * earlier by set_seq_id and keeps the handle in the static dev_hndl. Every later register, scan
 * and interrupt call passes that handle, and close_hndl releases and clears it. Satellite status,
 * DO and DI words sit at byte offsets 0, 128 and 256 plus twice the satellite number, with control
 * registers at 1408, 1414, 1416 and 1422. Each interrupt line pairs a clear call with a poll call
 * that share a counter field.
 */
using System.Runtime.ExceptionServices;

public class HLSB_PCIE_CTRL : HLSB_TMP_CTRL
{
    public int fw_version;

    public static uint gui_lang;

    /// <summary>
    /// Last INT0 counter value seen by get_int_sts; set_int_sts sets it back to 0.
    /// </summary>
    private uint api_counter;

    /// <summary>
    /// Last INT1 counter value seen by get_int1_sts; set_int1_sts sets it back to 0.
    /// </summary>
    private uint api_counter1;

    /// <summary>
    /// Board id that init_hndl opens; it stays 0 until set_seq_id stores one.
    /// </summary>
    private uint nfs_cunet_seq_id;

    /// <summary>
    /// Static, so all instances share one handle; each constructor run sets it back to null, and
    /// close_hndl nulls it after closing.
    /// </summary>
    private unsafe static void* dev_hndl;

    private ushort tmp_int0_val;

    private ushort tmp_int1_val;

    public unsafe HLSB_PCIE_CTRL(uint gui_lang_in)
    {
        // flag becomes true only after every assignment has run; if a step throws, the finally
        // block disposes the base before the exception leaves the constructor.
        bool flag = false;
        try
        {
            dev_hndl = null;
            gui_lang = gui_lang_in;
            board_msg = "HLSeditor for HLSB-36PCIEXP";
            flag = true;
        }
        finally
        {
            if (!flag)
            {
                base.Dispose(true);
            }
        }
    }

    public override unsafe void init_hndl()
    {
        // Opens the board whose id set_seq_id stored, so set_seq_id has to run first; a returned
        // handle of -1 means the open failed.
        dev_hndl = Module1.PCIE_HlsOpenHandle((int)nfs_cunet_seq_id);
        if ((nint)dev_hndl == -1)
        {
            // The failure message is chosen by gui_lang, and Module1.exit(1) is called afterwards.
            if (Module1.is_japanese(gui_lang) != 0)
            {
                global::System.Windows.Forms.MessageBox.Show("HLSB-USB-NFS を接続できません。");
            }
            else
            {
                global::System.Windows.Forms.MessageBox.Show("Cannot to connect HLSB-USB-NFS");
            }
            Module1.exit(1);
        }
    }

    public override void set_seq_id(int board_id)
    {
        nfs_cunet_seq_id = (uint)board_id;
    }

    public override unsafe int board_chk(byte* board_count, byte* board_id_list)
    {
        int result = 1;
        // The starting value of 1 is always replaced by the search's own return code; the count
        // and id list are written into the caller's buffers.
        result = Module1.PCIE_HlsSearchBoard(board_count, board_id_list);
        return result;
    }

    public override void chk_envi()
    {
        dll_version = (int)Module1.PCIE_HlsGetVersion();
    }

    public override unsafe int basic_ctrl_reg_set(byte hub_num, int full_dup, byte bps_num)
    {
        ushort num = 0;
        // Speed goes in bits 0-1, hub in bits 8-10 and full duplex in bit 4. For example, hub 2,
        // full duplex and bps 1 give 0x0001 + 0x0200 + 0x0010 = 0x0211, written to byte address
        // 1422 (0x58E). A hub of 9 is masked to 1.
        num = (ushort)(bps_num & 3u);
        num = (ushort)(num + ((hub_num & 7) << 8));
        if (full_dup != 0)
        {
            num = (ushort)(num + 16);
        }
        int result = Module1.PCIE_HlsWriteWord(dev_hndl, 1422u, num);
        return result;
    }

    public override unsafe int set_single_scan(byte last_sa_to_scan)
    {
        ushort num = 0;
        // Single scan puts the last satellite in bits 8-13, so 5 becomes 0x0500; values above 63
        // are masked, so 70 becomes 6.
        num = (ushort)((last_sa_to_scan & 0x3F) << 8);
        int result = Module1.PCIE_HlsWriteWord(dev_hndl, 1408u, num);
        return result;
    }

    public override unsafe int set_continuous_scan(byte last_sa_to_scan)
    {
        ushort num = 0;
        // Continuous scan writes the same register with the satellite in bits 0-5, so 5 becomes
        // 0x0005 and the single-scan bits are zero.
        num = (ushort)(last_sa_to_scan & 0x3F);
        int result = Module1.PCIE_HlsWriteWord(dev_hndl, 1408u, num);
        return result;
    }

    public override unsafe int get_sat_sts(byte sa_to_read, ushort* sa_ctrl)
    {
        int result = 0;
        // One status word per satellite at byte address 2 × number, so satellite 10 reads address
        // 20.
        ushort addr_to_read = (ushort)(sa_to_read * 2);
        result = Module1.PCIE_HlsReadWord(dev_hndl, addr_to_read, sa_ctrl);
        return result;
    }

    public override unsafe int get_sat_di(byte sa_to_read, ushort* sa_di)
    {
        int result = 0;
        // DI words start at byte 256, so satellite 10 reads 276.
        ushort addr_to_read = (ushort)(sa_to_read * 2 + 256);
        result = Module1.PCIE_HlsReadWord(dev_hndl, addr_to_read, sa_di);
        return result;
    }

    public override unsafe int get_sat_do(byte sa_to_read, ushort* sa_do)
    {
        int result = 0;
        // DO words start at byte 128, the addresses set_sat_do writes, so satellite 10 reads 148.
        ushort addr_to_read = (ushort)(sa_to_read * 2 + 128);
        result = Module1.PCIE_HlsReadWord(dev_hndl, addr_to_read, sa_do);
        return result;
    }

    public override unsafe int get_reg_sts(uint addr_to_read, ushort* rslt_data)
    {
        int result = Module1.PCIE_HlsReadWord(dev_hndl, addr_to_read, rslt_data);
        return result;
    }

    public override unsafe int set_reg_sts(uint addr_to_write, ushort set_data)
    {
        int result = Module1.PCIE_HlsWriteWord(dev_hndl, addr_to_write, set_data);
        return result;
    }

    public override unsafe int get_all_sat_sts(void* all_sa_ctrl)
    {
        int result = 0;
        ushort* ptr = (ushort*)all_sa_ctrl;
        // Reads 64 words from byte addresses 0, 2, …, 126 into consecutive slots, so the buffer
        // must hold 64 ushorts. Only the last read's return code is returned.
        for (int i = 0; i < 128; i += 2)
        {
            result = Module1.PCIE_HlsReadWord(dev_hndl, (uint)i, ptr);
            ptr++;
        }
        return result;
    }

    public override unsafe int set_sat_do(byte sa_to_write, ushort sa_do)
    {
        int result = 0;
        // Uses the same formula as get_sat_do, so this writes the word that get_sat_do reads.
        ushort addr_to_write = (ushort)(sa_to_write * 2 + 128);
        result = Module1.PCIE_HlsWriteWord(dev_hndl, addr_to_write, sa_do);
        return result;
    }

    public override unsafe int close_hndl()
    {
        // The handle is nulled after closing; because it is static, this affects every instance.
        int result = Module1.PCIE_HlsCloseHandle(dev_hndl);
        dev_hndl = null;
        return result;
    }

    public override int strt_net()
    {
        // Returns 0 without calling the board.
        int result = 0;
        return result;
    }

    public override uint get_last_error()
    {
        uint result = Module1.PCIE_HlsGetLastError();
        return result;
    }

    public override unsafe int set_int_sts(ushort int_mask)
    {
        // Only the low byte of the mask reaches the status clear (0x0103 passes 0x03), while the
        // full word is written to register 1414.
        int result = Module1.PCIE_HlsClearInt0StatusInfo(dev_hndl, (byte)int_mask);
        result = Module1.PCIE_HlsClearInt0Counter(dev_hndl);
        result = Module1.PCIE_HlsWriteWord(dev_hndl, 1414u, int_mask);
        // The counter is cleared on the board and api_counter set to 0 in the same call, so
        // get_int_sts treats the next non-zero count as new.
        api_counter = 0u;
        tmp_int0_val = 0;
        return result;
    }

    public override unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data)
    {
        // The counter is always read. If it equals api_counter, rslt_data is left as it was and
        // the counter call's return code is returned.
        int result = Module1.PCIE_HlsGetInt0Counter(dev_hndl, (byte*)counter_data);
        if (api_counter != (int)(*counter_data))
        {
            result = Module1.PCIE_HlsGetInt0StatusInfo(dev_hndl, (byte*)rslt_data);
            api_counter = *counter_data;
        }
        return result;
    }

    public override unsafe int wr_word(uint wr_adr, ushort val_in)
    {
        int result = Module1.PCIE_HlsWriteWord(dev_hndl, wr_adr, val_in);
        return result;
    }

    public override unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in)
    {
        int result = 0;
        ushort* ptr = (ushort*)val_in;
        // rd_len counts words while i steps over byte offsets. For example, rd_adr 0x100 with
        // rd_len 3 reads 0x100, 0x102 and 0x104 into three slots. Only the last read's return code
        // is kept.
        for (int i = 0; i < rd_len * 2; i += 2)
        {
            ushort* rslt_data = ptr;
            result = Module1.PCIE_HlsReadWord(dev_hndl, (uint)(rd_adr + i), rslt_data);
            ptr++;
        }
        return result;
    }

    public override unsafe int rst_board()
    {
        int result = Module1.PCIE_HlsResetBoard(dev_hndl);
        // Holds the caller for 100 ms after the reset request before returning.
        global::System.Threading.Thread.Sleep(100);
        return result;
    }

    public override int sel_chip(ushort chip_no)
    {
        // Returns 1 without touching the board.
        int result = 1;
        return result;
    }

    public override unsafe int set_int1_sts(ushort int_mask)
    {
        // Same sequence as set_int_sts for INT1: low-byte status clear, counter clear, full mask
        // written to register 1416, then api_counter1 reset.
        int result = Module1.PCIE_HlsClearInt1StatusInfo(dev_hndl, (byte)int_mask);
        result = Module1.PCIE_HlsClearInt1Counter(dev_hndl);
        result = Module1.PCIE_HlsWriteWord(dev_hndl, 1416u, int_mask);
        api_counter1 = 0u;
        tmp_int1_val = 0;
        return result;
    }

    public override unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data)
    {
        int result = 0;
        // Same change check as get_int_sts, compared against api_counter1.
        result = Module1.PCIE_HlsGetInt1Counter(dev_hndl, (byte*)counter_data);
        if (api_counter1 != (int)(*counter_data))
        {
            result = Module1.PCIE_HlsGetInt1StatusInfo(dev_hndl, (byte*)rslt_data);
            api_counter1 = *counter_data;
        }
        return result;
    }

    private void cleanup()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // On explicit disposal, base.Dispose(true) runs in finally, so the base is disposed even
        // if cleanup throws; the finalizer path calls base.Dispose(false) directly.
        if (disposing)
        {
            try
            {
                cleanup();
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
