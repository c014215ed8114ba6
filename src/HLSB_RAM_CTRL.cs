using System.Runtime.ExceptionServices;

public partial class HLSB_RAM_CTRL : HLSB_TMP_CTRL
{
    public static uint gui_lang;

    private uint nfs_cunet_seq_id;

    private unsafe static void* dev_hndl;

    /// <summary>
    /// Test mode opens no board. Interrupt state is kept through set_reg_sts and get_reg_sts.
    /// </summary>
    public unsafe HLSB_RAM_CTRL(uint gui_lang_in)
    {
        bool flag = false;
        try
        {
            dev_hndl = null;
            gui_lang = gui_lang_in;
            board_msg = "HLSeditor for TEST Mode";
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

    /// <summary>
    /// Always reports one board with id 1, so board_id_list needs room for one byte.
    /// </summary>
    public override unsafe int board_chk(byte* board_count, byte* board_id_list)
    {
        int result = 1;
        *board_count = 1;
        board_id_list[0] = 1;
        return result;
    }

    public override void chk_envi()
    {
        // Fixed at 255. get_last_error also always returns 255.
        dll_version = 255;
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
        uint result = 255u;
        return result;
    }

    public override int set_int_sts(ushort int_mask)
    {
        uint result = (uint)set_reg_sts(1414u, int_mask);
        return (int)result;
    }

    public override unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data)
    {
        // The counter rises on every call, so a caller comparing counters sees a new interrupt on
        // each poll. 65535 wraps to 0. The status comes from register 1414, where set_int_sts
        // stores the mask.
        counter_data[0] = (ushort)(*counter_data + 1);
        uint result = (uint)get_reg_sts(1414u, rslt_data);
        return (int)result;
    }

    public override int rst_board()
    {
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
        uint result = (uint)set_reg_sts(1416u, int_mask);
        return (int)result;
    }

    public override unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data)
    {
        // Same as get_int_sts, for interrupt 1 and register 1416.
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
