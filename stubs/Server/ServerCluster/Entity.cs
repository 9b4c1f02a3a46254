// Stand-in for the PELDEBEX server (cannot be had): the reference to a business entity.
namespace PELDEBEX.ServerCluster.Entity
{
    using System;

    /// <summary>
    /// The kinds of business entities the server keeps.
    /// </summary>
    public enum EntityType
    {
        Contact,
        Project,
        Category,
        Role
    }

    /// <summary>
    /// A reference to a business entity: its type and id.
    /// </summary>
    public class Entity
    {
        public Entity(EntityType type, Guid id)
        {
            Type = type;
            Id = id;
        }

        public EntityType Type { get; set; }

        public Guid Id { get; set; }
    }
}
