namespace PELDEBEX.Client.Language
{
    /// <summary>
    /// Keys of the texts of the scan station module, grouped by where they are used.
    /// </summary>
    public static class LanguageItemCollection
    {
        /// <summary>
        /// Texts shared by several views.
        /// </summary>
        public static class Common
        {
            public const string MessageTitle = "Common.MessageTitle";
            public const string BtnAddScanFile = "Common.BtnAddScanFile";
        }

        /// <summary>
        /// Texts of the scan station module.
        /// </summary>
        public static class CtrlMain
        {
            public const string InvalidExtensionFileTypeException = "Workstation.ScanStation.CtrlMain.InvalidExtensionFileTypeException";
            public const string FailRunAddEditor = "Workstation.ScanStation.CtrlMain.FailRunAddEditor";
        }

        /// <summary>
        /// Texts of the scan list toolbar.
        /// </summary>
        public static class CtrlScanList
        {
            public const string BtnComment = "Workstation.ScanStation.CtrlScanList.BtnComment";
            public const string BtnCommentHint = "Workstation.ScanStation.CtrlScanList.BtnCommentHint";
            public const string BtnCheckKnowledge = "Workstation.ScanStation.CtrlScanList.BtnCheckKnowledge";
        }

        /// <summary>
        /// Texts of the main window.
        /// </summary>
        public static class Main
        {
            public const string CtrlMainName = "Main.CtrlMainName";
        }
    }
}
