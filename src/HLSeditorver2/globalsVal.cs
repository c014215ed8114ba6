namespace HLSeditorver2
{
    /// <summary>
    /// The board chosen in the picker. sel_ctrl is the one every window talks to; on a PCI2 board
    /// sel_ctrl1 and sel_ctrl2 are its two chips and set_chip points sel_ctrl at one of them.
    /// </summary>
    public static class globalsVal
    {
        public static HLSB_TMP_CTRL sel_ctrl;

        public static HLSB_TMP_CTRL sel_ctrl1;

        public static HLSB_TMP_CTRL sel_ctrl2;

        public static byte board_type;
    }
}
