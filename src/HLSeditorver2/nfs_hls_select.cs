/*
 * Shows a start-up picker that lists every board the device controllers find, lets the user switch
 * the interface language, and opens the main editor for the chosen board. The constructor builds
 * one controller per board family. init_sel_form then fills the list and three parallel arrays
 * that map a list index to sequence number, ID and type. Choosing a board installs the matching
 * controller in globalsVal, reopens its handle, optionally resets and initializes registers, and
 * opens app_form before closing the picker. has_been_closed decides whether closing the picker
 * ends the process.
 */
namespace HLSeditorver2;

using System;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public partial class nfs_hls_select : Form
{
    /// <summary>
    /// 0 for Japanese, 1 for English; passed to each controller and to app_form.
    /// </summary>
    private uint gui_lang;

    private int updating;

    private int strt_mky_43_form;
    /// <summary>
    /// Count of entries filled in the three arrays below, at most 24; entry i belongs to list item
    /// i.
    /// </summary>
    private byte board_cnt;
    private byte[] board_seq_list;
    private byte[] board_id_list;
    private byte[] board_type_list;
    private HLSB_TMP_CTRL usb_ctrl;

    private HLSB_TMP_CTRL nfs_ctrl;

    private HLSB_TMP_CTRL pci1_ctrl;

    private HLSB_TMP_CTRL pcie_ctrl;

    /// <summary>
    /// One PCI2 controller per chip (sel_chip 1 and 2); only the first is searched for boards.
    /// </summary>
    private HLSB_TMP_CTRL pci2_ctrl1;

    private HLSB_TMP_CTRL pci2_ctrl2;

    private HLSB_TMP_CTRL ram_ctrl;
    /// <summary>
    /// Becomes 1 once a board's main form is opened; while it is 0, closing or disposing this form
    /// ends the application.
    /// </summary>
    private int has_been_closed;

    private System.Windows.Forms.Timer rfsh_tm;
    private System.Windows.Forms.ListBox board_sel_list;
    private System.Windows.Forms.GroupBox lang_label;
    private System.Windows.Forms.RadioButton english_button;
    private System.Windows.Forms.RadioButton japan_button;
    private System.Windows.Forms.Label board_sel_label;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.Button sel_btn;
    private System.Windows.Forms.Label label1;
    private System.ComponentModel.IContainer components;

    public nfs_hls_select()
    {
        InitializeComponent();
        has_been_closed = 0;
        board_seq_list = new byte[24];
        board_id_list = new byte[24];
        board_type_list = new byte[24];
        japan_button.Checked = true;
        english_button.Checked = false;
        gui_lang = 0u;
        // The controllers are built here with gui_lang 0, and again whenever the language changes.
        init_all_ctrl();
        init_sel_form();
    }
    public void init_all_ctrl()
    {
        // Each call makes new controller objects carrying the current gui_lang, replacing the
        // earlier references.
        usb_ctrl = new HLSB_USB_CTRL(gui_lang);
        nfs_ctrl = new HLSB_NFS_CTRL(gui_lang);
        pci1_ctrl = new HLSB_PCI_CTRL(gui_lang);
        pcie_ctrl = new HLSB_PCIE_CTRL(gui_lang);
        pci2_ctrl1 = new HLSB_PCI2_CTRL(gui_lang);
        // Chip 1 uses register offset 0, chip 2 offset 2048.
        pci2_ctrl1.sel_chip(1);
        pci2_ctrl2 = new HLSB_PCI2_CTRL(gui_lang);
        pci2_ctrl2.sel_chip(2);
        ram_ctrl = new HLSB_RAM_CTRL(gui_lang);
    }
    /// <summary>
    /// Asks each family's controller for its boards, in the type order of add_nfs_cunet_form, and
    /// lists them, then TEST-MODE (type 5). List item i is entry i of the three arrays, so at most
    /// 24 boards are listed. The sequence number is the board's place in its family's search.
    /// </summary>
    public unsafe void init_sel_form()
    {
        // The array index becomes the board type, so this order must match the switches in
        // add_board_to_list and add_nfs_cunet_form; ram_ctrl at index 5 falls to their default
        // case.
        HLSB_TMP_CTRL[] ctrls = { usb_ctrl, nfs_ctrl, pci1_ctrl, pcie_ctrl, pci2_ctrl1, ram_ctrl };
        byte* ids = stackalloc byte[24];
        byte count;
        board_cnt = 0;
        for (byte type = 0; type < ctrls.Length; type++)
        {
            // Reset before each search so a controller that reports nothing adds no entries.
            count = 0;
            ctrls[type].board_chk(&count, ids);
            for (byte seq = 0; seq < count && board_cnt < 24; seq++)
            {
                board_seq_list[board_cnt] = seq;
                board_id_list[board_cnt] = ids[seq];
                board_type_list[board_cnt] = type;
                add_board_to_list(ids[seq].ToString(), type);
                board_cnt++;
            }
        }
    }
    public void add_board_to_list(string string_in, byte board_type)
    {
        string textToDisplay = null;
        switch (board_type)
        {
            case 0:
                textToDisplay = "HLS-36USB ID" + string_in;
                break;
            case 1:
                textToDisplay = "HLSB-36USB-NFS ID" + string_in;
                break;
            case 2:
                textToDisplay = "HLSB-36PCI1 ID" + string_in;
                break;
            case 3:
                textToDisplay = "HLSB-36PCIEXP ID" + string_in;
                break;
            case 4:
                textToDisplay = "HLSB-36PCI2 ID" + string_in;
                break;
            default:
                textToDisplay = "TEST-MODE ID" + string_in;
                break;
        }
        board_sel_list.Items.Add(textToDisplay);
    }
    public void add_nfs_cunet_form()
    {
        sel_form res = null;
        uint sel_num = 0;
        uint basic_type;
        app_form main_form = null;
        // With nothing selected it returns without touching globalsVal.
        if (board_sel_list.SelectedIndex == -1)
        {
            return;
        }
        sel_num = (uint)board_sel_list.SelectedIndex;
        uint board_id;
        int board_seq;
        board_seq = board_seq_list[sel_num];
        board_id = board_id_list[sel_num];
        basic_type = board_type_list[sel_num];
        // board_type holds the type index 0-5 set in init_sel_form.
        globalsVal.board_type = (byte)basic_type;
        switch (basic_type)
        {
            case 0:
                globalsVal.sel_ctrl = usb_ctrl;
                break;
            case 1:
                globalsVal.sel_ctrl = nfs_ctrl;
                break;
            case 2:
                globalsVal.sel_ctrl = pci1_ctrl;
                break;
            case 3:
                globalsVal.sel_ctrl = pcie_ctrl;
                break;
            case 4:
                globalsVal.sel_ctrl = pci2_ctrl1;
                // Only a PCI2 board sets sel_ctrl1 and sel_ctrl2; other types leave their previous
                // values.
                globalsVal.sel_ctrl1 = pci2_ctrl1;
                globalsVal.sel_ctrl2 = pci2_ctrl2;
                break;
            default:
                globalsVal.sel_ctrl = ram_ctrl;
                break;
        }
        // The sequence number must be set before init_hndl, which opens the board by it;
        // close_hndl first drops any handle left open.
        globalsVal.sel_ctrl.set_seq_id(board_seq);
        globalsVal.sel_ctrl.close_hndl();
        globalsVal.sel_ctrl.init_hndl();
        globalsVal.sel_ctrl.chk_envi();
        // gui_lang 1 asks in English, any other value in Japanese; an answer of 1 resets the board
        // and then initializes its registers.
        if (gui_lang == 1)
        {
            res = new sel_form("HLSeditor", "Do you initialize the application?\n(Initializes MKY36 registers and memories) ", "YES", "NO", 0);
            res.ShowDialog();
            if (res.result == 1)
            {
                globalsVal.sel_ctrl.rst_board();
                globalsVal.sel_ctrl.init_reg();
            }
        }
        else
        {
            res = new sel_form("HLSeditor", "アプリケーションの初期化を行いますか？\n(MKY36のレジスタとメモリを初期化します。) ", "はい", "いいえ", 0);
            res.ShowDialog();
            if (res.result == 1)
            {
                globalsVal.sel_ctrl.rst_board();
                globalsVal.sel_ctrl.init_reg();
            }
        }
        globalsVal.sel_ctrl.strt_net();
        has_been_closed = 1;
        main_form = new app_form(gui_lang, board_id);
        // res is assigned in both branches above, so the same answer decides whether chip 2 is
        // initialized; the editor starts on chip 1.
        if (basic_type == 4)
        {
            if (res.result == 1)
            {
                globalsVal.sel_ctrl2.init_reg();
            }
            main_form.set_chip(1);
        }
        main_form.Show();
        // Must be 1 before Close(), or nfs_hls_select_FormClosing would end the process.
        has_been_closed = 1;
        Close();
    }
    public void set_japanese()
    {
        board_sel_label.Text = "使用機器選択";
        lang_label.Text = "言語(Language)";
        sel_btn.Text = "画面表示";
    }
    public void set_english()
    {
        board_sel_label.Text = "Select board";
        lang_label.Text = "Language(言語)";
        sel_btn.Text = "Display";
    }
    /// <summary>
    /// Needs a selected item; with SelectedIndex -1 the array index throws.
    /// </summary>
    public byte get_board_sel_num()
    {
        byte board_num;
        board_num = board_id_list[board_sel_list.SelectedIndex];
        return board_num;
    }
    /// <summary>
    /// Called from Dispose(true); ends the application if no board form was opened.
    /// </summary>
    void release_resources()
    {
        if (components != null)
        {
            components.Dispose();
        }
        if (has_been_closed == 0)
        {
            Application.Exit();
        }
    }
    /// <summary>
    /// Lays out a five-row table: title, column header, board list, language group and button row.
    /// The button and a double-click on the list both call add_nfs_cunet_form, and the 10 s timer's
    /// Tick handler does nothing.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        rfsh_tm = new System.Windows.Forms.Timer(components);
        board_sel_list = new System.Windows.Forms.ListBox();
        lang_label = new System.Windows.Forms.GroupBox();
        english_button = new System.Windows.Forms.RadioButton();
        japan_button = new System.Windows.Forms.RadioButton();
        board_sel_label = new System.Windows.Forms.Label();
        tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
        sel_btn = new System.Windows.Forms.Button();
        label1 = new System.Windows.Forms.Label();
        lang_label.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        tableLayoutPanel2.SuspendLayout();
        SuspendLayout();
        // 
        // rfsh_tm
        // 
        rfsh_tm.Interval = 10000;
        rfsh_tm.Tick += new System.EventHandler(rfsh_tm_Tick);
        // 
        // board_sel_list
        // 
        board_sel_list.BackColor = System.Drawing.SystemColors.Window;
        board_sel_list.Dock = System.Windows.Forms.DockStyle.Fill;
        board_sel_list.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        board_sel_list.FormattingEnabled = true;
        board_sel_list.ItemHeight = 20;
        board_sel_list.Location = new System.Drawing.Point(18, 47);
        board_sel_list.Margin = new System.Windows.Forms.Padding(18, 3, 18, 3);
        board_sel_list.Name = "board_sel_list";
        board_sel_list.RightToLeft = System.Windows.Forms.RightToLeft.No;
        board_sel_list.Size = new System.Drawing.Size(197, 135);
        board_sel_list.TabIndex = 5;
        board_sel_list.DoubleClick += new System.EventHandler(board_sel_list_DoubleClick);
        // 
        // lang_label
        // 
        lang_label.Controls.Add(english_button);
        lang_label.Controls.Add(japan_button);
        lang_label.Dock = System.Windows.Forms.DockStyle.Fill;
        lang_label.Location = new System.Drawing.Point(3, 188);
        lang_label.Name = "lang_label";
        lang_label.Size = new System.Drawing.Size(227, 44);
        lang_label.TabIndex = 10;
        lang_label.TabStop = false;
        lang_label.Text = "言語(Language)";
        // 
        // english_button
        // 
        english_button.AutoSize = true;
        english_button.Location = new System.Drawing.Point(105, 20);
        english_button.Name = "english_button";
        english_button.Size = new System.Drawing.Size(59, 17);
        english_button.TabIndex = 1;
        english_button.Text = "English";
        english_button.UseVisualStyleBackColor = true;
        english_button.CheckedChanged += new System.EventHandler(english_button_CheckedChanged);
        // 
        // japan_button
        // 
        japan_button.AutoSize = true;
        japan_button.Checked = true;
        japan_button.Location = new System.Drawing.Point(15, 20);
        japan_button.Name = "japan_button";
        japan_button.Size = new System.Drawing.Size(61, 17);
        japan_button.TabIndex = 0;
        japan_button.TabStop = true;
        japan_button.Text = "日本語";
        japan_button.UseVisualStyleBackColor = true;
        japan_button.CheckedChanged += new System.EventHandler(japan_button_CheckedChanged);
        // 
        // board_sel_label
        // 
        board_sel_label.AutoSize = true;
        board_sel_label.Dock = System.Windows.Forms.DockStyle.Fill;
        board_sel_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        board_sel_label.Location = new System.Drawing.Point(3, 0);
        board_sel_label.Name = "board_sel_label";
        board_sel_label.Size = new System.Drawing.Size(227, 22);
        board_sel_label.TabIndex = 6;
        board_sel_label.Text = "使用機器選択";
        board_sel_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // tableLayoutPanel1
        // 
        tableLayoutPanel1.ColumnCount = 1;
        tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 4);
        tableLayoutPanel1.Controls.Add(board_sel_label, 0, 0);
        tableLayoutPanel1.Controls.Add(lang_label, 0, 3);
        tableLayoutPanel1.Controls.Add(board_sel_list, 0, 2);
        tableLayoutPanel1.Controls.Add(label1, 0, 1);
        tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 5;
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 18F));
        tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16F));
        tableLayoutPanel1.Size = new System.Drawing.Size(233, 282);
        tableLayoutPanel1.TabIndex = 11;
        // 
        // tableLayoutPanel2
        // 
        tableLayoutPanel2.ColumnCount = 2;
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tableLayoutPanel2.Controls.Add(sel_btn, 1, 0);
        tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        tableLayoutPanel2.Location = new System.Drawing.Point(3, 238);
        tableLayoutPanel2.Name = "tableLayoutPanel2";
        tableLayoutPanel2.RowCount = 1;
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 41F));
        tableLayoutPanel2.Size = new System.Drawing.Size(227, 41);
        tableLayoutPanel2.TabIndex = 2;
        // 
        // sel_btn
        // 
        sel_btn.BackColor = System.Drawing.Color.LightCyan;
        sel_btn.Dock = System.Windows.Forms.DockStyle.Right;
        sel_btn.FlatStyle = System.Windows.Forms.FlatStyle.System;
        sel_btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        sel_btn.ForeColor = System.Drawing.Color.Black;
        sel_btn.Location = new System.Drawing.Point(126, 3);
        sel_btn.Name = "sel_btn";
        sel_btn.Size = new System.Drawing.Size(98, 35);
        sel_btn.TabIndex = 7;
        sel_btn.Text = "画面表示";
        sel_btn.UseVisualStyleBackColor = false;
        sel_btn.Click += new System.EventHandler(sel_btn_Click);
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Dock = System.Windows.Forms.DockStyle.Fill;
        label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        label1.Location = new System.Drawing.Point(3, 22);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(227, 22);
        label1.TabIndex = 11;
        label1.Text = "    Board type                  ID";
        // 
        // nfs_hls_select
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(233, 282);
        Controls.Add(tableLayoutPanel1);
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new System.Drawing.Size(249, 320);
        Name = "nfs_hls_select";
        ShowIcon = false;
        Text = "HLSeditor";
        FormClosing += new System.Windows.Forms.FormClosingEventHandler(nfs_hls_select_FormClosing);
        lang_label.ResumeLayout(false);
        lang_label.PerformLayout();
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        tableLayoutPanel2.ResumeLayout(false);
        ResumeLayout(false);
    }
    private void sel_btn_Click(object sender, EventArgs e)
    {
        add_nfs_cunet_form();
    }
    /// <summary>
    /// Runs whenever Checked changes either way, since it never reads japan_button.Checked; it
    /// relabels the form, sets gui_lang 0 and rebuilds the controllers.
    /// </summary>
    private void japan_button_CheckedChanged(object sender, EventArgs e)
    {
        set_japanese();
        gui_lang = 0u;
        init_all_ctrl();
    }
    /// <summary>
    /// Same steps for English, with gui_lang 1.
    /// </summary>
    private void english_button_CheckedChanged(object sender, EventArgs e)
    {
        set_english();
        gui_lang = 1u;
        init_all_ctrl();
    }
    private void board_sel_list_DoubleClick(object sender, EventArgs e)
    {
        add_nfs_cunet_form();
    }
    private void rfsh_tm_Tick(object sender, EventArgs e)
    {
    }
    private void nfs_hls_select_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Closing the picker without opening a board quits the whole application. The process is
        // ended here: Application.Exit would close this form again, and Main's Application.Run
        // would go on with no window.
        if (has_been_closed == 0)
        {
            Environment.Exit(0);
        }
    }
    /// <summary>
    /// disposing is true for an explicit Dispose call. base.Dispose runs in the finally block even
    /// if release_resources throws.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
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
        }
        else
        {
            base.Dispose(false);
        }
    }
}
