/*
 * Drives an HLSB-36PCI1 board through Module1's PCI_Hls functions, with the same byte-address map
 * and static-handle lifecycle as the PCIE class above. set_seq_id picks the board, init_hndl opens
 * it into dev_hndl, and every access passes that handle until close_hndl clears it. The
 * differences are in the interrupt clears, which reset status and counter without a mask and keep
 * a masked copy in tmp_int0_val/tmp_int1_val. Block reads are also handed to PCI_HlsReadData in
 * one call.
 */
using System.Runtime.ExceptionServices;

public class HLSB_PCI_CTRL : HLSB_TMP_CTRL
{
    public int fw_version;

    public static uint gui_lang;

    /// <summary>
    /// INT0 counter value last seen by get_int_sts; reset to 0 by set_int_sts.
    /// </summary>
    private uint api_counter;

    /// <summary>
    /// INT1 counter value last seen by get_int1_sts; reset to 0 by set_int1_sts.
    /// </summary>
    private uint api_counter1;

    private uint nfs_cunet_seq_id;

    /// <summary>
    /// Shared by all instances because it is static; the constructor and close_hndl both set it to
    /// null.
    /// </summary>
    private unsafe static void* dev_hndl;

    private ushort tmp_int0_val;

    private ushort tmp_int1_val;

    public unsafe HLSB_PCI_CTRL(uint gui_lang_in)
    {
        // flag is set only after every assignment has run, so a throw leaves it false and the base
        // is disposed in finally.
        bool flag = false;
        try
        {
            dev_hndl = null;
            gui_lang = gui_lang_in;
            board_msg = "HLSeditor for HLSB-36PCI1";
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
        // The board id comes from set_seq_id and is 0 if that was never called; a handle of -1
        // marks a failed open.
        dev_hndl = Module1.PCI_HlsOpenHandle((int)nfs_cunet_seq_id);
        if ((nint)dev_hndl == -1)
        {
            // The message language follows gui_lang, then Module1.exit(1) is called.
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
        // The board search's return code replaces the initial 1.
        result = Module1.PCI_HlsSearchBoard(board_count, board_id_list);
        return result;
    }

    public override void chk_envi()
    {
        dll_version = (int)Module1.PCI_HlsGetVersion();
    }

    public override unsafe int basic_ctrl_reg_set(byte hub_num, int full_dup, byte bps_num)
    {
        ushort num = 0;
        // bps in bits 0-1, hub in bits 8-10, full duplex adds 0x10. For example, hub 1, half
        // duplex and bps 3 give 0x0103 at byte address 1422.
        num = (ushort)(bps_num & 3u);
        num = (ushort)(num + ((hub_num & 7) << 8));
        if (full_dup != 0)
        {
            num = (ushort)(num + 16);
        }
        int result = Module1.PCI_HlsWriteWord(dev_hndl, 1422u, num);
        return result;
    }

    public override unsafe int set_single_scan(byte last_sa_to_scan)
    {
        ushort num = 0;
        // Last satellite in bits 8-13 for a single scan, so 12 becomes 0x0C00; inputs above 63
        // wrap through the mask.
        num = (ushort)((last_sa_to_scan & 0x3F) << 8);
        int result = Module1.PCI_HlsWriteWord(dev_hndl, 1408u, num);
        return result;
    }

    public override unsafe int set_continuous_scan(byte last_sa_to_scan)
    {
        ushort num = 0;
        // The continuous scan writes register 1408 with the satellite in bits 0-5 only, so 12
        // becomes 0x000C.
        num = (ushort)(last_sa_to_scan & 0x3F);
        int result = Module1.PCI_HlsWriteWord(dev_hndl, 1408u, num);
        return result;
    }

    public override unsafe int get_sat_sts(byte sa_to_read, ushort* sa_ctrl)
    {
        int result = 0;
        // Status area starts at byte 0, two bytes per satellite, so satellite 3 is address 6.
        ushort addr_to_read = (ushort)(sa_to_read * 2);
        result = Module1.PCI_HlsReadWord(dev_hndl, addr_to_read, sa_ctrl);
        return result;
    }

    public override unsafe int get_sat_di(byte sa_to_read, ushort* sa_di)
    {
        int result = 0;
        // DI area at byte 256, so satellite 3 is address 262.
        ushort addr_to_read = (ushort)(sa_to_read * 2 + 256);
        result = Module1.PCI_HlsReadWord(dev_hndl, addr_to_read, sa_di);
        return result;
    }

    public override unsafe int get_sat_do(byte sa_to_read, ushort* sa_do)
    {
        int result = 0;
        // DO area at byte 128, the same address set_sat_do writes, so satellite 3 is 134.
        ushort addr_to_read = (ushort)(sa_to_read * 2 + 128);
        result = Module1.PCI_HlsReadWord(dev_hndl, addr_to_read, sa_do);
        return result;
    }

    public override unsafe int get_reg_sts(uint addr_to_read, ushort* rslt_data)
    {
        int result = Module1.PCI_HlsReadWord(dev_hndl, addr_to_read, rslt_data);
        return result;
    }

    public override unsafe int set_reg_sts(uint addr_to_write, ushort set_data)
    {
        int result = Module1.PCI_HlsWriteWord(dev_hndl, addr_to_write, set_data);
        return result;
    }

    public override unsafe int get_all_sat_sts(void* all_sa_ctrl)
    {
        int result = 0;
        ushort* ptr = (ushort*)all_sa_ctrl;
        // 64 one-word reads cover byte addresses 0-126; the buffer must hold 64 ushorts, and each
        // call's result overwrites the previous one.
        for (int i = 0; i < 128; i += 2)
        {
            result = Module1.PCI_HlsReadWord(dev_hndl, (uint)i, ptr);
            ptr++;
        }
        return result;
    }

    public override unsafe int set_sat_do(byte sa_to_write, ushort sa_do)
    {
        int result = 0;
        ushort addr_to_write = (ushort)(sa_to_write * 2 + 128);
        result = Module1.PCI_HlsWriteWord(dev_hndl, addr_to_write, sa_do);
        return result;
    }

    public override unsafe int close_hndl()
    {
        // Nulling the static handle after the close affects every instance of this class.
        int result = Module1.PCI_HlsCloseHandle(dev_hndl);
        dev_hndl = null;
        return result;
    }

    public override int strt_net()
    {
        // Returns 0; no board call is made.
        int result = 0;
        return result;
    }

    public override uint get_last_error()
    {
        uint result = Module1.PCI_HlsGetLastError();
        return result;
    }

    public override unsafe int set_int_sts(ushort int_mask)
    {
        ushort num = tmp_int0_val;
        // Status and counter are cleared as a whole, with no mask, before the mask is written to
        // register 1414.
        int num2 = Module1.PCI_HlsClearInt0StatusInfo(dev_hndl);
        num2 = Module1.PCI_HlsClearInt0Counter(dev_hndl);
        num2 = Module1.PCI_HlsWriteWord(dev_hndl, 1414u, int_mask);
        // With api_counter at 0, the next non-zero counter read by get_int_sts counts as a change.
        api_counter = 0u;
        // num is tmp_int0_val from before the clears, so num & (tmp_int0_val ^ int_mask) clears
        // the mask bits. For example, 0x0005 with mask 0x0001 gives 0x0005 & 0x0004 = 0x0004.
        tmp_int0_val = (ushort)(num & ((uint)tmp_int0_val ^ int_mask));
        return num2;
    }

    public override unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data)
    {
        // Whatever the comparison decides, counter_data holds the newly read counter, and without
        // a change rslt_data is left as the caller passed it.
        int result = Module1.PCI_HlsGetInt0Counter(dev_hndl, (byte*)counter_data);
        // The status is fetched only when the counter has moved since the last fetch.
        if (api_counter != (int)(*counter_data))
        {
            result = Module1.PCI_HlsGetInt0StatusInfo(dev_hndl, (byte*)rslt_data);
            api_counter = *counter_data;
        }
        return result;
    }

    public override unsafe int wr_word(uint wr_adr, ushort val_in)
    {
        int result = Module1.PCI_HlsWriteWord(dev_hndl, wr_adr, val_in);
        return result;
    }

    public override unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in)
    {
        // The whole block goes to PCI_HlsReadData in one call, with rd_adr and rd_len passed
        // through unchanged.
        int result = Module1.PCI_HlsReadData(dev_hndl, rd_adr, rd_len, val_in);
        return result;
    }

