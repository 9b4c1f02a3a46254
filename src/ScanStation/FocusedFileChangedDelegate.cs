namespace PELDEBEX.Client.Workstation.ScanStation
{
    // Summary:
    //     Represents the method that will handle the FocusedFileChanged event.
    public delegate void FocusedFileChangedDelegate(object sender, string file);
}
