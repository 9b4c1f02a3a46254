namespace PELDEBEX.Client.Framework.Business
{
    using System;
    using PELDEBEX.ServerCluster.Client;

    /// <summary>
    /// A user as the client shows it.
    /// </summary>
    public class UserItem
    {
        public UserItem(User user)
        {
            Id = user.Id;
            ContactId = user.ContactId;
            Name = user.Name;
        }

        public Guid Id { get; }

        /// <summary>
        /// The id of the user's own contact.
        /// </summary>
        public Guid ContactId { get; }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A role as the client shows it.
    /// </summary>
    public class RoleItem
    {
        public RoleItem(Role role)
        {
            RoleId = role.Id;
            Name = role.Name;
        }

        public Guid RoleId { get; }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A node of the user list: a role (holding users) or a user.
    /// </summary>
    public class UserTreeItem
    {
        /// <summary>
        /// What a node stands for.
        /// </summary>
        public enum ItemType
        {
            Role,
            User
        }

        public UserTreeItem(RoleItem roleItem)
        {
            Type = ItemType.Role;
            RoleItem = roleItem;
        }

        public UserTreeItem(UserItem userItem)
        {
            Type = ItemType.User;
            UserItem = userItem;
        }

        public ItemType Type { get; }

        /// <summary>
        /// The role of a role node; null for a user node.
        /// </summary>
        public RoleItem RoleItem { get; }

        /// <summary>
        /// The user of a user node; null for a role node.
        /// </summary>
        public UserItem UserItem { get; }

        public override string ToString()
        {
            return Type == ItemType.Role ? RoleItem.Name : UserItem.Name;
        }
    }
}
