namespace PELDEBEX.Client.Access.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELDEBEX.Client.Access.Proxy;
    using PELDEBEX.Client.Framework.Business;
    using PELDEBEX.ServerCluster.Entity;

    /// <summary>
    /// Finds the client items of business entities on the server.
    /// </summary>
    public static class CommonDB
    {
        /// <summary>
        /// The projects (by name) or contacts (by full name) whose name is the given one, ignoring case.
        /// </summary>
        public static IList<IEntityItem> GetEntityItemsFromName(EntityType type, string name, bool includeRemoved)
        {
            var server = ServerProvider.Server;
            switch (type)
            {
                case EntityType.Project:
                    return server.ProjectDB.Projects()
                        .Where(p => (includeRemoved || !p.IsRemoved) && SameName(p.Name, name))
                        .Select(p => (IEntityItem)new ProjectItem(p))
                        .ToList();
                case EntityType.Contact:
                    return server.ContactDB.Contacts()
                        .Select(c => new ContactItem(c))
                        .Where(c => SameName(c.ToString(), name))
                        .Cast<IEntityItem>()
                        .ToList();
                default:
                    throw new NotSupportedException("Entities of type " + type + " have no name lookup.");
            }
        }

        /// <summary>
        /// The item of a project or contact; null when the server has no such entity.
        /// </summary>
        public static IEntityItem GetEntityItem(Entity entity)
        {
            var server = ServerProvider.Server;
            switch (entity.Type)
            {
                case EntityType.Project:
                    var project = server.ProjectDB.ProjectFromProjectId(entity.Id);
                    return project == null ? null : new ProjectItem(project);
                case EntityType.Contact:
                    var contact = server.ContactDB.Read(entity.Id);
                    return contact == null ? null : new ContactItem(contact);
                default:
                    throw new NotSupportedException("Entities of type " + entity.Type + " have no item.");
            }
        }

        private static bool SameName(string a, string b)
        {
            return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
