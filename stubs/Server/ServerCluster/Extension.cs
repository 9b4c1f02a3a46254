// Stand-in for the PELDEBEX server (cannot be had): custom fields of projects.
namespace PELDEBEX.ServerCluster.Extension
{
    using System.Collections.Generic;

    /// <summary>
    /// The custom field values of a project, by field name.
    /// </summary>
    public class ProjectExtension
    {
        public Dictionary<string, string> Extensions { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Custom field naming.
    /// </summary>
    public static class CustomField
    {
        /// <summary>
        /// The field name under which the value of the custom field with this key is stored.
        /// </summary>
        public static string GetName(string key)
        {
            return key;
        }
    }
}
