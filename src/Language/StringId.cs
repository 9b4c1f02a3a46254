namespace PELDEBEX.Client.Language
{
    /// <summary>
    /// Keys of texts that are filled in with string.Format.
    /// </summary>
    public static class StringId
    {
        /// <summary>
        /// "Transferring file {0} of {1} to user {2} of {3}...".
        /// </summary>
        public const string Transferring5 = "Workstation.ScanStation.SendHandler.Transferring5";
    }
}
