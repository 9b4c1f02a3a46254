namespace PELDEBEX.Client.Workstation.ScanStation
{
	// Summary:
	//     Represents the method that will handle the SelectFileChanged event.
	public delegate void SelectFileChangedDelegate(object sender, SelectFileChangedEventArgs args);
}
