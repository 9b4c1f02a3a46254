// Stand-in for the PELDEBEX server (cannot be had): the data accessors of the in-process server.
namespace PELDEBEX.Client.Access.Proxy
{
    using System;
    using System.IO;
    using System.Linq;
    using PELDEBEX.ServerCluster.Client;
    using PELDEBEX.ServerCluster.Common;
    using PELDEBEX.ServerCluster.Core;
    using PELDEBEX.ServerCluster.Document;
    using PELDEBEX.ServerCluster.Entity;
    using PELDEBEX.ServerCluster.License;
    using PELDEBEX.ServerCluster.Object;
    using PELDEBEX.ServerCluster.Property;
    using PELDEBEX.ServerCluster.Relation;
    using PELDEBEX.ServerCluster.Scan;
    using PELDEBEX.ServerCluster.Server;

    internal sealed class ParticipantRecord
    {
        public Guid ProjectId { get; set; }

        public Entity Participant { get; set; }

        public bool IsPrimary { get; set; }
    }

    internal sealed class FolderRecord
    {
        public Folder Folder { get; set; }

        public Entity Owner { get; set; }
    }

    internal sealed class DocumentRecord
    {
        public Document Document { get; set; }

        public ItemRelation[] ItemRelation { get; set; }
    }

    internal sealed class ScanRecord
    {
        public Scan Scan { get; set; }

        public ItemNew[] ItemNew { get; set; }
    }

    internal sealed class CommentRecord
    {
        public Guid Id { get; set; }

        public string Html { get; set; }

        public Entity Owner { get; set; }
    }

    internal sealed class MessageRecord
    {
        public Guid UserId { get; set; }

        public DateTime Queued { get; set; }

        public MessageEventArgs Message { get; set; }
    }

    internal sealed class LocalUserDB : IUserDB
    {
        private readonly LocalServer _server;

        public LocalUserDB(LocalServer server)
        {
            _server = server;
        }

