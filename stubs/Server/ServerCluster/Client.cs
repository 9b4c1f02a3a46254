// Stand-in for the PELDEBEX server (cannot be had): users, roles, contacts and projects.
namespace PELDEBEX.ServerCluster.Client
{
    using System;
    using System.Collections.Generic;
    using PELDEBEX.ServerCluster.Entity;
    using PELDEBEX.ServerCluster.Extension;

    /// <summary>
    /// A user who can sign in; each user has a contact.
    /// </summary>
    public class User
    {
        public Guid Id { get; set; }

        public string UserName { get; set; }

        public string Name { get; set; }

        public Guid ContactId { get; set; }
    }

    /// <summary>
    /// A role holding users.
    /// </summary>
    public class Role
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public List<Guid> UserIds { get; set; } = new List<Guid>();
    }

    /// <summary>
    /// A contact (a person); system contacts belong to users.
    /// </summary>
    public class Contact
    {
        public Guid Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Guid OwnerId { get; set; }

        public bool IsSystem { get; set; }
    }

    /// <summary>
    /// A contact with its owner, as inserted.
    /// </summary>
    public class ContactLong
    {
        public Contact Contact { get; set; }

        public Entity OwnerEntity { get; set; }
    }

    /// <summary>
    /// The panels a project may show.
    /// </summary>
    [Flags]
    public enum ItemPanel
    {
        None = 0,
        Document = 1,
        Participant = 2,
        Comment = 4,
        Scan = 8
    }

    /// <summary>
    /// A project (e.g. an insurance policy).
    /// </summary>
    public class Project
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string TicketId { get; set; }

        public bool IsRemoved { get; set; }

        public bool AllowEditStatus { get; set; }

        public bool AllowEditPercentComplete { get; set; }

        public bool AllowEditAll { get; set; }

        public ItemPanel AllowItemPanels { get; set; }

        public Guid OwnerId { get; set; }

        public Guid TypeId { get; set; }
    }

    /// <summary>
    /// A project with its owner, business entities and custom fields, as inserted.
    /// </summary>
    public class ProjectLong
    {
        public Project Project { get; set; }

        public Entity[] BusinessEntities { get; set; }

        public Entity OwnerEntity { get; set; }

        public ProjectExtension Extension { get; set; }
    }
}
