/*
 * Drives one chip of a PCI2 board through Module1's PCI2_Hls native calls, as the PCI2 variant of
 * HLSB_TMP_CTRL. Every register and memory access adds base_offset, chosen by sel_chip, to a word
 * address. It goes through a single static device handle, so all instances share one opened board.
 * set_seq_id must run before init_hndl, and init_hndl before any access; close_hndl nulls the
 * shared handle. Each instance tracks two interrupt lines with a cached counter, so status is
 * fetched only when the board's counter changes.
 */
using HLSeditorver2;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public class HLSB_PCI2_CTRL : HLSB_TMP_CTRL
{
    /// <summary>
    /// Static, so every instance, including the separate chip 1 and chip 2 controllers, uses this
    /// same handle; opening or closing through one affects the others.
    /// </summary>
    private static unsafe void* dev_hndl_pci2;

    public int fw_version;

    /// <summary>
    /// Also static, so the last constructor run sets the language of init_hndl's error message for
    /// all instances.
    /// </summary>
    public static uint gui_lang;

    /// <summary>
    /// api_counter and api_counter1 hold the last INT0 and INT1 counter values seen by the get
    /// calls; the matching set calls reset them to 0.
    /// </summary>
    private uint api_counter;

    private uint api_counter1;

    /// <summary>
    /// Board sequence number passed to PCI2_HlsOpenHandle; set by set_seq_id.
    /// </summary>
    private uint nfs_cunet_seq_id;

    /// <summary>
    /// Chip number passed to the reset and interrupt calls; set by sel_chip.
    /// </summary>
    private uint chip_no;

    /// <summary>
    /// Added to each address: 0 for chip 1, 2048 for any other chip.
    /// </summary>
    private uint base_offset;

    /// <summary>
    /// tmp_int0_val and tmp_int1_val change only in set_int_sts and set_int1_sts, which clear the
    /// masked bits from them.
    /// </summary>
    private ushort tmp_int0_val;

    private ushort tmp_int1_val;

    public HLSB_PCI2_CTRL(uint gui_lang_in)
    {
        gui_lang = gui_lang_in;
        board_msg = "HLSeditor for HLSB-36PCI2";
        // Until sel_chip is called, accesses go to chip 1's window at offset 0.
        base_offset = 0u;
    }

    public override unsafe void init_hndl()
    {
        dev_hndl_pci2 = Module1.PCI2_HlsOpenHandle((int)nfs_cunet_seq_id);
        // -1 is the failure value; the process then ends with exit code 1 after a message in the
        // GUI language, so callers never continue with a failed open.
        if (dev_hndl_pci2 == (void*)(-1))
        {
            if (Module1.is_japanese(gui_lang) != 0)
            {
                MessageBox.Show("HLSB-USB-NFS を接続できません。");
            }
            else
            {
                MessageBox.Show("Cannot to connect HLSB-USB-NFS");
            }
            Environment.Exit(1);
        }
    }

    public override void set_seq_id(int board_id)
    {
        nfs_cunet_seq_id = (uint)board_id;
    }

    public override unsafe int board_chk(byte* board_count, byte* board_id_list)
    {
        int result = Module1.PCI2_HlsSearchBoard(board_count, board_id_list);
        return result;
    }

    public override void chk_envi()
    {
        dll_version = (int)Module1.PCI2_HlsGetVersion();
    }

    public override unsafe int basic_ctrl_reg_set(byte hub_num, int full_dup, byte bps_num)
    {
        ushort num = 0;
        // Packs bps_num into bits 0-1, the full-duplex flag into bit 4 and hub_num into bits 8-10,
        // masking off higher input bits; hub 2, full duplex, bps 1 gives 0x0001 + 0x0010 + 0x0200
        // = 0x0211.
        num = (ushort)(bps_num & 3u);
        num = (ushort)(num + ((hub_num & 7u) << 8));
        if (full_dup != 0)
        {
            num = (ushort)(num + 16u);
        }
        int result = Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + 1422u, num);
        return result;
    }

    public override unsafe int set_single_scan(byte last_sa_to_scan)
    {
        ushort num = 0;
        // Single scan puts the last SA in bits 8-13 of register 1408, continuous scan in bits 0-5:
        // 31 gives 0x1F00 here and 0x001F in set_continuous_scan.
        num = (ushort)((last_sa_to_scan & 63u) << 8);
        int result = Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + 1408u, num);
        return result;
    }

    public override unsafe int set_continuous_scan(byte last_sa_to_scan)
    {
        ushort num = 0;
        num = (ushort)(last_sa_to_scan & 63u);
        int result = Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + 1408u, num);
        return result;
    }

    public override unsafe int get_sat_sts(byte sa_to_read, ushort* sa_ctrl)
    {
        int result;
        // Status words sit two bytes apart from offset 0, DO words from 128 and DI words from 256,
        // so SA 5 maps to 10, 138 and 266.
        ushort sa_addr = (ushort)(sa_to_read * 2u);
        result = Module1.PCI2_HlsReadWord(dev_hndl_pci2, base_offset + sa_addr, sa_ctrl);
        return result;
    }

    public override unsafe int get_sat_di(byte sa_to_read, ushort* sa_di)
    {
        int result;
        ushort sa_addr = (ushort)(sa_to_read * 2u + 256u);
        result = Module1.PCI2_HlsReadWord(dev_hndl_pci2, base_offset + sa_addr, sa_di);
        return result;
    }

    public override unsafe int get_sat_do(byte sa_to_read, ushort* sa_do)
    {
        int result;
        ushort sa_addr = (ushort)(sa_to_read * 2u + 128u);
        result = Module1.PCI2_HlsReadWord(dev_hndl_pci2, base_offset + sa_addr, sa_do);
        return result;
    }

    public override unsafe int get_reg_sts(uint addr_to_read, ushort* rslt_data)
    {
        return Module1.PCI2_HlsReadWord(dev_hndl_pci2, base_offset + addr_to_read, rslt_data);
    }

    public override unsafe int set_reg_sts(uint addr_to_write, ushort set_data)
    {
        return Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + addr_to_write, set_data);
    }

    public override unsafe int get_all_sat_sts(void* all_sa_ctrl)
    {
        int result = 0;
        ushort* dest = (ushort*)all_sa_ctrl;
        // 64 reads cover offsets 0-126, one status word per SA, into consecutive ushorts; only the
        // last read's result is returned.
        for (int offset = 0; offset < 128; offset += 2)
        {
            result = Module1.PCI2_HlsReadWord(dev_hndl_pci2, base_offset + (uint)offset, dest);
            dest++;
        }
        return result;
    }

    public override unsafe int set_sat_do(byte sa_to_write, ushort sa_do)
    {
        int result;
        ushort sa_addr = (ushort)(sa_to_write * 2u + 128u);
        result = Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + sa_addr, sa_do);
        return result;
    }

    public override unsafe int close_hndl()
    {
        int result;
        result = Module1.PCI2_HlsCloseHandle(dev_hndl_pci2);
        // Because the handle is static, every other instance is also left without a handle until
        // init_hndl runs again.
        dev_hndl_pci2 = null;
        return result;
    }

    /// <summary>
    /// This board has no start step; it reports 0 without any native call.
    /// </summary>
    public override int strt_net()
    {
        return 0;
    }

    public override uint get_last_error()
    {
        return Module1.PCI2_HlsGetLastError();
    }

    public override unsafe int set_int_sts(ushort int_mask)
    {
        int result;
        // prev_val equals tmp_int0_val, so the new value is tmp & ~int_mask: 0x0F with mask 0x05
        // becomes 0x0A.
        ushort prev_val = tmp_int0_val;
        // Status and counter are cleared before the mask is written to register 1414; each result
        // overwrites the last, so only the write's result is returned.
        result = Module1.PCI2_HlsClearInt0StatusInfo(dev_hndl_pci2, (int)chip_no);
        result = Module1.PCI2_HlsClearInt0Counter(dev_hndl_pci2, (int)chip_no);
        result = Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + 1414u, int_mask);
        // With the cache at 0, the next get_int_sts fetches status as soon as the counter is
        // nonzero.
        api_counter = 0u;
        tmp_int0_val = (ushort)(prev_val & (tmp_int0_val ^ int_mask));
        return result;
    }

    public override unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data)
    {
        // The counter is read into counter_data first; the return value is the status read's
        // result when one happens, otherwise the counter read's.
        int result = Module1.PCI2_HlsGetInt0Counter(dev_hndl_pci2, (int)chip_no, (byte*)counter_data);
        // The status of this chip is fetched only when its counter has moved since the last fetch.
        if (api_counter != (int)(*counter_data))
        {
            result = Module1.PCI2_HlsGetInt0StatusInfo(dev_hndl_pci2, (int)chip_no, (byte*)rslt_data);
            api_counter = *counter_data;
        }
        return result;
    }

    public override unsafe int wr_word(uint wr_adr, ushort val_in)
    {
        return Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + wr_adr, val_in);
    }

    public override unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in)
    {
        int result = 0;
        ushort* dest = (ushort*)val_in;
        // Reads rd_len words from rd_adr, stepping two bytes: rd_adr 0x100 with rd_len 3 reads
        // 0x100, 0x102 and 0x104. With rd_len 0 nothing is read and 0 is returned.
        for (int offset = 0; offset < rd_len * 2; offset += 2)
        {
            result = Module1.PCI2_HlsReadWord(dev_hndl_pci2, base_offset + rd_adr + (uint)offset, dest);
            dest++;
        }
        return result;
    }

    public override unsafe int rst_board()
    {
        int result;
        result = Module1.PCI2_HlsResetBoard(dev_hndl_pci2, (int)chip_no);
        // The calling thread is blocked for 100 ms after the reset call before its result is
        // returned.
        System.Threading.Thread.Sleep(100);
        return result;
    }

    /// <summary>
    /// Returns 1 for any chip number; only 1 selects offset 0.
    /// </summary>
    public override int sel_chip(ushort chip_no)
    {
        this.chip_no = chip_no;
        if (chip_no == 1)
        {
            base_offset = 0u;
        }
        else
        {
            base_offset = 2048u;
        }
        return 1;
    }

    /// <summary>
    /// Same steps as set_int_sts for INT1, using register 1416, api_counter1 and tmp_int1_val.
    /// </summary>
    public override unsafe int set_int1_sts(ushort int_mask)
    {
        int result;
        ushort prev_val = tmp_int1_val;
        result = Module1.PCI2_HlsClearInt1StatusInfo(dev_hndl_pci2, (int)chip_no);
        result = Module1.PCI2_HlsClearInt1Counter(dev_hndl_pci2, (int)chip_no);
        result = Module1.PCI2_HlsWriteWord(dev_hndl_pci2, base_offset + 1416u, int_mask);
        api_counter1 = 0u;
        tmp_int1_val = (ushort)(prev_val & (tmp_int1_val ^ int_mask));
        return result;
    }

    public override unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data)
    {
        int result = Module1.PCI2_HlsGetInt1Counter(dev_hndl_pci2, (int)chip_no, (byte*)counter_data);
        // Same counter check as get_int_sts, against api_counter1.
        if (api_counter1 != (int)(*counter_data))
        {
            result = Module1.PCI2_HlsGetInt1StatusInfo(dev_hndl_pci2, (int)chip_no, (byte*)rslt_data);
            api_counter1 = *counter_data;
        }
        return result;
    }

    /// <summary>
    /// Has no body, so Dispose runs only the base class's cleanup and does not close the device
    /// handle.
    /// </summary>
    private void release_resources()
    {
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // disposing is true for an explicit Dispose call; base.Dispose runs in finally even if
        // release_resources throws.
        if (disposing)
        {
            try
            {
                release_resources();
            }
            finally
            {
                base.Dispose(true);
            }
            return;
        }
        base.Dispose(false);
        return;
    }
}
