using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Dialogs.Core.View;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// A list of the subfolders and files of one folder, kept up to date while files are created, deleted or renamed.
    /// </summary>
    public class CtrlFileView : UserControl
    {
        private const int FolderImage = 0;
        private const int FileImage = 1;

        private readonly ListView m_list;
        private ImageList m_largeImages;
        private FileSystemWatcher m_watcher;
        private string m_currentPath;
        private ViewMode m_viewMode;

        /// <summary>
        /// Raised when the shown folder changes.
        /// </summary>
        public event EventHandler<CurrentItemChangedEventArgs> CurrentItemChanged;

        /// <summary>
        /// Raised when the selected entries change.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public CtrlFileView()
        {
            m_list = new ListView
            {
                Name = "listFiles",
                Dock = DockStyle.Fill,
                HideSelection = false,
                MultiSelect = true,
                FullRowSelect = true,
                SmallImageList = CreateImages(16)
            };
            m_list.Columns.Add(LanguageService.GetString("FormLibrary.FileView.Name"), 200);
            m_list.Columns.Add(LanguageService.GetString("FormLibrary.FileView.Size"), 80, HorizontalAlignment.Right);
            m_list.Columns.Add(LanguageService.GetString("FormLibrary.FileView.Type"), 80);
            m_list.Columns.Add(LanguageService.GetString("FormLibrary.FileView.Modified"), 130);
            m_list.SelectedIndexChanged += (s, e) => OnSelectionChanged();
            m_list.ItemActivate += List_ItemActivate;
            m_list.ItemDrag += List_ItemDrag;
            Controls.Add(m_list);
            ViewMode = ViewMode.MediumIcons;
        }

        /// <summary>
        /// The number of selected entries.
        /// </summary>
        public int SelectedCount => m_list.SelectedItems.Count;

        /// <summary>
        /// The full paths of the selected entries (folders and files).
        /// </summary>
        public IList<string> SelectedPaths => m_list.SelectedItems.Cast<ListViewItem>().Select(i => (string)i.Tag).ToList();

        /// <summary>
        /// How the entries are shown.
        /// </summary>
        public ViewMode ViewMode
        {
            get => m_viewMode;
            set
            {
                m_viewMode = value;
                switch (value)
                {
                    case ViewMode.ExtraLargeIcons:
                        SetLargeImageSize(96);
                        m_list.View = View.LargeIcon;
                        break;
                    case ViewMode.LargeIcons:
                        SetLargeImageSize(48);
                        m_list.View = View.LargeIcon;
                        break;
                    case ViewMode.MediumIcons:
                        SetLargeImageSize(32);
                        m_list.View = View.LargeIcon;
                        break;
                    case ViewMode.SmallIcons:
                        m_list.View = View.SmallIcon;
                        break;
                    case ViewMode.List:
                        m_list.View = View.List;
                        break;
                    case ViewMode.Tiles:
                        SetLargeImageSize(32);
                        m_list.View = View.Tile;
                        break;
                    default:
                        m_list.View = View.Details;
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the entries of a folder; nothing happens when it is already shown.
        /// </summary>
        public void SetCurrentItem(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                return;
            }

            var path = FolderPaths.Normalize(folderPath);
            if (FolderPaths.Equal(path, m_currentPath))
            {
                return;
            }

            m_currentPath = path;
            LoadItems();
            Watch();
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(path));
        }

        /// <summary>
        /// Selects exactly the given file of the shown folder and scrolls it into view.
        /// </summary>
        /// <returns>False when the file is not in the shown folder.</returns>
        public bool SelectFile(string path)
        {
            if (string.IsNullOrEmpty(path) || m_currentPath == null)
            {
                return false;
            }

            var full = Path.GetFullPath(path);
            if (!FolderPaths.Equal(Path.GetDirectoryName(full), m_currentPath))
            {
                return false;
            }

            AddOrUpdateItem(full);
            var index = m_list.Items.IndexOfKey(full);
            if (index < 0)
            {
                return false;
            }

            var item = m_list.Items[index];
            foreach (var other in m_list.SelectedItems.Cast<ListViewItem>().Where(i => i != item).ToList())
            {
                other.Selected = false;
            }

            item.Selected = true;
            item.Focused = true;
            item.EnsureVisible();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_watcher != null)
            {
                m_watcher.Dispose();
                m_watcher = null;
            }

            base.Dispose(disposing);
        }

        private void LoadItems()
        {
            IEnumerable<string> entries;
            try
            {
                entries = Directory.GetDirectories(m_currentPath).OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Concat(Directory.GetFiles(m_currentPath).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                    .ToList();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                entries = new string[0];
            }

            m_list.BeginUpdate();
            m_list.Items.Clear();
            foreach (var entry in entries)
            {
                var item = CreateItem(entry);
                if (item != null)
                {
                    m_list.Items.Add(item);
                }
            }

            m_list.EndUpdate();
            OnSelectionChanged();
        }

        private void Watch()
        {
            if (m_watcher != null)
            {
                m_watcher.Dispose();
                m_watcher = null;
            }

            if (!Directory.Exists(m_currentPath))
            {
                return;
            }

            m_watcher = new FileSystemWatcher(m_currentPath, "*")
            {
                IncludeSubdirectories = false,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite
            };
            m_watcher.Created += Watcher_Changed;
            m_watcher.Changed += Watcher_Changed;
            m_watcher.Deleted += Watcher_Changed;
            m_watcher.Renamed += Watcher_Changed;
            m_watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Applies a change in the shown folder on the UI thread.
        /// </summary>
        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }

            try
            {
                BeginInvoke(new Action(() =>
                {
                    if (sender != m_watcher)
                    {
                        return;
                    }

                    if (e is RenamedEventArgs renamed)
                    {
                        RemoveItem(renamed.OldFullPath);
                    }

                    if (e.ChangeType == WatcherChangeTypes.Deleted)
                    {
                        RemoveItem(e.FullPath);
                    }
                    else
                    {
                        AddOrUpdateItem(e.FullPath);
                    }
                }));
            }
            catch (InvalidOperationException)
            {
                // The control was closed meanwhile.
            }
        }

        private void RemoveItem(string path)
        {
            var index = m_list.Items.IndexOfKey(path);
            if (index < 0)
            {
                return;
            }

            var selected = m_list.Items[index].Selected;
            m_list.Items.RemoveAt(index);
            if (selected)
            {
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Adds the entry in its sorted place (folders first, then by name), or refreshes its details when it is shown.
        /// </summary>
        private void AddOrUpdateItem(string path)
        {
            var item = CreateItem(path);
            var index = m_list.Items.IndexOfKey(path);
            if (item == null)
            {
                return;
            }

            if (index >= 0)
            {
                for (var i = 1; i < item.SubItems.Count; i++)
                {
                    m_list.Items[index].SubItems[i].Text = item.SubItems[i].Text;
                }

                return;
            }

            index = 0;
            while (index < m_list.Items.Count && Compare(m_list.Items[index], item) < 0)
            {
                index++;
            }

            m_list.Items.Insert(index, item);
        }

        private static int Compare(ListViewItem a, ListViewItem b)
        {
            return a.ImageIndex != b.ImageIndex
                ? a.ImageIndex.CompareTo(b.ImageIndex)
                : StringComparer.OrdinalIgnoreCase.Compare((string)a.Tag, (string)b.Tag);
        }

        /// <summary>
        /// The list entry of a folder or file, or null when it no longer exists.
        /// </summary>
        private static ListViewItem CreateItem(string path)
        {
            try
            {
                string[] texts;
                var isFolder = Directory.Exists(path);
                if (isFolder)
                {
                    texts = new[]
                    {
                        Path.GetFileName(path), string.Empty, LanguageService.GetString("FormLibrary.FileView.Folder"),
                        Directory.GetLastWriteTime(path).ToString("g")
                    };
                }
                else
                {
                    var info = new FileInfo(path);
                    if (!info.Exists)
                    {
                        return null;
                    }

                    texts = new[]
                    {
                        info.Name, string.Format("{0:N0} KB", (info.Length + 1023) / 1024),
                        info.Extension.TrimStart('.').ToUpperInvariant(), info.LastWriteTime.ToString("g")
                    };
                }

                return new ListViewItem(texts, isFolder ? FolderImage : FileImage) { Name = path, Tag = path };
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        private void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        private void List_ItemActivate(object sender, EventArgs e)
        {
            if (m_list.SelectedItems.Count == 1 && Directory.Exists((string)m_list.SelectedItems[0].Tag))
            {
                SetCurrentItem((string)m_list.SelectedItems[0].Tag);
            }
        }

        private void List_ItemDrag(object sender, ItemDragEventArgs e)
        {
            var paths = SelectedPaths.ToArray();
            if (paths.Length > 0)
            {
                m_list.DoDragDrop(new DataObject(DataFormats.FileDrop, paths), DragDropEffects.Copy);
            }
        }

        private void SetLargeImageSize(int size)
        {
            if (m_largeImages != null && m_largeImages.ImageSize.Width == size)
            {
                return;
            }

            var old = m_largeImages;
            m_largeImages = CreateImages(size);
            m_list.LargeImageList = m_largeImages;
            old?.Dispose();
        }

        /// <summary>
        /// Plain placeholder images: a filled folder shape and an outlined page.
        /// </summary>
        private static ImageList CreateImages(int size)
        {
            var images = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
            var folder = new Bitmap(size, size);
            using (var g = Graphics.FromImage(folder))
            {
                g.FillRectangle(Brushes.Goldenrod, 1, size / 5, size - 2, size * 3 / 5);
            }

            var file = new Bitmap(size, size);
            using (var g = Graphics.FromImage(file))
            {
                g.FillRectangle(Brushes.White, size / 5, 1, size * 3 / 5, size - 2);
                g.DrawRectangle(Pens.Gray, size / 5, 1, size * 3 / 5, size - 2);
            }

            images.Images.Add(folder);
            images.Images.Add(file);
            return images;
        }
    }
}
