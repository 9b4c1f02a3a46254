// Stand-in for DevExpress (not served by any registry): XtraTreeList shown as the rows of a WinForms details list view.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// When the editor buttons of the cells are shown (kept as a setting).
    /// </summary>
    public enum ShowButtonModeEnum
    {
        Default,
        ShowAlways,
        ShowForFocusedRow,
        ShowOnlyInEditor
    }

    /// <summary>
    /// Behaviour options (kept as settings).
    /// </summary>
    public class TreeListOptionsBehavior
    {
        /// <summary>
        /// Editable is only stored, and the rows of the list view can't be edited. In DevExpress
        /// TreeList, Editable set to true lets the user edit cells in place.
        /// </summary>
        public bool Editable { get; set; } = true;

        public bool ImmediateEditor { get; set; } = true;
    }

    /// <summary>
    /// Drag and drop options (kept as settings).
    /// </summary>
    public class TreeListOptionsDragAndDrop
    {
        public bool ExpandNodeOnDrag { get; set; } = true;
    }

    /// <summary>
    /// Menu options (kept as settings).
    /// </summary>
    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;

        public bool EnableFooterMenu { get; set; } = true;
    }

    /// <summary>
    /// Selection options (kept as settings).
    /// </summary>
    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    /// <summary>
    /// View options (kept as settings).
    /// </summary>
    public class TreeListOptionsView
    {
        public bool ShowButtons { get; set; } = true;

        public bool ShowIndicator { get; set; } = true;

        public bool ShowRoot { get; set; } = true;
    }

    /// <summary>
    /// A list of nodes shown as rows of the visible columns (ordered by VisibleIndex); clicking a row focuses its node.
    /// </summary>
    public class TreeList : Control, ISupportInitialize
    {
        private readonly ListView m_view;
        private readonly List<TreeListNode> m_nodes = new List<TreeListNode>();
        private TreeListNode m_focusedNode;
        private bool m_initializing;

        public TreeList()
        {
            m_view = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = false,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            // Selecting a row only stores its node as the focused node. This stub has no
            // FocusedNodeChanged event, unlike DevExpress TreeList, which raises one whenever the
            // focused node changes.
            m_view.SelectedIndexChanged += (sender, e) =>
            {
                if (m_view.SelectedItems.Count > 0)
                {
                    m_focusedNode = (TreeListNode)m_view.SelectedItems[0].Tag;
                }
            };
            Controls.Add(m_view);
            Columns = new DXCollection<TreeListColumn>(column =>
            {
                column.TreeList = this;
                RefreshView();
            });
            Nodes = m_nodes.AsReadOnly();
        }

        public DXCollection<TreeListColumn> Columns { get; }

        public IList<TreeListNode> Nodes { get; }

        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();

        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();

        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();

        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();

        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();

        public ShowButtonModeEnum ShowButtonMode { get; set; }

        public TreeListNode FocusedNode
        {
            get => m_focusedNode;
            set
            {
                m_focusedNode = value;
                foreach (ListViewItem item in m_view.Items)
                {
                    item.Selected = item.Tag == value;
                    if (item.Selected)
                    {
                        item.Focused = true;
                        item.EnsureVisible();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a node holding the values in column order (nodes are shown as a flat list).
        /// </summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId)
        {
            // parentNodeId is ignored, so every node becomes a top-level row whose Id is its
            // position in m_nodes, and no tree is built. DevExpress TreeList puts the new node
            // under the node with that Id, or at the root for -1.
            var node = new TreeListNode(this, m_nodes.Count, (object[])nodeData);
            m_nodes.Add(node);
            m_view.Items.Add(CreateItem(node, VisibleColumns()));
            return node;
        }

        public void ClearNodes()
        {
            m_nodes.Clear();
            m_focusedNode = null;
            m_view.Items.Clear();
        }

        void ISupportInitialize.BeginInit()
        {
            m_initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            m_initializing = false;
            RefreshView();
        }

        internal void RefreshView()
        {
            if (m_initializing)
            {
                return;
            }

            var columns = VisibleColumns();
            m_view.BeginUpdate();
            m_view.Items.Clear();
            m_view.Columns.Clear();
            foreach (var column in columns)
            {
                m_view.Columns.Add(string.IsNullOrEmpty(column.Caption) ? column.FieldName : column.Caption, column.Width);
            }

            foreach (var node in m_nodes)
            {
                m_view.Items.Add(CreateItem(node, columns));
            }

            FocusedNode = m_focusedNode;
            m_view.EndUpdate();
        }

        private List<TreeListColumn> VisibleColumns()
        {
            return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
        }

        private static ListViewItem CreateItem(TreeListNode node, List<TreeListColumn> columns)
        {
            var texts = columns.Select(c => Convert.ToString(node[c])).ToArray();
            return new ListViewItem(texts.Length > 0 ? texts : new[] { string.Empty }) { Tag = node };
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>
    /// A column of a TreeList; hidden until Visible is set.
    /// </summary>
    public class TreeListColumn
    {
        private string m_caption = string.Empty;
        private bool m_visible;
        private int m_visibleIndex = -1;
        private int m_width = 75;

        public TreeList TreeList { get; internal set; }

        public string FieldName { get; set; } = string.Empty;

        public string Name { get; set; }

        public string Caption
        {
            get => m_caption;
            set
            {
                m_caption = value;
                TreeList?.RefreshView();
            }
        }

        public bool Visible
        {
            get => m_visible;
            set
            {
                m_visible = value;
                TreeList?.RefreshView();
            }
        }

        public int VisibleIndex
        {
            get => m_visibleIndex;
            set
            {
                m_visibleIndex = value;
                TreeList?.RefreshView();
            }
        }

        public int Width
        {
            get => m_width;
            set
            {
                m_width = value;
                TreeList?.RefreshView();
            }
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>
    /// A row of a TreeList holding one value per column.
    /// </summary>
    public class TreeListNode
    {
        private readonly object[] m_values;

        internal TreeListNode(TreeList treeList, int id, object[] values)
        {
            TreeList = treeList;
            Id = id;
            m_values = values ?? new object[0];
        }

        public TreeList TreeList { get; }

        public int Id { get; }

        /// <summary>
        /// The value of the column with this FieldName.
        /// </summary>
        public object this[string fieldName] => this[TreeList.Columns.FirstOrDefault(c => c.FieldName == fieldName)];

        public object this[TreeListColumn column]
        {
            get
            {
                int index = column == null ? -1 : TreeList.Columns.IndexOf(column);
                return index >= 0 && index < m_values.Length ? m_values[index] : null;
            }
        }
    }
}
