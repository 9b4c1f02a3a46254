namespace PELDEBEX.Client.Framework.Business
{
    using System;
    using System.Linq;
    using PELDEBEX.ServerCluster.Client;
    using PELDEBEX.ServerCluster.Entity;

    /// <summary>
    /// An item of the client that stands for a business entity on the server.
    /// </summary>
    public interface IEntityItem
    {
        Guid Id { get; }

        Entity Entity { get; }
    }

    /// <summary>
    /// A contact as the client shows it.
    /// </summary>
    public class ContactItem : IEntityItem
    {
        public ContactItem()
        {
        }

        public ContactItem(Contact contact)
        {
            Id = contact.Id;
            FirstName = contact.FirstName;
            LastName = contact.LastName;
            IfSystem = contact.IsSystem;
            ContactSystemId = contact.Id;
        }

        public Guid Id { get; private set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Whether this is the system contact of a user.
        /// </summary>
        public bool IfSystem { get; private set; }

        /// <summary>
        /// The id of the contact on the server (the one projects list as participant).
        /// </summary>
        public Guid ContactSystemId { get; private set; }

        public Entity Entity
        {
            get { return new Entity(EntityType.Contact, Id); }
        }

        /// <summary>
        /// The full name: "First Last".
        /// </summary>
        public override string ToString()
        {
            return string.Join(" ", new[] { FirstName, LastName }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }

    /// <summary>
    /// A project as the client shows it.
    /// </summary>
    public class ProjectItem : IEntityItem
    {
        public ProjectItem(Project project)
        {
            Id = project.Id;
            Name = project.Name;
        }

        public Guid Id { get; }

        public string Name { get; }

        public Entity Entity
        {
            get { return new Entity(EntityType.Project, Id); }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
