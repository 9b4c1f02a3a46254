// Stand-in for DevExpress (not served by any registry): XtraBars toolbars and popup menus shown as WinForms tool strips.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;

namespace DevExpress.XtraBars
{
    /// <summary>
    /// When a bar item is shown.
    /// </summary>
    public enum BarItemVisibility
    {
        Always,
        Never,
        OnlyInCustomizing,
        OnlyInRuntime
    }

    /// <summary>
    /// How a bar item link is painted.
    /// </summary>
    public enum BarItemPaintStyle
    {
        Standard,
        Caption,
        CaptionInMenu,
        CaptionGlyph
    }

    /// <summary>
    /// Which link settings override the item's.
    /// </summary>
    [Flags]
    public enum BarLinkUserDefines
    {
        None = 0,
        Caption = 1,
        Glyph = 2,
        PaintStyle = 4,
        Width = 8
    }

    /// <summary>
    /// Where a bar may be docked.
    /// </summary>
    [Flags]
    public enum BarCanDockStyle
    {
        Floating = 1,
        Left = 2,
        Top = 4,
        Right = 8,
        Bottom = 16,
        Standalone = 32,
        All = 63
    }

    /// <summary>
    /// Where a bar is docked.
    /// </summary>
    public enum BarDockStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Standalone
    }

    /// <summary>
    /// Kinds of bar buttons.
    /// </summary>
    public enum BarButtonStyle
    {
        Default,
        Check,
        DropDown,
        CheckDropDown
    }

    /// <summary>
    /// How a check item shows its state.
    /// </summary>
    public enum BarCheckStyles
    {
        Standard,
        Radio
    }

    /// <summary>
    /// Handles a click on a bar item.
    /// </summary>
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// The clicked bar item and its link.
    /// </summary>
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }

        public BarItemLink Link { get; }
    }

    /// <summary>
    /// A category of bar items (kept as a setting).
    /// </summary>
    public class BarManagerCategory
    {
        public BarManagerCategory(string name, Guid guid)
        {
            Name = name;
            Guid = guid;
        }

        public string Name { get; }

        public Guid Guid { get; }
    }

    /// <summary>
    /// Options of a bar (kept as settings).
    /// </summary>
    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;

        public bool DisableClose { get; set; }

        public bool DisableCustomization { get; set; }

        public bool UseWholeRow { get; set; }
    }

    /// <summary>
    /// A link of a bar item in a bar or popup menu.
    /// </summary>
    public class LinkPersistInfo
    {
        private BarItemLink m_link;

        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        /// <summary>
        /// A link with its own settings (accepted; the item's settings are shown).
        /// </summary>
        public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool mostRecentlyUsed, bool visible, int width, string keyTip, BarItemPaintStyle paintStyle) : this(item)
        {
        }

        public BarItem Item { get; }

        internal BarItemLink Link => m_link ?? (m_link = Item.CreateLink());
    }

    /// <summary>
    /// A bar item placed in a bar or popup menu.
    /// </summary>
    public class BarItemLink
    {
        internal BarItemLink(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; }
    }

    /// <summary>
    /// A check item placed in a bar or popup menu.
    /// </summary>
    public class BarCheckItemLink : BarItemLink
    {
        internal BarCheckItemLink(BarCheckItem item) : base(item)
        {
        }

        public new BarCheckItem Item => (BarCheckItem)base.Item;
    }

    /// <summary>
    /// Image settings of a bar item.
    /// </summary>
    public class BarItemImageOptions
    {
        private readonly BarItem m_item;

        internal BarItemImageOptions(BarItem item)
        {
            m_item = item;
        }

        public int ImageIndex
        {
            get => m_item.ImageIndex;
            set => m_item.ImageIndex = value;
        }
    }

    /// <summary>
    /// A command of the bars; every tool strip item showing it follows its settings.
    /// </summary>
    public class BarItem : Component
    {
        private readonly List<ToolStripItem> m_views = new List<ToolStripItem>();
        private string m_caption = string.Empty;
        private string m_hint = string.Empty;
        private BarItemVisibility m_visibility;
        private int m_imageIndex = -1;
        private bool m_enabled = true;

        public BarItem()
        {
            ImageOptions = new BarItemImageOptions(this);
        }

        public event ItemClickEventHandler ItemClick;

        public BarManager Manager { get; internal set; }

        public BarItemImageOptions ImageOptions { get; }

        public string Name { get; set; }

        public int Id { get; set; }

        public Guid CategoryGuid { get; set; }

        public object Tag { get; set; }

        public string Caption
        {
            get => m_caption;
            set
            {
                m_caption = value ?? string.Empty;
                UpdateViews();
            }
        }

        public string Hint
        {
            get => m_hint;
            set
            {
                m_hint = value ?? string.Empty;
                UpdateViews();
            }
        }

        public BarItemVisibility Visibility
        {
            get => m_visibility;
            set
            {
                m_visibility = value;
                UpdateViews();
            }
        }

        public int ImageIndex
        {
            get => m_imageIndex;
            set
            {
                m_imageIndex = value;
                UpdateViews();
            }
        }

        public bool Enabled
        {
            get => m_enabled;
            set
            {
                m_enabled = value;
                UpdateViews();
            }
        }

        internal virtual BarItemLink CreateLink()
        {
            return new BarItemLink(this);
        }

        internal ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            var view = CreateViewCore(link, inMenu);
            m_views.Add(view);
            UpdateView(view);
            return view;
        }

        internal virtual ToolStripItem CreateViewCore(BarItemLink link, bool inMenu)
        {
            var view = inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            view.Click += (sender, e) => OnClick(link);
            return view;
        }

        internal virtual void OnClick(BarItemLink link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }

        internal void UpdateViews()
        {
            foreach (var view in m_views)
            {
                UpdateView(view);
            }
        }

        internal virtual void UpdateView(ToolStripItem view)
        {
            view.Text = Caption;
            view.ToolTipText = Hint;
            view.Enabled = Enabled;
            view.Visible = Visibility == BarItemVisibility.Always || Visibility == BarItemVisibility.OnlyInRuntime;
            view.Image = Manager?.GetImage(ImageIndex);
            view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
        }
    }

    /// <summary>
    /// A button of the bars; with ButtonStyle DropDown it drops down its PopupMenu.
    /// </summary>
    public class BarButtonItem : BarItem
    {
        public BarButtonStyle ButtonStyle { get; set; }

        public PopupMenu DropDownControl { get; set; }

        public bool ActAsDropDown { get; set; }

        internal override ToolStripItem CreateViewCore(BarItemLink link, bool inMenu)
        {
            // Check and CheckDropDown styles give a plain button that does not stay pressed,
            // unlike DevExpress, where a Check button toggles its down state.
            if (ButtonStyle != BarButtonStyle.DropDown || DropDownControl == null)
            {
                return base.CreateViewCore(link, inMenu);
            }

            // The drop-down view gets no Click handler, so ItemClick is not raised and
            // ActAsDropDown is not read; in DevExpress, clicking a DropDown button whose
            // ActAsDropDown is false raises ItemClick.
            var view = inMenu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();

            foreach (var sub in DropDownControl.ItemLinks)
            {
                view.DropDownItems.Add(sub.Item.CreateView(sub, true));
            }

            return view;
        }
    }

    /// <summary>
    /// A check button of the bars; check items of one GroupIndex behave as radio buttons.
    /// </summary>
    public class BarCheckItem : BarItem
    {
        private bool m_checked;

        public event ItemClickEventHandler CheckedChanged;

        public BarCheckStyles CheckStyle { get; set; }

        public int GroupIndex { get; set; }

        public bool Checked
        {
            get => m_checked;
            set
            {
                if (m_checked == value)
                {
                    return;
                }

                m_checked = value;
                if (value && GroupIndex != 0 && Manager != null)
                {
                    foreach (var other in Manager.Items.OfType<BarCheckItem>())
                    {
                        if (other != this && other.GroupIndex == GroupIndex)
                        {
                            other.Checked = false;
                        }
                    }
                }

                UpdateViews();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        internal override BarItemLink CreateLink()
        {
            return new BarCheckItemLink(this);
        }

        internal override void OnClick(BarItemLink link)
        {
            Checked = GroupIndex != 0 || !Checked;
            base.OnClick(link);
        }

        internal override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            if (view is ToolStripButton button)
            {
                button.Checked = Checked;
            }
            else if (view is ToolStripMenuItem menuItem)
            {
                menuItem.Checked = Checked;
            }
        }
    }

    /// <summary>
    /// A toolbar; the BarManager shows it as a tool strip in the dock control of its DockStyle.
    /// </summary>
    public class Bar
    {
        public string BarName { get; set; }

        public string Text { get; set; }

        public BarCanDockStyle CanDockStyle { get; set; }

        public int DockCol { get; set; }

        public int DockRow { get; set; }

        public BarDockStyle DockStyle { get; set; }

        public Point FloatLocation { get; set; }

        public DXCollection<LinkPersistInfo> LinksPersistInfo { get; } = new DXCollection<LinkPersistInfo>();

        public BarOptions OptionsBar { get; } = new BarOptions();

        internal ToolStrip CreateToolStrip()
        {
            var strip = new ToolStrip { Name = BarName, Text = Text, GripStyle = ToolStripGripStyle.Hidden };
            foreach (var info in LinksPersistInfo)
            {
                strip.Items.Add(info.Item.CreateView(info.Link, false));
            }

            return strip;
        }
    }

    /// <summary>
    /// A popup menu of bar items.
    /// </summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu()
        {
        }

        public PopupMenu(IContainer container)
        {
            container?.Add(this);
        }

        public DXCollection<LinkPersistInfo> LinksPersistInfo { get; } = new DXCollection<LinkPersistInfo>();

        public BarManager Manager { get; set; }

        public string Name { get; set; }

        public IList<BarItemLink> ItemLinks => LinksPersistInfo.Select(info => info.Link).ToList();

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// The area along one side of the form where bars are docked.
    /// </summary>
    public class BarDockControl : Control
    {
        private BarManager m_manager;

        public BarManager Manager
        {
            get => m_manager;
            set
            {
                m_manager = value;
                if (value != null && !value.DockControls.Contains(this))
                {
                    value.DockControls.Add(this);
                }
            }
        }

        internal void AddBar(ToolStrip strip)
        {
            var vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
            strip.Dock = vertical ? DockStyle.Left : DockStyle.Top;
            if (vertical)
            {
                strip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            }

            Controls.Add(strip);
            var strips = Controls.Cast<Control>();
            if (vertical)
            {
                Width = strips.Sum(c => c.PreferredSize.Width);
            }
            else
            {
                Height = strips.Sum(c => c.PreferredSize.Height);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            m_manager?.EnsureBars();
        }
    }

    /// <summary>
    /// Holds the bars and items of a form and shows each bar in its dock control.
    /// </summary>
    public class BarManager : Component, ISupportInitialize
    {
        private object m_images;
        private bool m_initializing;
        private bool m_built;

        public BarManager()
        {
            Items = new DXCollection<BarItem>(item => item.Manager = this);
        }

        public BarManager(IContainer container) : this()
        {
            container?.Add(this);
        }

        public DXCollection<Bar> Bars { get; } = new DXCollection<Bar>();

        public DXCollection<BarManagerCategory> Categories { get; } = new DXCollection<BarManagerCategory>();

        public DXCollection<BarDockControl> DockControls { get; } = new DXCollection<BarDockControl>();

        public DXCollection<BarItem> Items { get; }

        public DockManager DockManager { get; set; }

        public Control Form { get; set; }

        public int MaxItemId { get; set; }

        /// <summary>
        /// The images of the items (an ImageList).
        /// </summary>
        public object Images
        {
            get => m_images;
            set
            {
                m_images = value;
                foreach (var item in Items)
                {
                    item.UpdateViews();
                }
            }
        }

        void ISupportInitialize.BeginInit()
        {
            m_initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            m_initializing = false;
            EnsureBars();
        }

        internal Image GetImage(int index)
        {
            var list = m_images as ImageList;
            // Only a WinForms ImageList yields images in this stub; DevExpress also takes its own
            // image collections here.
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }

        internal void EnsureBars()
        {
            if (m_built || m_initializing)
            {
                return;
            }

            // After the first build, bars and links added later are not shown, unlike DevExpress,
            // which updates its bars as they change.
            m_built = true;
            // Bars are laid out in collection order, and DockRow and DockCol are not read, unlike
            // DevExpress, which places each bar by them.
            foreach (var bar in Bars)
            {
                var dock = DockControls.FirstOrDefault(d => d.Dock == ToDockStyle(bar.DockStyle));
                dock?.AddBar(bar.CreateToolStrip());
            }
        }

        private static DockStyle? ToDockStyle(BarDockStyle style)
        {
            switch (style)
            {
                case BarDockStyle.Top:
                    return DockStyle.Top;
                case BarDockStyle.Bottom:
                    return DockStyle.Bottom;
                case BarDockStyle.Left:
                    return DockStyle.Left;
                case BarDockStyle.Right:
                    return DockStyle.Right;
                default:
                    // Floating and standalone bars get no tool strip in this stub, while
                    // DevExpress shows a floating bar at FloatLocation.
                    return null;
            }
        }
    }
}

namespace DevExpress.XtraBars.Docking
{
    /// <summary>
    /// Options of the dock panels (kept as settings).
    /// </summary>
    public class DockingOptions
    {
        public bool FloatOnDblClick { get; set; } = true;

        public bool ShowAutoHideButton { get; set; } = true;

        public bool ShowCloseButton { get; set; } = true;

        public bool ShowMaximizeButton { get; set; } = true;
    }

    /// <summary>
    /// Manager of dock panels; the module has none, so it only keeps its settings.
    /// </summary>
    public class DockManager : Component, ISupportInitialize
    {
        public DockManager()
        {
        }

        public DockManager(IContainer container)
        {
            container?.Add(this);
        }

        public DockingOptions DockingOptions { get; } = new DockingOptions();

        public Control Form { get; set; }

        public BarManager MenuManager { get; set; }

        public DXCollection<string> TopZIndexControls { get; } = new DXCollection<string>();

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
