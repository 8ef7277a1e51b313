// STAND-IN for DevComponents DotNetBar, a commercial control suite that no registry here serves.
// Each type is a thin subclass of the Windows Forms control it stands for, with only the members that
// the elteMex window and its designer code use.
using System.Windows.Forms;
using DevComponents.Editors;

namespace DevComponents.DotNetBar
{
    /// <summary>Toolbar: a ToolStrip whose Items hold ButtonItem and LabelItem.</summary>
    public class Bar : ToolStrip { }

    public class ButtonItem : ToolStripButton { }

    public class LabelItem : ToolStripLabel { }

    /// <summary>Tab strip: a TabControl whose pages are SuperTabItem, each holding one SuperTabControlPanel.</summary>
    public class SuperTabControl : TabControl { }

    public class SuperTabItem : TabPage { }

    public class SuperTabControlPanel : Panel { }

    public class LabelX : Label { }

    public class ButtonX : Button { }

    public enum eTaskDialogIcon { None, Information, Accept, Stop, Shield, ShieldOk, ShieldStop }

    public enum eTaskDialogButton { Ok, OkCancel }

    /// <summary>Shows its text in a modal message box.</summary>
    public class TaskDialog
    {
        /// <summary>When set (as tests do), receives the header and text instead of the modal message box.</summary>
        public static System.Action<string, string> Answer;

        public static DialogResult Show(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons)
        {
            if (Answer != null)
            {
                Answer(header, text);
                return DialogResult.OK;
            }
            return MessageBox.Show(text, header, buttons == eTaskDialogButton.Ok ? MessageBoxButtons.OK : MessageBoxButtons.OKCancel,
                icon == eTaskDialogIcon.Stop || icon == eTaskDialogIcon.ShieldStop ? MessageBoxIcon.Error : MessageBoxIcon.Information);
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class GroupPanel : GroupBox { }

    public class CheckBoxX : CheckBox { }

    public class ComboBoxEx : ComboBox { }

    public class ComboTree : ComboBox { }

    public class DataGridViewX : DataGridView { }

    /// <summary>Text box with two optional custom buttons.</summary>
    public class TextBoxX : TextBox
    {
        private readonly InputButtonSettings buttonCustom = new InputButtonSettings();
        private readonly InputButtonSettings buttonCustom2 = new InputButtonSettings();

        public InputButtonSettings ButtonCustom { get { return buttonCustom; } }

        public InputButtonSettings ButtonCustom2 { get { return buttonCustom2; } }
    }
}

namespace DevComponents.Editors
{
    public class InputButtonSettings
    {
        public bool Visible { get; set; }

        public bool Enabled { get; set; }
    }

    /// <summary>An entry of ComboBoxEx, shown by its Text.</summary>
    public class ComboItem
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class IntegerInput : NumericUpDown { }

    public class DoubleInput : NumericUpDown { }
}

namespace DevComponents.Editors.DateTimeAdv
{
    public class DateTimeInput : DateTimePicker
    {
        public DateTimeInput()
        {
            Format = DateTimePickerFormat.Custom;
            CustomFormat = "yyyy-MM-dd";
        }
    }
}
