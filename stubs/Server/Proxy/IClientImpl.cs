// Stand-in for the PELDEBEX server (cannot be had): the client's proxy interfaces to the server.
namespace PELDEBEX.Client.Access.Proxy
{
    using System;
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

    /// <summary>
    /// Holds the server the client talks to.
    /// </summary>
    public static class ServerProvider
    {
        public static IClientImpl Server { get; set; }
    }

    /// <summary>
    /// The server as the client sees it: one accessor per kind of data.
    /// </summary>
    public interface IClientImpl
    {
        IUserDB UserDB { get; }

        IContactDB ContactDB { get; }

        IProjectDB ProjectDB { get; }

        IFolderDB FolderDB { get; }

        IDocumentDB DocumentDB { get; }

        IScanDB ScanDB { get; }

        ICommentDB CommentDB { get; }

        IMessageProxy MessageProxy { get; }

        IServerSettingDB ServerSettingDB { get; }

        IPhoneNumberDB PhoneNumberDB { get; }

        ICategoryDB CategoryDB { get; }

        ILicenseDB LicenseDB { get; }

        /// <summary>
        /// The content of a stored binary file (a scan's or a document's); null when there is none.
        /// </summary>
        byte[] ReadBinaryFile(Guid binaryFileId);
    }

    /// <summary>
    /// Users, roles and the sign-in.
    /// </summary>
    public interface IUserDB
    {
        /// <summary>
        /// Signs in the user with this user name (no password); throws for an unknown user.
        /// </summary>
        User SignIn(string userName);

        User[] Users();

        Role[] Roles();
    }

    /// <summary>
    /// Contacts.
    /// </summary>
    public interface IContactDB
    {
        Guid Insert(ContactLong contactLong);

        Contact Read(Guid contactId);

        Contact[] Contacts();
    }

    /// <summary>
    /// Projects and their participants.
    /// </summary>
    public interface IProjectDB
    {
        Guid Insert(ProjectLong projectLong);

        Project ProjectFromProjectId(Guid projectId);

        Project[] Projects();

        Entity[] Participants(Guid projectId);

        /// <summary>
        /// Adds a participant to a project; a participant already there is not added again.
        /// </summary>
        void InsertParticipant(Guid projectId, Entity participant, bool isPrimary);
    }

    /// <summary>
    /// Folders of entities' depots.
    /// </summary>
    public interface IFolderDB
    {
        Guid Insert(Folder folder, Entity owner);

        /// <summary>
        /// The owner's root folder; null when it has none yet.
        /// </summary>
        Folder RootFolder(Entity owner);

        Folder[] FoldersFromParentId(Guid parentId);
    }

    /// <summary>
    /// Documents stored in folders.
    /// </summary>
    public interface IDocumentDB
    {
        /// <summary>
        /// Stores the file at TempLoc as a document in the document's folder, with its comment.
        /// </summary>
        Guid Insert(DocumentLong documentLong, FileUploadArgs fileUploadArgs, Guid commentId);

        Document[] DocumentsFromFolderId(Guid folderId);
    }

    /// <summary>
    /// Scans sent to users.
    /// </summary>
    public interface IScanDB
    {
        /// <summary>
        /// Raised while a scan's file is uploaded, after each chunk.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnProgress;

        /// <summary>
        /// Stores a scan with its relations to users; uploads the file at TempLoc unless
        /// Scan.BinaryFileId names a stored binary file, which is then reused.
        /// </summary>
        Guid Insert(ScanLong scanLong, ItemNew[] relates);

        Scan Read(Guid scanId);

        /// <summary>
        /// The scans related to a user.
        /// </summary>
        Scan[] ScansFromUserId(Guid userId);

        /// <summary>
        /// Makes a running upload stop with an <see cref="OperationCanceledException"/>.
        /// </summary>
        void CancelFileUpload();
    }

    /// <summary>
    /// Comments (HTML bodies).
    /// </summary>
    public interface ICommentDB
    {
        Guid SetComment(string html, Entity entity);

        string GetComment(Guid commentId);
    }

    /// <summary>
    /// Messages queued for users.
    /// </summary>
    public interface IMessageProxy
    {
        /// <summary>
        /// Queues the message for each of its ToUserIds.
        /// </summary>
        void SendMessageToClientMSMQ(MessageEventArgs args);

        MessageEventArgs[] MessagesFromUserId(Guid userId);
    }

    /// <summary>
    /// Server settings.
    /// </summary>
    public interface IServerSettingDB
    {
        /// <summary>
        /// The setting with this key; null when there is none.
        /// </summary>
        ServerSetting Get(string key);
    }

    /// <summary>
    /// Phone numbers of entities.
    /// </summary>
    public interface IPhoneNumberDB
    {
        /// <summary>
        /// The entity's default phone number; null when it has none.
        /// </summary>
        PhoneNumber ReadDefault(Entity entity);
    }

    /// <summary>
    /// Categories.
    /// </summary>
    public interface ICategoryDB
    {
        Category GetPublicCategory();
    }

    /// <summary>
    /// The licence of the client's features.
    /// </summary>
    public interface ILicenseDB
    {
        bool IsEnabled(ClientFeatureType feature);
    }
}
