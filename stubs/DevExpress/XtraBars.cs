// 替身（stand-in）：代替商业套件 DevExpress.XtraBars，只写 ToolBar 与示例调用的成员，建在 Windows Forms 的 ToolStrip 上。
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
    }

    /// <summary>条目编号的分配者</summary>
    public class BarManager : Component
    {
        private int FLastId = 0;
        public int GetNewItemId() { return ++FLastId; }
    }

    /// <summary>条目的链接：把条目放上工具条或下拉菜单，分组时先放一条分隔线</summary>
    public class BarItemLinkCollection
    {
        private readonly ToolStripItemCollection FItems;
        public BarItemLinkCollection(ToolStripItemCollection items) { FItems = items; }
        public void Add(BarItem item) { Add(item, false); }
        public void Add(BarItem item, bool beginGroup)
        {
            if (beginGroup) FItems.Add(new ToolStripSeparator());
            FItems.Add(item.StripItem);
        }
    }

    /// <summary>工具条：宿主停靠在窗体上的 ToolStrip</summary>
    public class Bar : ToolStrip
    {
        //条目多时折行，全部可见
        public Bar() { ItemLinks = new BarItemLinkCollection(Items); LayoutStyle = ToolStripLayoutStyle.Flow; }
        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; private set; }
    }

    /// <summary>条目：背后是一个带着同名 Name 的 ToolStripItem</summary>
    public abstract class BarItem
    {
        private BarItemVisibility FVisibility = BarItemVisibility.Always;
        protected BarItem(ToolStripItem stripItem)
        {
            StripItem = stripItem;
            StripItem.Click += (sender, e) =>
            {
                if (Enabled && FVisibility == BarItemVisibility.Always && ItemClick != null) ItemClick(this, new ItemClickEventArgs(this));
            };
        }
        public ToolStripItem StripItem { get; private set; }
        public event ItemClickEventHandler ItemClick;
        public int Id { get; set; }
        public object Tag { get; set; }
        public string Name { get { return StripItem.Name; } set { StripItem.Name = value; } }
        public string Caption { get { return StripItem.Text; } set { StripItem.Text = value; } }
        public string Hint { get { return StripItem.ToolTipText; } set { StripItem.ToolTipText = value; } }
        public Image Glyph { get { return StripItem.Image; } set { StripItem.Image = value; } }
        public bool Enabled { get { return StripItem.Enabled; } set { StripItem.Enabled = value; } }
        public BarItemVisibility Visibility
        {
            get { return FVisibility; }
            set { FVisibility = value; StripItem.Visible = value == BarItemVisibility.Always; }
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() : base(new ToolStripButton()) { }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItem() : base(new ToolStripLabel()) { }
        public DevExpress.XtraEditors.Controls.BorderStyles Border { get; set; }
    }

    /// <summary>编辑条目：一个文本框，EditValue 即其文字</summary>
    public class BarEditItem : BarItem
    {
        public BarEditItem() : base(new ToolStripTextBox { AutoSize = false, Width = 40 })
        {
            StripItem.TextChanged += (sender, e) => { if (EditValueChanged != null) EditValueChanged(this, e); };
        }
        /// <summary>
        /// This is only stored here. In DevExpress, the repository item decides which editor the
        /// item shows.
        /// </summary>
        public DevExpress.XtraEditors.Repository.RepositoryItem Edit { get; set; }
        /// <summary>
        /// This returns the text box's string, whatever was assigned, whereas DevExpress keeps the
        /// assigned object with its own type.
        /// </summary>
        public object EditValue { get { return StripItem.Text; } set { StripItem.Text = Convert.ToString(value); } }
        public event EventHandler EditValueChanged;
    }

    /// <summary>下拉菜单：ItemLinks 填充其菜单</summary>
    public class BarSubItem : BarItem
    {
        public BarSubItem() : base(new ToolStripDropDownButton())
        {
            ItemLinks = new BarItemLinkCollection(((ToolStripDropDownButton)StripItem).DropDownItems);
        }
        public BarItemLinkCollection ItemLinks { get; private set; }
    }
}
