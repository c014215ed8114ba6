using System.Reflection;
using System.Windows.Forms;
using HLSeditorver2;

/// <summary>
/// What a user does in the tests: answering the next modal window, typing into a grid cell,
/// pressing a form's button.
/// </summary>
internal static class Ui
{
    /// <summary>
    /// Once a modal T shows, hands it to seen, then presses its button named button (sel_form:
    /// yes_but or no_but; version_form: ok_but).
    /// </summary>
    internal static void Answer<T>(string button, System.Action<T> seen = null) where T : Form
    {
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form is T && form.Visible)
                {
                    timer.Dispose();
                    seen?.Invoke((T)form);
                    Click((Button)form.Controls[button]);
                    return;
                }
            }
        };
        timer.Start();
    }

    internal static T Field<T>(object obj, string name)
    {
        return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(obj);
    }

    internal static void Press(object form, string button)
    {
        Click(Field<Button>(form, button));
    }

    /// <summary>
    /// A click, also on a window that is not on the screen.
    /// </summary>
    internal static void Click(Button button)
    {
        typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { System.EventArgs.Empty });
    }

    internal static void Type(DataGridView grid, int row, int column, string text)
    {
        grid.CurrentCell = grid.Rows[row].Cells[column];
        grid.BeginEdit(true);
        // The text box takes no key past its MaxLength, as when a user types.
        var box = (TextBox)grid.EditingControl;
        box.Text = text.Substring(0, System.Math.Min(text.Length, box.MaxLength));
        grid.EndEdit();
    }

    internal static string Cell(DataGridView grid, int row, int column)
    {
        return (string)grid.Rows[row].Cells[column].Value;
    }

    /// <summary>
    /// The main window as the picker builds it, on the given board, after its first refresh.
    /// </summary>
    internal static app_form Main(HLSB_TMP_CTRL ctrl, uint gui_lang = 0)
    {
        globalsVal.sel_ctrl = ControllerTests.Open(ctrl);
        var main = new app_form(gui_lang, 1);
        Module1.updateData(main);
        return main;
    }
}
