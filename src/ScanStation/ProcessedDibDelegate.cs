using THB;

namespace PELDEBEX.Client.Workstation.ScanStation
{
	// Summary:
	//     Represents the method that will handle the ProcessedDIBFinal event.
	public delegate void ProcessedDibFinalDelegate(object sender, THBImageEdit ie);
}
