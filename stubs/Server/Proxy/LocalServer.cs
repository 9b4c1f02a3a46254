// Stand-in for the PELDEBEX server (cannot be had): an in-process server keeping its state in a folder.
namespace PELDEBEX.Client.Access.Proxy
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using PELDEBEX.ServerCluster.Client;
    using PELDEBEX.ServerCluster.Entity;
    using PELDEBEX.ServerCluster.Property;
    using PELDEBEX.ServerCluster.Server;

    /// <summary>
    /// An in-process server: one JSON file per collection and the uploaded files in the subfolder "files".
    /// Every write is saved at once.
    /// </summary>
    public sealed class LocalServer : IClientImpl
    {
        private const string SeedPrefix = "PELDEBEX.Server.Seed.";
        private const int ChunkSize = 64 * 1024;

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented,
            Converters = { new StringEnumConverter() }
        };

        private readonly string _folder;

        internal readonly object Sync = new object();
        internal readonly JsonCollection<User> Users;
        internal readonly JsonCollection<Role> Roles;
        internal readonly JsonCollection<Contact> Contacts;
        internal readonly JsonCollection<ProjectLong> Projects;
        internal readonly JsonCollection<ParticipantRecord> Participants;
        internal readonly JsonCollection<FolderRecord> Folders;
        internal readonly JsonCollection<DocumentRecord> Documents;
        internal readonly JsonCollection<ScanRecord> Scans;
        internal readonly JsonCollection<CommentRecord> Comments;
        internal readonly JsonCollection<MessageRecord> Messages;
        internal readonly JsonCollection<ServerSetting> Settings;
        internal readonly JsonCollection<PhoneNumber> PhoneNumbers;
        internal readonly JsonCollection<Category> Categories;

        private LocalServer(string folder)
        {
            _folder = folder;
            Users = new JsonCollection<User>(folder, "users");
            Roles = new JsonCollection<Role>(folder, "roles");
            Contacts = new JsonCollection<Contact>(folder, "contacts");
            Projects = new JsonCollection<ProjectLong>(folder, "projects");
            Participants = new JsonCollection<ParticipantRecord>(folder, "participants");
            Folders = new JsonCollection<FolderRecord>(folder, "folders");
            Documents = new JsonCollection<DocumentRecord>(folder, "documents");
            Scans = new JsonCollection<ScanRecord>(folder, "scans");
            Comments = new JsonCollection<CommentRecord>(folder, "comments");
            Messages = new JsonCollection<MessageRecord>(folder, "messages");
            Settings = new JsonCollection<ServerSetting>(folder, "settings");
            PhoneNumbers = new JsonCollection<PhoneNumber>(folder, "phonenumbers");
            Categories = new JsonCollection<Category>(folder, "categories");

            UserDB = new LocalUserDB(this);
            ContactDB = new LocalContactDB(this);
            ProjectDB = new LocalProjectDB(this);
            FolderDB = new LocalFolderDB(this);
            DocumentDB = new LocalDocumentDB(this);
            ScanDB = new LocalScanDB(this);
            CommentDB = new LocalCommentDB(this);
            MessageProxy = new LocalMessageProxy(this);
            ServerSettingDB = new LocalServerSettingDB(this);
            PhoneNumberDB = new LocalPhoneNumberDB(this);
            CategoryDB = new LocalCategoryDB(this);
            LicenseDB = new LocalLicenseDB();
        }

        public IUserDB UserDB { get; }

        public IContactDB ContactDB { get; }

        public IProjectDB ProjectDB { get; }

        public IFolderDB FolderDB { get; }

        public IDocumentDB DocumentDB { get; }

        public IScanDB ScanDB { get; }

        public ICommentDB CommentDB { get; }

        public IMessageProxy MessageProxy { get; }

        public IServerSettingDB ServerSettingDB { get; }

        public IPhoneNumberDB PhoneNumberDB { get; }

        public ICategoryDB CategoryDB { get; }

        public ILicenseDB LicenseDB { get; }

        /// <summary>
        /// Opens the server kept in this folder (copying in the seed data when the folder holds no state yet),
        /// makes it <see cref="ServerProvider.Server"/> and returns it.
        /// </summary>
        public static IClientImpl Open(string folder)
        {
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            if (!Directory.EnumerateFiles(folder, "*.json").Any())
            {
                CopySeed(folder);
            }

            var server = new LocalServer(folder);
            ServerProvider.Server = server;
            return server;
        }

        public byte[] ReadBinaryFile(Guid binaryFileId)
        {
            var path = BinaryFilePath(binaryFileId);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        internal string BinaryFilePath(Guid binaryFileId)
        {
            return Path.Combine(_folder, "files", binaryFileId.ToString("N"));
        }

        /// <summary>
        /// Copies a local file into a new binary file in chunks, reporting each chunk;
        /// stops with an <see cref="OperationCanceledException"/> when asked to.
        /// </summary>
        internal Guid Upload(string sourceFile, Action<long, long> progress, Func<bool> cancelled)
        {
            var binaryFileId = Guid.NewGuid();
            var target = BinaryFilePath(binaryFileId);
            try
            {
                using (var input = File.OpenRead(sourceFile))
                using (var output = File.Create(target))
                {
                    var buffer = new byte[ChunkSize];
                    var total = input.Length;
                    long done = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (cancelled != null && cancelled())
                        {
                            throw new OperationCanceledException("The file upload was cancelled.");
                        }

                        output.Write(buffer, 0, read);
                        done += read;
                        progress?.Invoke(done, total);
                    }
                }
            }
            catch
            {
                File.Delete(target);
                throw;
            }

            return binaryFileId;
        }

        /// <summary>
        /// A deep copy, so that callers never share objects with the stored state.
        /// </summary>
        internal static T Clone<T>(T value)
        {
            return value == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, JsonSettings), JsonSettings);
        }

        internal static bool Same(Entity a, Entity b)
        {
            return a != null && b != null && a.Type == b.Type && a.Id == b.Id;
        }

        private static void CopySeed(string folder)
        {
            var assembly = typeof(LocalServer).Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith(SeedPrefix, StringComparison.Ordinal)))
            {
                using (var stream = assembly.GetManifestResourceStream(name))
                using (var file = File.Create(Path.Combine(folder, name.Substring(SeedPrefix.Length))))
                {
                    stream.CopyTo(file);
                }
            }
        }
    }

    /// <summary>
    /// A list kept in one JSON file of the server's folder.
    /// </summary>
    internal sealed class JsonCollection<T>
    {
        private readonly string _file;

        public JsonCollection(string folder, string name)
        {
            _file = Path.Combine(folder, name + ".json");
            Items = File.Exists(_file)
                ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(_file), LocalServer.JsonSettings) ?? new List<T>()
                : new List<T>();
        }

        public List<T> Items { get; }

        public void Add(T item)
        {
            Items.Add(item);
            Save();
        }

        public void Save()
        {
            var temp = _file + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(Items, LocalServer.JsonSettings));
            if (File.Exists(_file))
            {
                File.Delete(_file);
            }

            File.Move(temp, _file);
        }
    }
}
