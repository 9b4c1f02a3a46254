namespace PELDEBEX.Client.Access.Cache.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELDEBEX.Client.Access.Proxy;
    using PELDEBEX.Client.Framework.Business;
    using PELDEBEX.ServerCluster.Client;
    using PELDEBEX.ServerCluster.Entity;

    /// <summary>
    /// Projects and their participants on the server.
    /// </summary>
    public static class ProjectDB
    {
        /// <summary>
        /// Inserts the project and returns it with its new Id.
        /// </summary>
        public static ProjectLong Insert(object sender, ProjectLong projectLong)
        {
            projectLong.Project.Id = ServerProvider.Server.ProjectDB.Insert(projectLong);
            return projectLong;
        }

        /// <summary>
        /// The items of the project's participants of the given type.
        /// </summary>
        public static IList<IEntityItem> FindProjectParticipants(Guid projectId, EntityType type)
        {
            return ServerProvider.Server.ProjectDB.Participants(projectId)
                .Where(e => e.Type == type)
                .Select(CommonDB.GetEntityItem)
                .Where(i => i != null)
                .ToList();
        }

        /// <summary>
        /// Adds the contact to the project's participants (once).
        /// </summary>
        public static void InsertProjectParticipant(ProjectItem project, ContactItem contact, bool isPrimary)
        {
            var contactId = contact.IfSystem ? contact.ContactSystemId : contact.Id;
            ServerProvider.Server.ProjectDB.InsertParticipant(project.Id, new Entity(EntityType.Contact, contactId), isPrimary);
        }
    }

    /// <summary>
    /// Contacts on the server.
    /// </summary>
    public static class ContactDB
    {
        /// <summary>
        /// Inserts the contact and returns its new Id.
        /// </summary>
        public static Guid Insert(object sender, ContactLong contactLong)
        {
            return ServerProvider.Server.ContactDB.Insert(contactLong);
        }
    }
}
