using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// A tree of the folders under a root folder; subfolders are read when a node is expanded.
    /// </summary>
    public class CtrlFolderView : UserControl
    {
        private readonly TreeView m_tree;

        /// <summary>
        /// Raised whenever the current folder changes (by the user or by <see cref="SetCurrentItem"/>).
        /// </summary>
        public event EventHandler<CurrentItemChangedEventArgs> CurrentItemChanged;

        public CtrlFolderView()
        {
            m_tree = new TreeView { Name = "treeFolders", Dock = DockStyle.Fill, HideSelection = false };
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
            m_tree.Nodes.Clear();
            var node = CreateNode(root);
            if (node.Text.Length == 0)
            {
                node.Text = root;
            }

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
            if (string.IsNullOrEmpty(folderPath) || m_tree.Nodes.Count == 0)
            {
                return;
            }

            var path = FolderPaths.Normalize(folderPath);
            if (FolderPaths.Equal(path, CurrentPath))
            {
                return;
            }

            var node = FindNode(path);
            if (node == null)
            {
                return;
            }

            m_tree.SelectedNode = node;
            node.EnsureVisible();
            SetCurrent(path);
        }

        private TreeNode FindNode(string path)
        {
            var node = m_tree.Nodes[0];
            var root = (string)node.Tag;
            if (FolderPaths.Equal(path, root))
            {
                return node;
            }

            var prefix = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!path.StartsWith(prefix, FolderPaths.Comparison))
            {
                return null;
            }

            foreach (var name in path.Substring(prefix.Length).Split(Path.DirectorySeparatorChar))
            {
                LoadChildren(node);
                node = node.Nodes.Cast<TreeNode>().FirstOrDefault(n => string.Equals(n.Text, name, FolderPaths.Comparison));
                if (node == null)
                {
                    return null;
                }
            }

            return node;
        }

        private void SetCurrent(string path)
        {
            if (FolderPaths.Equal(path, CurrentPath))
            {
                return;
            }

            CurrentPath = path;
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(path));
        }

        /// <summary>
        /// Brings the children of a node in line with the folders on disk, keeping the nodes that still exist.
        /// </summary>
        private void LoadChildren(TreeNode node)
        {
            string[] folders;
            try
            {
                folders = Directory.GetDirectories((string)node.Tag).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                folders = new string[0];
            }

            m_tree.BeginUpdate();
            for (var i = node.Nodes.Count - 1; i >= 0; i--)
            {
                var tag = (string)node.Nodes[i].Tag;
                if (tag == null || !folders.Contains(tag))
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
            try
            {
                if (Directory.EnumerateDirectories(path).Any())
                {
                    // Placeholder child so that the node can be expanded; replaced when it is.
                    node.Nodes.Add(new TreeNode());
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }

            return node;
        }
    }

    /// <summary>
    /// Folder path helpers shared by the folder and file views.
    /// </summary>
    internal static class FolderPaths
    {
        public static readonly StringComparison Comparison =
            Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

        /// <summary>
        /// The full path without a trailing separator (except for a root).
        /// </summary>
        public static string Normalize(string path)
        {
            var full = Path.GetFullPath(path);
            var root = Path.GetPathRoot(full) ?? string.Empty;
            return full.Length > root.Length ? full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : full;
        }

        public static bool Equal(string a, string b)
        {
            return string.Equals(a, b, Comparison);
        }
    }
}
