using System;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// The folder now shown by a <see cref="CtrlFolderView"/> or <see cref="CtrlFileView"/>.
    /// </summary>
    public class CurrentItemChangedEventArgs : EventArgs
    {
        public CurrentItemChangedEventArgs(string currentItem)
        {
            CurrentItem = currentItem;
        }

        /// <summary>
        /// The full path of the current folder.
        /// </summary>
        public string CurrentItem { get; }
    }

    /// <summary>
    /// The selection of a <see cref="CtrlFileView"/> changed.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
    }
}
