namespace PELDEBEX.Client.Access.Cache.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELDEBEX.Client.Access.Proxy;
    using PELDEBEX.Library.AutoCompleteTextbox;

    /// <summary>
    /// The contacts' names for auto-completion, read from the server.
    /// </summary>
    public static class ContactCache
    {
        /// <summary>
        /// The distinct first names of the contacts.
        /// </summary>
        public static AutoCompleteEntryCollection FirstNameCollection
        {
            get { return ToCollection(ServerProvider.Server.ContactDB.Contacts().Select(c => c.FirstName)); }
        }

        /// <summary>
        /// The distinct last names of the contacts.
        /// </summary>
        public static AutoCompleteEntryCollection LastNameCollection
        {
            get { return ToCollection(ServerProvider.Server.ContactDB.Contacts().Select(c => c.LastName)); }
        }

        /// <summary>
        /// The distinct last names of the contacts with this first name (ignoring case).
        /// </summary>
        public static AutoCompleteEntryCollection GetLastNameCollection(string firstName)
        {
            return ToCollection(ServerProvider.Server.ContactDB.Contacts()
                .Where(c => string.Equals(c.FirstName, firstName?.Trim(), StringComparison.OrdinalIgnoreCase))
                .Select(c => c.LastName));
        }

        private static AutoCompleteEntryCollection ToCollection(IEnumerable<string> names)
        {
            var collection = new AutoCompleteEntryCollection();
            collection.AddRange(names
                .Where(n => !string.IsNullOrWhiteSpace(n))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .Select(n => new AutoCompleteEntry(n, n)));
            return collection;
        }
    }
}
