using System;

/// <summary>
/// Base of the board controllers. Each board family overrides the driver calls; init_reg is shared
/// and works only through them. Addresses are byte addresses of 16-bit words.
/// </summary>
public abstract class HLSB_TMP_CTRL : IDisposable
{
    public string board_msg;

    public int dll_version;

    public abstract void init_hndl();

    public abstract void set_seq_id(int board_id);

    public abstract unsafe int board_chk(byte* board_count, byte* board_id_list);

    public abstract void chk_envi();

    public abstract int basic_ctrl_reg_set(byte hub_num, int full_dup, byte bps_num);

    public abstract int set_single_scan(byte last_sa_to_scan);

    public abstract int set_continuous_scan(byte last_sa_to_scan);

    public abstract unsafe int get_sat_sts(byte sa_to_read, ushort* sa_ctrl);

    public abstract unsafe int get_sat_di(byte sa_to_read, ushort* sa_di);

    public abstract unsafe int get_sat_do(byte sa_to_read, ushort* sa_do);

    public abstract unsafe int get_reg_sts(uint addr_to_read, ushort* rslt_data);

    public abstract int set_reg_sts(uint addr_to_write, ushort set_data);

    public abstract unsafe int get_all_sat_sts(void* all_sa_ctrl);

    public abstract int set_sat_do(byte sa_to_write, ushort sa_do);

    public abstract int close_hndl();

    public abstract int strt_net();

    public abstract uint get_last_error();

    public abstract int set_int_sts(ushort int_mask);

    public abstract unsafe int get_int_sts(ushort* rslt_data, ushort* counter_data);

    public abstract int wr_word(uint wr_adr, ushort val_in);

    public abstract unsafe int rd_data(ushort rd_adr, ushort rd_len, void* val_in);

    public abstract int rst_board();

    public abstract int sel_chip(ushort chip_no);

    public abstract int set_int1_sts(ushort int_mask);

    public abstract unsafe int get_int1_sts(ushort* rslt_data, ushort* counter_data);

    /// <summary>
    /// Clears the memory (000h-57Fh) and the registers SCR to C2CR (580h-58Ch), and sets BCR
    /// (58Eh) to 0013h, the reset state. Only the last write's result is returned.
    /// </summary>
    public int init_reg()
    {
        int result = 0;
        for (uint adr = 0u; adr < 1408u; adr += 2u)
        {
            result = wr_word(adr, 0);
        }
        for (uint adr = 1408u; adr < 1422u; adr += 2u)
        {
            result = set_reg_sts(adr, 0);
        }
        result = set_reg_sts(1422u, 19);
        return result;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
