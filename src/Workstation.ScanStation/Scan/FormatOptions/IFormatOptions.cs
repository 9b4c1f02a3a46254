/*
 * Contract for titled option sets that load and store their own configuration.
 */
using PELDEBEX.Client.Workstation.ScanStation;

namespace PELDEBEX.Client.Workstation.ScanStation
{
	public interface IFormatOptions
	{
		string Title { get; }

		void loadConfig();

		void storeConfig();
	}
}
