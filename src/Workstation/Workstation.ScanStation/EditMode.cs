/*
 * Lists the edit states; Disabled is zero, so it is the default value.
 */
namespace PELDEBEX.Client.Workstation.ScanStation
{
	public enum EditMode
	{
		Disabled,
		Rename,
		NewDocument
	}
}
