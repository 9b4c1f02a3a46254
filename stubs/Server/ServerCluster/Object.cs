// Stand-in for the PELDEBEX server (cannot be had): item kinds and file upload arguments.
namespace PELDEBEX.ServerCluster.Object
{
    using PELDEBEX.ServerCluster.Entity;

    /// <summary>
    /// The kinds of items related to users and entities.
    /// </summary>
    public enum ItemType
    {
        Business,
        Scan,
        Document
    }

    /// <summary>
    /// The direction of an item seen from its user.
    /// </summary>
    public enum ItemDirection
    {
        Inbound,
        Outbound
    }

    /// <summary>
    /// What an uploaded binary file is for.
    /// </summary>
    public enum BinaryFileUploadType
    {
        Document,
        ScanSendTransmit
    }

    /// <summary>
    /// Describes a file upload: the owning entity (may be null), its purpose and the file name.
    /// </summary>
    public class FileUploadArgs
    {
        public FileUploadArgs(Entity owner, BinaryFileUploadType uploadType, string fileName)
        {
            Owner = owner;
            UploadType = uploadType;
            FileName = fileName;
        }

        public Entity Owner { get; set; }

        public BinaryFileUploadType UploadType { get; set; }

        public string FileName { get; set; }
    }
}
