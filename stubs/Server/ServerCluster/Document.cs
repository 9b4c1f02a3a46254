// Stand-in for the PELDEBEX server (cannot be had): folders and documents.
namespace PELDEBEX.ServerCluster.Document
{
    using System;
    using PELDEBEX.ServerCluster.Relation;

    /// <summary>
    /// A folder of an entity's depot; a root folder has no parent.
    /// </summary>
    public class Folder
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid ParentId { get; set; }
    }

    /// <summary>
    /// A folder's id and name.
    /// </summary>
    public class FolderShort
    {
        public Guid FolderId { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// A stored document.
    /// </summary>
    public class Document
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }

        public Guid FolderId { get; set; }

        public Guid BinaryFileId { get; set; }

        public Guid CommentId { get; set; }
    }

    /// <summary>
    /// A document to insert: the document, its folder, its relations and the local file to upload.
    /// </summary>
    public class DocumentLong
    {
        public Document Document { get; set; }

        public FolderShort FolderShort { get; set; }

        public string TempLoc { get; set; }

        public ItemRelation[] ItemRelation { get; set; }
    }
}
