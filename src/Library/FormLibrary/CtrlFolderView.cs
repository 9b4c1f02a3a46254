using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// A tree of the folders under a root folder; the subfolders of a node are read again whenever it is expanded.
    /// </summary>
    public class CtrlFolderView : UserControl
    {
        private readonly TreeView m_tree = new TreeView { Name = "treeFolders", Dock = DockStyle.Fill, HideSelection = false };

        /// <summary>
        /// Raised whenever the current folder changes (by the user or by <see cref="SetCurrentItem"/>).
        /// </summary>
        public event EventHandler<CurrentItemChangedEventArgs> CurrentItemChanged;

        public CtrlFolderView()
        {
            m_tree.BeforeExpand += (s, e) => LoadChildren(e.Node);
            m_tree.AfterSelect += (s, e) => SetCurrent((string)e.Node.Tag);
            Controls.Add(m_tree);
        }

        /// <summary>
        /// The full path of the current folder.
        /// </summary>
        public string CurrentPath { get; private set; }

        /// <summary>
        /// Shows the folders under <paramref name="path"/> and makes it the current folder.
        /// </summary>
        public void SetRootNode(string path)
        {
            var root = FolderPaths.Normalize(path);
            var node = CreateNode(root);
            node.Text = node.Text.Length == 0 ? root : node.Text;
            m_tree.Nodes.Clear();
            m_tree.Nodes.Add(node);
            LoadChildren(node);
            node.Expand();
            m_tree.SelectedNode = node;
            SetCurrent(root);
        }

        /// <summary>
        /// Selects the node of a folder under the root, expanding its parents; nothing happens when it is already current.
        /// </summary>
        public void SetCurrentItem(string folderPath)
        {
            var path = string.IsNullOrEmpty(folderPath) ? null : FolderPaths.Normalize(folderPath);
            if (path == null || FolderPaths.Equal(path, CurrentPath) || m_tree.Nodes.Count == 0)
            {
                return;
            }

            // Walks down from the root, one folder name at a time.
            var node = m_tree.Nodes[0];
            var prefix = ((string)node.Tag).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!FolderPaths.Equal(path, (string)node.Tag))
            {
                if (!path.StartsWith(prefix, StringComparison.Ordinal))
                {
                    return;
                }

                foreach (var name in path.Substring(prefix.Length).Split(Path.DirectorySeparatorChar))
                {
                    LoadChildren(node);
                    node = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => string.Equals(n.Text, name, StringComparison.Ordinal));
                    if (node == null)
                    {
                        return;
                    }
                }
            }

            m_tree.SelectedNode = node;
            node.EnsureVisible();
            SetCurrent(path);
        }

        private void SetCurrent(string path)
        {
            if (!FolderPaths.Equal(path, CurrentPath))
            {
                CurrentPath = path;
                CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(path));
            }
        }

        /// <summary>
        /// Brings the children of a node in line with the folders on disk, keeping the nodes that still exist.
        /// </summary>
        private void LoadChildren(TreeNode node)
        {
            var folders = GetFolders((string)node.Tag);
            m_tree.BeginUpdate();
            for (var i = node.Nodes.Count - 1; i >= 0; i--)
            {
                if (!folders.Contains(node.Nodes[i].Tag as string))
                {
                    node.Nodes.RemoveAt(i);
                }
            }

            for (var i = 0; i < folders.Length; i++)
            {
                if (i >= node.Nodes.Count || (string)node.Nodes[i].Tag != folders[i])
                {
                    node.Nodes.Insert(i, CreateNode(folders[i]));
                }
            }

            m_tree.EndUpdate();
        }

        private static TreeNode CreateNode(string path)
        {
            var node = new TreeNode(Path.GetFileName(path)) { Tag = path, Name = path };
            if (GetFolders(path).Length > 0)
            {
                // Placeholder child so that the node can be expanded.
                node.Nodes.Add(new TreeNode());
            }

            return node;
        }

        private static string[] GetFolders(string path)
        {
            try
            {
                return Directory.GetDirectories(path).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return new string[0];
            }
        }
    }

    /// <summary>
    /// Folder path helpers shared by the folder and file views.
    /// </summary>
    internal static class FolderPaths
    {
        /// <summary>
        /// The full path without a trailing separator (except for a root).
        /// </summary>
        public static string Normalize(string path)
        {
            var full = Path.GetFullPath(path);
            return full.Length > Path.GetPathRoot(full).Length ? full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : full;
        }

        public static bool Equal(string a, string b)
        {
            return string.Equals(a, b, StringComparison.Ordinal);
        }
    }
}
