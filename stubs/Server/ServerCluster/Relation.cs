// Stand-in for the PELDEBEX server (cannot be had): relations of items to entities and users.
namespace PELDEBEX.ServerCluster.Relation
{
    using System;
    using PELDEBEX.ServerCluster.Entity;
    using PELDEBEX.ServerCluster.Object;

    /// <summary>
    /// Relates an item to a business entity.
    /// </summary>
    public class ItemRelation
    {
        public ItemRelation(EntityType entityType, Guid entityId, ItemType itemType, Guid itemId)
        {
            EntityType = entityType;
            EntityId = entityId;
            ItemType = itemType;
            ItemId = itemId;
        }

        public EntityType EntityType { get; set; }

        public Guid EntityId { get; set; }

        public ItemType ItemType { get; set; }

        public Guid ItemId { get; set; }
    }

    /// <summary>
    /// Relates a new item to a user (e.g. a scan sent to the user).
    /// </summary>
    public class ItemNew
    {
        public Guid ItemId { get; set; }

        public ItemType ItemType { get; set; }

        public ItemDirection Direction { get; set; }

        public bool IsKnown { get; set; }

        public bool IsRead { get; set; }

        public Guid UserId { get; set; }
    }
}
