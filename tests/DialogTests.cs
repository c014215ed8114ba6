/*
 * Drives nfs_hls_select and sel_form through the Ui helpers: it reads private fields by name, and
 * it arranges an answer to each modal dialog before pressing the button that opens it.
 */
using System.Linq;
using System.Windows.Forms;
using HLSeditorver2;
using Xunit;

/// <summary>
/// The start: the board picker and the question dialog.
/// </summary>
public class DialogTests
{
    [Fact]
    public void The_picker_lists_every_board_the_drivers_find_then_test_mode()
    {
        var picker = new nfs_hls_select();
        // Ui.Field fetches a private field by its name.
        ListBox list = Ui.Field<ListBox>(picker, "board_sel_list");

        Assert.Equal(new[] { "HLS-36USB ID1", "HLSB-36USB-NFS ID2", "HLSB-36PCI1 ID3", "HLSB-36PCIEXP ID4", "HLSB-36PCI2 ID5", "TEST-MODE ID1" },
            list.Items.Cast<string>());
        // The three lists are compared only over the six listed entries. Each list has one byte
        // per entry at the same index.
        Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, Ui.Field<byte[]>(picker, "board_type_list").Take(6));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 1 }, Ui.Field<byte[]>(picker, "board_id_list").Take(6));
        Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0 }, Ui.Field<byte[]>(picker, "board_seq_list").Take(6));
    }

    [Fact]
    public void English_relabels_the_picker_and_Display_without_a_selection_does_nothing()
    {
        var picker = new nfs_hls_select();
        Ui.Field<RadioButton>(picker, "english_button").Checked = true;
        // Cleared so that Assert.Null shows that Display opened no board.
        globalsVal.sel_ctrl = null;

        Ui.Press(picker, "sel_btn");

        Assert.Equal("Display", Ui.Field<Button>(picker, "sel_btn").Text);
        Assert.Equal("Select board", Ui.Field<Label>(picker, "board_sel_label").Text);
        Assert.Null(globalsVal.sel_ctrl);
    }

    [Theory]
    [InlineData(0, "HLSeditor for HLS-36USB [ID = 1]")]
    [InlineData(1, "HLSeditor for HLSB-36USB-NFS [ID = 2]")]
    [InlineData(2, "HLSeditor for HLSB-36PCI1 [ID = 3]")]
    [InlineData(3, "HLSeditor for HLSB-36PCIEXP [ID = 4]")]
    [InlineData(4, "HLSeditor for HLSB-36PCI2 [ID = 5]")]
    [InlineData(5, "HLSeditor for TEST Mode [ID = 1]")]
    public void Each_entry_opens_its_board_in_the_main_window(int entry, string title)
    {
        var picker = new nfs_hls_select();
        Ui.Field<ListBox>(picker, "board_sel_list").SelectedIndex = entry;

        // The answer is arranged before the press because the question is modal. Answering with
        // no_but skips the initialisation.
        Ui.Answer<sel_form>("no_but");
        Ui.Press(picker, "sel_btn");

        // Last, because windows opened by earlier tests are still open.
        app_form main = Application.OpenForms.OfType<app_form>().Last();
        Assert.Equal(title, main.Text);
        // board_msg is the title up to " [", for example "HLSeditor for TEST Mode".
        Assert.Equal(title.Substring(0, title.IndexOf(" [")), globalsVal.sel_ctrl.board_msg);
        Assert.Equal(0x0013, ControllerTests.Read(globalsVal.sel_ctrl, 0x58E));
    }

    [Theory]
    [InlineData("yes_but", 0)]
    [InlineData("no_but", 0x1234)]
    public void YES_to_initialise_clears_the_board_before_the_main_window_opens(string answer, int word)
    {
        var picker = new nfs_hls_select();
        // ram_ctrl is the controller behind entry 5, TEST-MODE, so this word is already on the
        // board before the question is asked.
        Ui.Field<HLSB_TMP_CTRL>(picker, "ram_ctrl").wr_word(0x10, 0x1234);
        Ui.Field<ListBox>(picker, "board_sel_list").SelectedIndex = 5;

        Ui.Answer<sel_form>(answer);
        Ui.Press(picker, "sel_btn");

        // YES clears the word to 0, and NO leaves 1234h.
        Assert.Equal(word, ControllerTests.Read(globalsVal.sel_ctrl, 0x10));
    }

    [Theory]
    [InlineData(0, "yes_but", 1)]
    [InlineData(0, "no_but", 0)]
    [InlineData(1, "yes_but", 1)]
    public void The_dialog_result_is_1_only_for_the_first_button(int mode, string button, int result)
    {
        var dialog = new sel_form("HLSeditor", "Access not permitted.", "YES", "NO", mode);

        bool second = false;
        // The callback records whether the second button is visible while the dialog is showing,
        // then presses the chosen button.
        Ui.Answer<sel_form>(button, shown => second = shown.Controls["no_but"].Visible);
        dialog.ShowDialog();

        Assert.Equal(result, dialog.result);
        Assert.Equal(mode == 0, second);
    }
}