    public override unsafe int rst_board()
    {
        int result = Module1.PCI_HlsResetBoard(dev_hndl);
        // Sleeps 100 ms after the reset request, so the caller's next access comes no sooner.
        global::System.Threading.Thread.Sleep(100);
        return result;
    }

    public override int sel_chip(ushort chip_no)
    {
        // Returns 1 without any board call.
        int result = 1;
        return result;
    }

    public override unsafe int set_int1_sts(ushort int_mask)
    {
        ushort num = tmp_int1_val;
        // Same steps as set_int_sts for INT1, writing register 1416 and resetting api_counter1.
        int num2 = Module1.PCI_HlsClearInt1StatusInfo(dev_hndl);
        num2 = Module1.PCI_HlsClearInt1Counter(dev_hndl);
        num2 = Module1.PCI_HlsWriteWord(dev_hndl, 1416u, int_mask);
        api_counter1 = 0u;
        // Same bit clearing as INT0: tmp_int1_val keeps only the bits not in int_mask.
        tmp_int1_val = (ushort)(num & ((uint)tmp_int1_val ^ int_mask));
        return num2;
    }

    public override unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data)
    {
        // Status is read only when the INT1 counter differs from api_counter1.
        int result = Module1.PCI_HlsGetInt1Counter(dev_hndl, (byte*)counter_data);
        if (api_counter1 != (int)(*counter_data))
        {
            result = Module1.PCI_HlsGetInt1StatusInfo(dev_hndl, (byte*)rslt_data);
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
        // base.Dispose(true) sits in finally so it runs even if cleanup throws; finalization goes
        // straight to base.Dispose(false).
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
