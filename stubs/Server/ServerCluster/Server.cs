// Stand-in for the PELDEBEX server (cannot be had): server settings.
namespace PELDEBEX.ServerCluster.Server
{
    /// <summary>
    /// A server setting: a key and its value.
    /// </summary>
    public class ServerSetting
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
