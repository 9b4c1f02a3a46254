/*
 * Shows the roles, each with its users beneath it, then every user again at top level, in a tree
 * filled from the server when the panel is built. Other modules register drops through the
 * "AddSupportedDrop" action, and the panel keeps those registrations sorted by priority. The
 * tree's drag-over and drop events look up the registrations to set the drag effect and to run the
 * matching handler for files dragged onto a node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.DragDrop;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Windows.DragItems;

namespace PELDEBEX.Client.Framework.Modules
{
    /// <summary>
    /// The user list: the roles with their users, and every user, from the server; a drop target for the registered drops.
    /// </summary>
    [Module("BusinessPanel")]
    public class BusinessPanel : BaseUserControl
    {
        /// <summary>
        /// Registrations are kept highest Priority first, so the first match found by FindDrop is
        /// the one with the highest priority.
        /// </summary>
        private readonly List<AddSupportedDropEventArgs> m_drops = new List<AddSupportedDropEventArgs>();

        public BusinessPanel(LoadOptionsArgs options)
        {
            Tree = new TreeView { Dock = DockStyle.Fill, AllowDrop = true, HideSelection = false };
            Tree.DragOver += Tree_DragOver;
            Tree.DragDrop += Tree_DragDrop;
            Controls.Add(Tree);
            LoadUsers();
        }

        /// <summary>
        /// The tree of <see cref="UserTreeItem"/>s.
        /// </summary>
        public TreeView Tree { get; }

        public override object PerformAction(string action, object sender, EventArgs args)
        {
            if (action == "AddSupportedDrop")
            {
                m_drops.Add((AddSupportedDropEventArgs)args);
                // Sorts in descending order by comparing b to a. List.Sort is not stable, so
                // registrations of equal priority have no set order.
                m_drops.Sort((a, b) => b.Priority.CompareTo(a.Priority));
            }

            return null;
        }

        private void LoadUsers()
        {
            Tree.BeginUpdate();
            // Clearing first means a later call rebuilds the tree instead of adding the nodes
            // again.
            Tree.Nodes.Clear();
            foreach (var role in UserDB.Roles())
            {
                var roleNode = Tree.Nodes.Add(role.Name);
                roleNode.Tag = new UserTreeItem(role);
                foreach (var user in UserDB.UsersFromRoleId(role.RoleId))
                {
                    roleNode.Nodes.Add(new TreeNode(user.Name) { Tag = new UserTreeItem(user) });
                }
            }

            // Adds every user at top level, including those already listed under a role, so a user
            // who holds a role appears twice.
            foreach (var user in UserDB.Users())
            {
                Tree.Nodes.Add(new TreeNode(user.Name) { Tag = new UserTreeItem(user) });
            }

            Tree.ExpandAll();
            Tree.EndUpdate();
        }

        /// <summary>
        /// The registered drop for the dragged data with the place under the point, or null.
        /// </summary>
        private AddSupportedDropEventArgs FindDrop(IDataObject data, Point screenPoint, out OleFileDragItem item, out TreeViewParam param)
        {
            item = null;
            param = null;
            // Only lists of file paths are handled, so any other dragged data matches no
            // registration.
            if (!data.GetDataPresent(DataFormats.FileDrop))
            {
                return null;
            }

            // DragEventArgs gives screen coordinates, so the point is converted to the tree's
            // client area. Over empty space destItem is null, which only registrations with a null
            // CanDrop accept.
            var destItem = Tree.GetNodeAt(Tree.PointToClient(screenPoint))?.Tag;
            item = new OleFileDragItem((string[])data.GetData(DataFormats.FileDrop));
            param = new TreeViewParam(destItem);
            return m_drops.FirstOrDefault(o => o.DragItemType == typeof(OleFileDragItem) && (o.CanDrop == null || o.CanDrop(destItem)));
        }

        private void Tree_DragOver(object sender, DragEventArgs e)
        {
            var drop = FindDrop(e.Data, new Point(e.X, e.Y), out var item, out var param);
            e.Effect = drop == null ? DragDropEffects.None : drop.DragEnter(item, param);
        }

        private void Tree_DragDrop(object sender, DragEventArgs e)
        {
            var drop = FindDrop(e.Data, new Point(e.X, e.Y), out var item, out var param);
            // The lookup and DragEnter run again at drop time, so a drop happens only when that
            // place still reports an effect other than None.
            if (drop != null && drop.DragEnter(item, param) != DragDropEffects.None)
            {
                drop.Drop(item, param);
            }
        }
    }
}
