/*
 * Persistence contract for scan items, which load and delete find by scan filename.
 */
namespace PELDEBEX.Client.Workstation.ScanStation
{
	public interface IScanDao
	{
		void saveOrUpdate(LocalScanItem localScanItem);

		LocalScanItem load(string scanFilename);

		void delete(string scanFilename);
	}
}
