/*
 * Shows one folder as a ListView whose items are keyed by full path. SetCurrentItem picks the
 * folder and LoadItems fills the list, then starts a FileSystemWatcher on it. The watcher's
 * create, delete and rename events are passed to the UI thread and applied through AddItem and
 * RemoveItem. These keep the same folders-first, name-ordered layout that LoadItems builds.
 * Selection changes raise SelectionChanged. ViewMode swaps the large icon list, and dragging
 * selected items hands their paths to other programs as a file drop.
 */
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
        /// <summary>
        /// The image indices also rank items when sorting: AddItem puts every folder (0) before
        /// every file (1).
        /// </summary>
        private const int FolderImage = 0;
        private const int FileImage = 1;

        /// <summary>
        /// The small icons stay 16 px; the large icon list is rebuilt by ViewMode.
        /// </summary>
        private readonly ListView m_list = new ListView { Name = "listFiles", Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, SmallImageList = CreateImages(16) };
        private FileSystemWatcher m_watcher;
        /// <summary>
        /// Stays null until the first folder is shown.
        /// </summary>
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
            foreach (var column in new[] { "Name", "Size", "Type", "Modified" })
            {
                // Name gets 200 px and every other column 100 px.
                m_list.Columns.Add(LanguageService.GetString("FormLibrary.FileView." + column), column == "Name" ? 200 : 100);
            }

            m_list.SelectedIndexChanged += (s, e) => OnSelectionChanged();
            m_list.ItemActivate += (s, e) =>
            {
                // Opens a double-clicked folder.
                var paths = SelectedPaths;
                // Only a single selected folder is opened; activating files or several items does
                // nothing.
                if (paths.Count == 1 && Directory.Exists(paths[0]))
                {
                    SetCurrentItem(paths[0]);
                }
            };
            m_list.ItemDrag += (s, e) =>
            {
                if (SelectedCount > 0)
                {
                    // Folders are handed over as well as files, and only a copy is offered.
                    m_list.DoDragDrop(new DataObject(DataFormats.FileDrop, SelectedPaths.ToArray()), DragDropEffects.Copy);
                }
            };
            Controls.Add(m_list);
            // Also builds the first large icon list, at 32 px.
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
                // ExtraLargeIcons gives 96, LargeIcons 48, and every other mode 32.
                var iconSize = value == ViewMode.ExtraLargeIcons ? 96 : value == ViewMode.LargeIcons ? 48 : 32;
                // The first time there is no list, so null differs from the size and one is built;
                // later a list is rebuilt only when the size changes, e.g. switching from
                // MediumIcons to List keeps the 32 px list.
                if (m_list.LargeImageList?.ImageSize.Width != iconSize)
                {
                    m_list.LargeImageList?.Dispose();
                    m_list.LargeImageList = CreateImages(iconSize);
                }

                // Any mode not listed falls back to the details view.
                m_list.View = value switch
                {
                    ViewMode.ExtraLargeIcons => View.LargeIcon,
                    ViewMode.LargeIcons => View.LargeIcon,
                    ViewMode.MediumIcons => View.LargeIcon,
                    ViewMode.SmallIcons => View.SmallIcon,
                    ViewMode.List => View.List,
                    ViewMode.Tiles => View.Tile,
                    _ => View.Details
                };
            }
        }

        /// <summary>
        /// Shows the entries of a folder; nothing happens when it is already shown.
        /// </summary>
        public void SetCurrentItem(string folderPath)
        {
            var path = string.IsNullOrEmpty(folderPath) ? null : FolderPaths.Normalize(folderPath);
            // Re-showing the current folder is skipped, so the list is not reloaded and no event
            // is raised.
            if (path == null || FolderPaths.Equal(path, m_currentPath))
            {
                return;
            }

            // The path is stored before loading and the event comes last, so handlers see the new
            // folder already listed.
            m_currentPath = path;
            LoadItems();
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(path));
        }

        /// <summary>
        /// Selects exactly the given file of the shown folder and scrolls it into view.
        /// </summary>
        /// <returns>False when the file is not in the shown folder.</returns>
        public bool SelectFile(string path)
        {
            var full = string.IsNullOrEmpty(path) ? null : Path.GetFullPath(path);
            // The file's parent must be the shown folder, whatever the file is.
            if (full == null || !FolderPaths.Equal(Path.GetDirectoryName(full), m_currentPath))
            {
                return false;
            }

            // Adds the file if the watcher has not listed it yet.
            AddItem(full);
            var index = m_list.Items.IndexOfKey(full);
            if (index < 0)
            {
                // Reached when the file does not exist, since AddItem then adds nothing.
                return false;
            }

            foreach (ListViewItem item in m_list.Items)
            {
                item.Selected = item.Index == index;
            }

            m_list.Items[index].Focused = true;
            m_list.Items[index].EnsureVisible();
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_watcher?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lists the current folder (folders first, then files, by name) and watches it for changes.
        /// </summary>
        private void LoadItems()
        {
            string[] entries;
            try
            {
                // Both parts are sorted case-insensitively on the full path; inside one folder
                // this is the same as sorting by name.
                entries = Directory.GetDirectories(m_currentPath).OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Concat(Directory.GetFiles(m_currentPath).OrderBy(f => f, StringComparer.OrdinalIgnoreCase)).ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // An unreadable folder shows as empty; it is still watched when it exists.
                entries = new string[0];
            }

            m_list.BeginUpdate();
            m_list.Items.Clear();
            // Entries that vanished between listing and reading give null items and are dropped.
            m_list.Items.AddRange(entries.Select(CreateItem).Where(i => i != null).ToArray());
            m_list.EndUpdate();
            // Clearing removed any selection, so handlers are told.
            OnSelectionChanged();

            // The old watcher is dropped before the new one starts; its queued events are then
            // ignored by the sender check in Watcher_Changed.
            m_watcher?.Dispose();
            m_watcher = null;
            if (Directory.Exists(m_currentPath))
            {
                // Only names are watched, so items appear, vanish or are renamed, but existing
                // rows are not refreshed.
                m_watcher = new FileSystemWatcher(m_currentPath, "*") { NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName };
                m_watcher.Created += Watcher_Changed;
                m_watcher.Deleted += Watcher_Changed;
                m_watcher.Renamed += Watcher_Changed;
                m_watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Applies a change in the shown folder on the UI thread.
        /// </summary>
        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // Watcher events come on another thread; without a window handle there is nothing to
            // invoke on.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }

            BeginInvoke(new Action(() =>
            {
                // Drops events from a watcher replaced by a later LoadItems.
                if (sender != m_watcher)
                {
                    return;
                }

                // A rename first removes the old entry; the new name is then handled like any
                // other path.
                if (e is RenamedEventArgs renamed)
                {
                    RemoveItem(renamed.OldFullPath);
                }

                // The event kind is not trusted: what exists now decides. A Created event for a
                // file already deleted just removes nothing.
                if (File.Exists(e.FullPath) || Directory.Exists(e.FullPath))
                {
                    AddItem(e.FullPath);
                }
                else
                {
                    RemoveItem(e.FullPath);
                }
            }));
        }

        private void RemoveItem(string path)
        {
            var index = m_list.Items.IndexOfKey(path);
            // Read before removal, so SelectionChanged is raised only when a selected item goes.
            var selected = index >= 0 && m_list.Items[index].Selected;
            if (index >= 0)
            {
                m_list.Items.RemoveAt(index);
            }

            if (selected)
            {
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Adds an entry that is not shown yet in its sorted place.
        /// </summary>
        private void AddItem(string path)
        {
            // Paths already shown and entries that no longer exist add nothing.
            var item = m_list.Items.ContainsKey(path) ? null : CreateItem(path);
            if (item == null)
            {
                return;
            }

            var index = 0;
            // Linear search for the first item that ranks after the new one. Example: folder A,
            // file a.txt, file c.txt; adding file b.txt skips A (0 < 1) and a.txt (name smaller)
            // and stops at c.txt, index 2.
            while (index < m_list.Items.Count && (m_list.Items[index].ImageIndex < item.ImageIndex ||
                   m_list.Items[index].ImageIndex == item.ImageIndex && StringComparer.OrdinalIgnoreCase.Compare(m_list.Items[index].Tag, path) < 0))
            {
                index++;
            }

            m_list.Items.Insert(index, item);
        }

        /// <summary>
        /// The list entry of a folder or file, or null when it no longer exists.
        /// </summary>
        private static ListViewItem CreateItem(string path)
        {
            try
            {
                // A path that is not a folder is treated as a file, even when it is missing;
                // Exists below catches that.
                var info = Directory.Exists(path) ? new DirectoryInfo(path) : (FileSystemInfo)new FileInfo(path);
                var file = info as FileInfo;
                // Size is rounded up to whole KB: 0 bytes gives 0 KB, 1 byte gives 1 KB, 1025
                // bytes give 2 KB. The type column is the extension without its dot in upper case,
                // e.g. .pdf gives PDF.
                var texts = new[]
                {
                    info.Name,
                    file == null ? string.Empty : string.Format("{0:N0} KB", (file.Length + 1023) / 1024),
                    file == null ? LanguageService.GetString("FormLibrary.FileView.Folder") : file.Extension.TrimStart('.').ToUpperInvariant(),
                    info.LastWriteTime.ToString("g")
                };
                // Name holds the path for key lookups, Tag holds it for SelectedPaths and sorting.
                return info.Exists ? new ListViewItem(texts, file == null ? FolderImage : FileImage) { Name = path, Tag = path } : null;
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

        /// <summary>
        /// Plain placeholder images: a filled folder shape and an outlined page.
        /// </summary>
        private static ImageList CreateImages(int size)
        {
            var images = new ImageList { ImageSize = new Size(size, size), ColorDepth = ColorDepth.Depth32Bit };
            var folder = new Bitmap(size, size);
            var file = new Bitmap(size, size);
            using (var g = Graphics.FromImage(folder))
            {
                // For size 32 the folder is a 30 by 19 block starting at (1, 6).
                g.FillRectangle(Brushes.Goldenrod, 1, size / 5, size - 2, size * 3 / 5);
            }

            using (var g = Graphics.FromImage(file))
            {
                g.FillRectangle(Brushes.White, size / 5, 1, size * 3 / 5, size - 2);
                g.DrawRectangle(Pens.Gray, size / 5, 1, size * 3 / 5, size - 2);
            }

            // The order must match FolderImage (0) and FileImage (1).
            images.Images.AddRange(new System.Drawing.Image[] { folder, file });
            return images;
        }
    }
}
