/*
 * A value type that groups a client identifier with that client's name and phone.
 */
using System;

namespace PELDEBEX.Client.Workstation.ScanStation.TorsaRix
{
	public struct MatchInfo
	{
		public Guid ClientId;

		public string Name;

		public string Phone;
	}
}
