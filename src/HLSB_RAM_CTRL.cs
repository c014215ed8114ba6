/*
 * Simulates a board in memory: every HLSB_TMP_CTRL operation reads or writes the mem array through
 * get_reg_sts and set_reg_sts, using the same byte addresses as the PCI and PCIE classes. The
 * constructor seeds the register words, and board_chk reports one board. The open, close, reset
 * and network calls do no I/O and return fixed codes. The interrupt getters bump the caller's
 * counter on each call, so every poll looks new, and return the mask last written to the interrupt
 * register.
 */
using System.Runtime.ExceptionServices;

public partial class HLSB_RAM_CTRL : HLSB_TMP_CTRL
{
    public static uint gui_lang;

    private uint nfs_cunet_seq_id;

    private unsafe static void* dev_hndl;

    /// <summary>
    /// The simulated board: 4096 bytes of word memory, indexed by byte address / 2, with the
    /// boards' address map (status 000h, DO 080h, DI 100h, DRC 500h, registers 580h).
    /// </summary>
    private ushort[] mem = new ushort[2048];

    public unsafe HLSB_RAM_CTRL(uint gui_lang_in)
    {
        // flag is set only when the seeding finishes; if it throws, the base is disposed in
        // finally.
        bool flag = false;
        try
        {
            dev_hndl = null;
            gui_lang = gui_lang_in;
            board_msg = "HLSeditor for TEST Mode";
            // The chip's reset state: BCR 0013h and the chip code in CCR(1)-CCR(3).
            mem[0x58E / 2] = 0x0013;
            mem[0x590 / 2] = 0x4B4D;
            mem[0x592 / 2] = 0x3359;
            mem[0x594 / 2] = 0x2036;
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

    public override void init_hndl()
    {
    }

    public override void set_seq_id(int board_id)
    {
        nfs_cunet_seq_id = (uint)board_id;
    }

    public override unsafe int board_chk(byte* board_count, byte* board_id_list)
    {
        // Reports exactly one board with id 1, writing only the first list entry.
        int result = 1;
        *board_count = 1;
        board_id_list[0] = 1;
        return result;
    }

    public override void chk_envi()
    {
        // A fixed 255 stands where the hardware classes read the driver version.
        dll_version = 255;
    }

    /// <summary>
    /// Register 1422 (BCR): bits 0-1 speed, bit 4 full duplex, bits 8-10 hub.
    /// </summary>
    public override int basic_ctrl_reg_set(byte hub_num, int full_dup, byte bps_num)
    {
        // Same packing as the hardware classes: hub 9 is masked to 1, so hub 9, full duplex and
        // bps 2 give 0x0102 + 0x10 = 0x0112.
        ushort num = (ushort)((bps_num & 3u) + ((hub_num & 7u) << 8));
        if (full_dup != 0)
        {
            num = (ushort)(num + 16u);
        }
        return set_reg_sts(1422u, num);
    }

    /// <summary>
    /// Register 1408 (SCR): single scan puts the last SA in bits 8-13, continuous scan in bits 0-5.
    /// </summary>
    public override int set_single_scan(byte last_sa_to_scan)
    {
        // For example, 70 is masked to 6, giving 0x0600.
        return set_reg_sts(1408u, (ushort)((last_sa_to_scan & 63u) << 8));
    }

    public override int set_continuous_scan(byte last_sa_to_scan)
    {
        return set_reg_sts(1408u, (ushort)(last_sa_to_scan & 63u));
    }

    public override unsafe int get_sat_sts(byte sa_to_read, ushort* sa_ctrl)
    {
        // Satellite addresses use the hardware formulas and resolve into mem through get_reg_sts.
        return get_reg_sts((uint)(sa_to_read * 2), sa_ctrl);
    }

    public override unsafe int get_sat_di(byte sa_to_read, ushort* sa_di)
    {
        return get_reg_sts((uint)(sa_to_read * 2 + 256), sa_di);
    }

    public override unsafe int get_sat_do(byte sa_to_read, ushort* sa_do)
    {
        return get_reg_sts((uint)(sa_to_read * 2 + 128), sa_do);
    }

    public override unsafe int get_reg_sts(uint addr_to_read, ushort* rslt_data)
    {
        *rslt_data = mem[addr_to_read / 2];
        return 1;
    }

    public override int set_reg_sts(uint addr_to_write, ushort set_data)
    {
        // Halving works as in get_reg_sts: odd addresses share the even word, and 4096 or more
        // throws.
        mem[addr_to_write / 2] = set_data;
        return 1;
    }

    public override unsafe int get_all_sat_sts(void* all_sa_ctrl)
    {
        // 64 words from byte 0 is the satellite status area, the same span the hardware loops read
        // at addresses 0-126.
        return rd_data(0, 64, all_sa_ctrl);
    }

    public override int set_sat_do(byte sa_to_write, ushort sa_do)
    {
        return set_reg_sts((uint)(sa_to_write * 2 + 128), sa_do);
    }

    public override int wr_word(uint wr_adr, ushort val_in)
    {
        return set_reg_sts(wr_adr, val_in);
    }

    /// <summary>
    /// rd_len counts words, so the buffer must hold rd_len ushorts.
    /// </summary>
    public override unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in)
    {
        ushort* ptr = (ushort*)val_in;
        for (int i = 0; i < rd_len; i++)
        {
            // rd_adr is halved once and i then counts words, so rd_adr 0x100 with rd_len 3 copies
            // mem[128] to mem[130], bytes 0x100-0x105.
            ptr[i] = mem[rd_adr / 2 + i];
        }
        return 1;
    }

    public override int close_hndl()
    {
        int result = 1;
        return result;
    }

    public override int strt_net()
    {
        int result = 1;
        return result;
    }

    public override uint get_last_error()
    {
        // 255 is always reported as the last error.
        uint result = 255u;
        return result;
    }

    public override int set_int_sts(ushort int_mask)
    {
        // Stores the mask in register 1414; there is no separate status or counter to clear.
        uint result = (uint)set_reg_sts(1414u, int_mask);
        return (int)result;
    }

    public override unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data)
    {
        // Increments the caller's value, wrapping 65535 to 0 through the ushort cast, so a caller
        // comparing counters sees a change every call. The status returned is the mask set_int_sts
        // stored.
        counter_data[0] = (ushort)(*counter_data + 1);
        uint result = (uint)get_reg_sts(1414u, rslt_data);
        return (int)result;
    }

    public override int rst_board()
    {
        // Returns 0, while most other calls here return 1.
        int result = 0;
        return result;
    }

    public override int sel_chip(ushort chip_no)
    {
        int result = 1;
        return result;
    }

    public override int set_int1_sts(ushort int_mask)
    {
        // Stores the INT1 mask in register 1416 only.
        uint result = (uint)set_reg_sts(1416u, int_mask);
        return (int)result;
    }

    public override unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data)
    {
        // Counter bump and read-back work as in get_int_sts, using register 1416.
        counter_data[0] = (ushort)(*counter_data + 1);
        uint result = (uint)get_reg_sts(1416u, rslt_data);
        return (int)result;
    }

    private void cleanup()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
        // base.Dispose(true) runs in finally even if cleanup throws; the finalizer path goes
        // directly to base.Dispose(false).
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
