// Stand-in for the DevExpress grid controls (DevExpress.XtraEditors): the form base class and
// the grid's embedded navigator, only the members the program uses.
namespace DevExpress.XtraEditors
{
    /// <summary>The DevExpress form: a plain Windows Forms form here.</summary>
    public class XtraForm : System.Windows.Forms.Form { }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>The record navigator a grid embeds; it keeps its margin only.</summary>
    public class ControlNavigator
    {
        public System.Windows.Forms.Padding Margin { get; set; }
    }
}

namespace DevExpress.Utils
{
    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>How a column shows its values: FormatString applies when FormatType is not None.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;
    }
}
