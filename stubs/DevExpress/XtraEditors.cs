// 替身（stand-in）：代替商业套件 DevExpress.XtraEditors，只写 ToolBar 调用的成员。
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form { }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem { }
    public class RepositoryItemTextEdit : RepositoryItem { }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Only Default and NoBorder exist here, while DevExpress's BorderStyles also offers styles
    /// such as Simple and Flat.
    /// </summary>
    public enum BorderStyles { Default, NoBorder }
}
