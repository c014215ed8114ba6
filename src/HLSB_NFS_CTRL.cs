/// <summary>
/// Drives an HLSB-36USB-NFS board through the NFS_Hls* calls in Module1. Addresses are byte
/// addresses of 16-bit words. The family has no interrupt calls, so the interrupt members use the
/// INT0R and INT1R registers (1414 and 1416), as test mode does.
/// </summary>
public class HLSB_NFS_CTRL : HLSB_TMP_CTRL
{
    public static uint gui_lang;

    private uint nfs_cunet_seq_id;

    /// <summary>
    /// Static, so every instance of this class shares one handle. close_hndl sets it back to null.
    /// </summary>
    private unsafe static void* dev_hndl;

    public unsafe HLSB_NFS_CTRL(uint gui_lang_in)
    {
        dev_hndl = null;
        gui_lang = gui_lang_in;
        board_msg = "HLSeditor for HLSB-36USB-NFS";
    }

    public override unsafe void init_hndl()
    {
        dev_hndl = Module1.NFS_HlsOpenHandle((int)nfs_cunet_seq_id);
        // A failed open comes back as -1, not null, and the process exits after the message.
        if ((nint)dev_hndl == -1)
        {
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
        return Module1.NFS_HlsSearchBoard(board_count, board_id_list);
    }

    public override void chk_envi()
    {
        dll_version = (int)Module1.NFS_HlsGetVersion();
    }

    /// <summary>
    /// Register 1422 (BCR): bits 0-1 speed, bit 4 full duplex, bits 8-10 hub.
    /// </summary>
    public override unsafe int basic_ctrl_reg_set(byte hub_num, int full_dup, byte bps_num)
    {
        ushort num = (ushort)(bps_num & 3u);
        num = (ushort)(num + ((hub_num & 7) << 8));
        if (full_dup != 0)
        {
            num = (ushort)(num + 16);
        }
        return Module1.NFS_HlsWriteWord(dev_hndl, 1422u, num);
    }

    /// <summary>
    /// Both scan modes write register 1408 (SCR): single scan puts the last SA in bits 8-13,
    /// continuous scan in bits 0-5.
    /// </summary>
    public override unsafe int set_single_scan(byte last_sa_to_scan)
    {
        return Module1.NFS_HlsWriteWord(dev_hndl, 1408u, (ushort)((last_sa_to_scan & 0x3F) << 8));
    }

    public override unsafe int set_continuous_scan(byte last_sa_to_scan)
    {
        return Module1.NFS_HlsWriteWord(dev_hndl, 1408u, (ushort)(last_sa_to_scan & 0x3F));
    }

    public override unsafe int get_sat_sts(byte sa_to_read, ushort* sa_ctrl)
    {
        // Status words start at 0, outputs at 128 and inputs at 256.
        return Module1.NFS_HlsReadWord(dev_hndl, (uint)(sa_to_read * 2), sa_ctrl);
    }

    public override unsafe int get_sat_di(byte sa_to_read, ushort* sa_di)
    {
        return Module1.NFS_HlsReadWord(dev_hndl, (uint)(sa_to_read * 2 + 256), sa_di);
    }

    public override unsafe int get_sat_do(byte sa_to_read, ushort* sa_do)
    {
        return Module1.NFS_HlsReadWord(dev_hndl, (uint)(sa_to_read * 2 + 128), sa_do);
    }

    public override unsafe int get_reg_sts(uint addr_to_read, ushort* rslt_data)
    {
        return Module1.NFS_HlsReadWord(dev_hndl, addr_to_read, rslt_data);
    }

    public override unsafe int set_reg_sts(uint addr_to_write, ushort set_data)
    {
        return Module1.NFS_HlsWriteWord(dev_hndl, addr_to_write, set_data);
    }

    /// <summary>
    /// One block read of the 64 status words at 0-126, so the buffer must hold 64 ushorts.
    /// </summary>
    public override unsafe int get_all_sat_sts(void* all_sa_ctrl)
    {
        return Module1.NFS_HlsReadData(dev_hndl, 0, 64, all_sa_ctrl);
    }

    public override unsafe int set_sat_do(byte sa_to_write, ushort sa_do)
    {
        return Module1.NFS_HlsWriteWord(dev_hndl, (uint)(sa_to_write * 2 + 128), sa_do);
    }

    public override unsafe int close_hndl()
    {
        int result = Module1.NFS_HlsCloseHandle(dev_hndl);
        dev_hndl = null;
        return result;
    }

    /// <summary>
    /// Starts the board's automatic transfer of its memory to the host.
    /// </summary>
    public override unsafe int strt_net()
    {
        return Module1.NFS_HlsStartAutoTrans(dev_hndl, 1);
    }

    public override uint get_last_error()
    {
        return Module1.NFS_HlsGetLastError();
    }

    public override int set_int_sts(ushort int_mask)
    {
        return set_reg_sts(1414u, int_mask);
    }

    public override unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data)
    {
        // As in test mode: the counter rises on every call and the status is register 1414.
        counter_data[0] = (ushort)(*counter_data + 1);
        return get_reg_sts(1414u, rslt_data);
    }

    public override unsafe int wr_word(uint wr_adr, ushort val_in)
    {
        return Module1.NFS_HlsWriteWord(dev_hndl, wr_adr, val_in);
    }

    /// <summary>
    /// One block read of rd_len words, so the buffer must hold that many ushorts.
    /// </summary>
    public override unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in)
    {
        return Module1.NFS_HlsReadData(dev_hndl, rd_adr, rd_len, val_in);
    }

    /// <summary>
    /// The NFS driver has no reset call, so nothing is reset, as in test mode.
    /// </summary>
    public override int rst_board()
    {
        return 0;
    }

    public override int sel_chip(ushort chip_no)
    {
        return 1;
    }

    public override int set_int1_sts(ushort int_mask)
    {
        return set_reg_sts(1416u, int_mask);
    }

    public override unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data)
    {
        counter_data[0] = (ushort)(*counter_data + 1);
        return get_reg_sts(1416u, rslt_data);
    }
}
