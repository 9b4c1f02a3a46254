// Stand-in for DevExpress (not served by any registry): the file explorer's view modes.
namespace DevExpress.Dialogs.Core.View
{
    public enum ViewMode
    {
        ExtraLargeIcons,
        LargeIcons,
        MediumIcons,
        SmallIcons,
        List,
        Details,
        Tiles,
        Content
    }
}
