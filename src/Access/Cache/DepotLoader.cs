namespace PELDEBEX.Client.Access.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELDEBEX.Client.Access.Proxy;
    using PELDEBEX.ServerCluster.Document;
    using PELDEBEX.ServerCluster.Entity;

    /// <summary>
    /// The folders of an entity's depot on the server.
    /// </summary>
    public class DepotLoader
    {
        private readonly IClientImpl _server;

        /// <summary>
        /// Loads the owner's depot, creating its root folder when it has none yet.
        /// </summary>
        public DepotLoader(Entity owner)
        {
            _server = ServerProvider.Server;
            var root = _server.FolderDB.RootFolder(owner);
            if (root == null)
            {
                root = new Folder { Name = "Root", ParentId = Guid.Empty };
                root.Id = _server.FolderDB.Insert(root, owner);
            }

            FolderRoot = new FolderShort { FolderId = root.Id, Name = root.Name };
        }

        public FolderShort FolderRoot { get; }

        public IEnumerable<FolderShort> FoldersFromParentId(Guid parentId)
        {
            return _server.FolderDB.FoldersFromParentId(parentId)
                .Select(f => new FolderShort { FolderId = f.Id, Name = f.Name })
                .ToList();
        }
    }
}