        public User SignIn(string userName)
        {
            lock (_server.Sync)
            {
                var user = _server.Users.Items.FirstOrDefault(u => string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                {
                    throw new UnauthorizedAccessException(string.Format("Unknown user '{0}'.", userName));
                }

                return LocalServer.Clone(user);
            }
        }

        public User[] Users()
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Users.Items.ToArray());
            }
        }

        public Role[] Roles()
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Roles.Items.ToArray());
            }
        }
    }

    internal sealed class LocalContactDB : IContactDB
    {
        private readonly LocalServer _server;

        public LocalContactDB(LocalServer server)
        {
            _server = server;
        }

        public Guid Insert(ContactLong contactLong)
        {
            var contact = LocalServer.Clone(contactLong.Contact);
            contact.Id = Guid.NewGuid();
            lock (_server.Sync)
            {
                _server.Contacts.Add(contact);
            }

            return contact.Id;
        }

        public Contact Read(Guid contactId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Contacts.Items.FirstOrDefault(c => c.Id == contactId));
            }
        }

        public Contact[] Contacts()
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Contacts.Items.ToArray());
            }
        }
    }

    internal sealed class LocalProjectDB : IProjectDB
    {
        private readonly LocalServer _server;

        public LocalProjectDB(LocalServer server)
        {
            _server = server;
        }

        public Guid Insert(ProjectLong projectLong)
        {
            var stored = LocalServer.Clone(projectLong);
            stored.Project.Id = Guid.NewGuid();
            lock (_server.Sync)
            {
                _server.Projects.Add(stored);
            }

            return stored.Project.Id;
        }

        public Project ProjectFromProjectId(Guid projectId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Projects.Items.FirstOrDefault(p => p.Project.Id == projectId)?.Project);
            }
        }

        public Project[] Projects()
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Projects.Items.Select(p => p.Project).ToArray());
            }
        }

        public Entity[] Participants(Guid projectId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Participants.Items.Where(p => p.ProjectId == projectId).Select(p => p.Participant).ToArray());
            }
        }

        public void InsertParticipant(Guid projectId, Entity participant, bool isPrimary)
        {
            lock (_server.Sync)
            {
                if (_server.Projects.Items.All(p => p.Project.Id != projectId))
                {
                    throw new ArgumentException("Unknown project.", nameof(projectId));
                }

                if (_server.Participants.Items.Any(p => p.ProjectId == projectId && LocalServer.Same(p.Participant, participant)))
                {
                    return;
                }

                _server.Participants.Add(new ParticipantRecord { ProjectId = projectId, Participant = LocalServer.Clone(participant), IsPrimary = isPrimary });
            }
        }
    }

    internal sealed class LocalFolderDB : IFolderDB
    {
        private readonly LocalServer _server;

        public LocalFolderDB(LocalServer server)
        {
            _server = server;
        }

        public Guid Insert(Folder folder, Entity owner)
        {
            var stored = LocalServer.Clone(folder);
            stored.Id = Guid.NewGuid();
            lock (_server.Sync)
            {
                if (stored.ParentId != Guid.Empty && _server.Folders.Items.All(f => f.Folder.Id != stored.ParentId))
                {
                    throw new ArgumentException("Unknown parent folder.", nameof(folder));
                }

                _server.Folders.Add(new FolderRecord { Folder = stored, Owner = LocalServer.Clone(owner) });
            }

            return stored.Id;
        }

        public Folder RootFolder(Entity owner)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Folders.Items.FirstOrDefault(f => f.Folder.ParentId == Guid.Empty && LocalServer.Same(f.Owner, owner))?.Folder);
            }
        }

        public Folder[] FoldersFromParentId(Guid parentId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Folders.Items.Where(f => parentId != Guid.Empty && f.Folder.ParentId == parentId).Select(f => f.Folder).ToArray());
            }
        }
    }

    internal sealed class LocalDocumentDB : IDocumentDB
    {
        private readonly LocalServer _server;

        public LocalDocumentDB(LocalServer server)
        {
            _server = server;
        }

        public Guid Insert(DocumentLong documentLong, FileUploadArgs fileUploadArgs, Guid commentId)
        {
            var document = LocalServer.Clone(documentLong.Document);
            document.FolderId = documentLong.FolderShort.FolderId;
            lock (_server.Sync)
            {
                if (_server.Folders.Items.All(f => f.Folder.Id != document.FolderId))
                {
                    throw new ArgumentException("Unknown folder.", nameof(documentLong));
                }
            }

            document.Id = Guid.NewGuid();
            document.Size = new FileInfo(documentLong.TempLoc).Length;
            document.CommentId = commentId;
            document.BinaryFileId = _server.Upload(documentLong.TempLoc, null, null);
            var relations = LocalServer.Clone(documentLong.ItemRelation) ?? new ItemRelation[0];
            foreach (var relation in relations)
            {
                relation.ItemId = document.Id;
            }

            lock (_server.Sync)
            {
                _server.Documents.Add(new DocumentRecord { Document = document, ItemRelation = relations });
            }

            return document.Id;
        }

        public Document[] DocumentsFromFolderId(Guid folderId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Documents.Items.Where(d => d.Document.FolderId == folderId).Select(d => d.Document).ToArray());
            }
        }
    }

    internal sealed class LocalScanDB : IScanDB
    {
        private readonly LocalServer _server;
        private volatile bool _cancel;

        public LocalScanDB(LocalServer server)
        {
            _server = server;
        }

        public event EventHandler<FileTransferEventArgs> OnProgress;

        public Guid Insert(ScanLong scanLong, ItemNew[] relates)
        {
            _cancel = false;
            var scan = LocalServer.Clone(scanLong.Scan);
            var name = scan.FileName ?? Path.GetFileName(scanLong.TempLoc);
            if (scan.BinaryFileId != Guid.Empty && File.Exists(_server.BinaryFilePath(scan.BinaryFileId)))
            {
                var size = new FileInfo(_server.BinaryFilePath(scan.BinaryFileId)).Length;
                OnProgress?.Invoke(this, new FileTransferEventArgs(size, size, name));
            }
            else
            {
                scan.BinaryFileId = _server.Upload(scanLong.TempLoc, (done, total) => OnProgress?.Invoke(this, new FileTransferEventArgs(done, total, name)), () => _cancel);
            }

            scan.Id = Guid.NewGuid();
            var items = LocalServer.Clone(relates) ?? new ItemNew[0];
            foreach (var item in items)
            {
                item.ItemId = scan.Id;
            }

            lock (_server.Sync)
            {
                _server.Scans.Add(new ScanRecord { Scan = scan, ItemNew = items });
            }

            return scan.Id;
        }

        public Scan Read(Guid scanId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Scans.Items.FirstOrDefault(s => s.Scan.Id == scanId)?.Scan);
            }
        }

        public Scan[] ScansFromUserId(Guid userId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Scans.Items.Where(s => s.ItemNew.Any(i => i.UserId == userId)).Select(s => s.Scan).ToArray());
            }
        }

        public void CancelFileUpload()
        {
            _cancel = true;
        }
    }

    internal sealed class LocalCommentDB : ICommentDB
    {
        private readonly LocalServer _server;

        public LocalCommentDB(LocalServer server)
        {
            _server = server;
        }

        public Guid SetComment(string html, Entity entity)
        {
            var comment = new CommentRecord { Id = Guid.NewGuid(), Html = html, Owner = LocalServer.Clone(entity) };
            lock (_server.Sync)
            {
                _server.Comments.Add(comment);
            }

            return comment.Id;
        }

        public string GetComment(Guid commentId)
        {
            lock (_server.Sync)
            {
                return _server.Comments.Items.FirstOrDefault(c => c.Id == commentId)?.Html;
            }
        }
    }

    internal sealed class LocalMessageProxy : IMessageProxy
    {
        private readonly LocalServer _server;

        public LocalMessageProxy(LocalServer server)
        {
            _server = server;
        }

        public void SendMessageToClientMSMQ(MessageEventArgs args)
        {
            lock (_server.Sync)
            {
                foreach (var userId in args.ToUserIds.Distinct())
                {
                    _server.Messages.Items.Add(new MessageRecord { UserId = userId, Queued = DateTime.UtcNow, Message = LocalServer.Clone(args) });
                }

                _server.Messages.Save();
            }
        }

        public MessageEventArgs[] MessagesFromUserId(Guid userId)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Messages.Items.Where(m => m.UserId == userId).Select(m => m.Message).ToArray());
            }
        }
    }

    internal sealed class LocalServerSettingDB : IServerSettingDB
    {
        private readonly LocalServer _server;

        public LocalServerSettingDB(LocalServer server)
        {
            _server = server;
        }

        public ServerSetting Get(string key)
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Settings.Items.FirstOrDefault(s => s.Key == key));
            }
        }
    }

    internal sealed class LocalPhoneNumberDB : IPhoneNumberDB
    {
        private readonly LocalServer _server;

        public LocalPhoneNumberDB(LocalServer server)
        {
            _server = server;
        }

        public PhoneNumber ReadDefault(Entity entity)
        {
            lock (_server.Sync)
            {
                var numbers = _server.PhoneNumbers.Items.Where(p => LocalServer.Same(p.Owner, entity)).ToList();
                return LocalServer.Clone(numbers.FirstOrDefault(p => p.IsDefault) ?? numbers.FirstOrDefault());
            }
        }
    }

    internal sealed class LocalCategoryDB : ICategoryDB
    {
        private readonly LocalServer _server;

        public LocalCategoryDB(LocalServer server)
        {
            _server = server;
        }

        public Category GetPublicCategory()
        {
            lock (_server.Sync)
            {
                return LocalServer.Clone(_server.Categories.Items.FirstOrDefault(c => c.IsPublic));
            }
        }
    }

    /// <summary>
    /// The licence stand-in: it refuses every feature.
    /// </summary>
    internal sealed class LocalLicenseDB : ILicenseDB
    {
        public bool IsEnabled(ClientFeatureType feature)
        {
            return false;
        }
    }
}
