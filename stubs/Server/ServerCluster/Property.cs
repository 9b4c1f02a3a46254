// Stand-in for the PELDEBEX server (cannot be had): phone numbers and categories.
namespace PELDEBEX.ServerCluster.Property
{
    using System;
    using PELDEBEX.ServerCluster.Entity;

    /// <summary>
    /// A phone number of an entity.
    /// </summary>
    public class PhoneNumber
    {
        public Guid Id { get; set; }

        public Entity Owner { get; set; }

        public string Number { get; set; }

        public bool IsDefault { get; set; }

        public override string ToString()
        {
            return Number;
        }
    }

    /// <summary>
    /// A category of business entities.
    /// </summary>
    public class Category
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool IsPublic { get; set; }
    }
}
