using System;
using System.Windows.Forms;

namespace PELDEBEX.Client.Framework.DragDrop
{
    /// <summary>
    /// What a supported drop does with the dragged item.
    /// </summary>
    public enum DragDropAction
    {
        Add
    }

    /// <summary>
    /// Where a dragged item is over or dropped.
    /// </summary>
    public interface IDragParam
    {
    }

    /// <summary>
    /// A drag over a tree: the node under the mouse.
    /// </summary>
    public class TreeViewParam : IDragParam
    {
        public TreeViewParam(object destItem)
        {
            DestItem = destItem;
        }

        /// <summary>
        /// The item of the node under the mouse, or null.
        /// </summary>
        public object DestItem { get; }

        /// <summary>
        /// The number of destination nodes.
        /// </summary>
        public int Count => DestItem == null ? 0 : 1;
    }

    /// <summary>
    /// Asks which effect a drag of the item (sender) over the place would have.
    /// </summary>
    public delegate DragDropEffects DragEnterHandler(object sender, IDragParam args);

    /// <summary>
    /// Drops the item (sender) on the place.
    /// </summary>
    public delegate void DropHandler(object sender, IDragParam args);
}

namespace PELDEBEX.Client.Framework.Windows.DragItems
{
    /// <summary>
    /// Files dragged from the file system or a file list: <see cref="Data"/> holds their paths (string[]).
    /// </summary>
    public class OleFileDragItem
    {
        public OleFileDragItem(string[] files)
        {
            Data = files;
        }

        public object Data { get; }
    }
}

namespace PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs
{
    using PELDEBEX.Client.Framework.DragDrop;

    /// <summary>
    /// Registers a kind of dragged item that the business panel accepts, with the handlers of its drop.
    /// </summary>
    public class AddSupportedDropEventArgs : System.EventArgs
    {
        public AddSupportedDropEventArgs(Type dragItemType, DragDropAction action, int priority, Predicate<object> canDrop,
            string name, DragEnterHandler dragEnter, DropHandler drop)
        {
            DragItemType = dragItemType;
            Action = action;
            Priority = priority;
            CanDrop = canDrop;
            Name = name;
            DragEnter = dragEnter;
            Drop = drop;
        }

        public Type DragItemType { get; }
        public DragDropAction Action { get; }
        public int Priority { get; }

        /// <summary>
        /// Whether a destination item may take the drop; null: every item.
        /// </summary>
        public Predicate<object> CanDrop { get; }

        public string Name { get; }
        public DragEnterHandler DragEnter { get; }
        public DropHandler Drop { get; }
    }
}

namespace PELDEBEX.Client.Framework.Scan.Preview.EventArgs
{
    /// <summary>
    /// The scan file that the viewer is to show.
    /// </summary>
    public class LoadScanEventArgs : System.EventArgs
    {
        public LoadScanEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
