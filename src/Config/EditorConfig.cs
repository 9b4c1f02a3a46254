namespace PELDEBEX.Client.Config
{
    /// <summary>
    /// Font settings of the comment editor.
    /// </summary>
    public static class EditorConfig
    {
        /// <summary>
        /// Font family of the comment editor.
        /// </summary>
        public static string DefaultFont { get; set; } = "Tahoma";

        /// <summary>
        /// Font size of the comment editor, in points.
        /// </summary>
        public static float DefaultFontSize { get; set; } = 10f;
    }
}
