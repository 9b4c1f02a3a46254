/*
 * Files scanned documents under a policy. It looks up a policy (project) by number and a client
 * (contact) by name, creates whichever is missing, and links the client to the policy as a
 * participant. It then uploads each file into a folder named after the document type and deletes
 * the local file. A caller fills FirstName, LastName and PolicyNumber, then calls MatchBasicInfo,
 * which sets IsExistingPolicy, IsExistingClient, PolicyId, ClientId and MatchList. The caller may
 * then change ClientId or the type fields before calling Run, which depends on those flags. The
 * choice lists come from semicolon-separated server settings, and RunWorker calls Run through
 * AsyncWorker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;

namespace PELDEBEX.Client.Workstation.ScanStation.TorsaRix
{
    /// <summary>
    /// Carries state from MatchBasicInfo to Run, so the same instance must be used for both calls.
    /// </summary>
    public class Workflow
    {
        static readonly ILogger Log = AppLogger.CreateLogger(System.Reflection.MethodInfo.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Set once in the constructor and used for settings, phone numbers, categories, folders,
        /// comments and documents.
        /// </summary>
        IClientImpl _clientImpl;
        /// <summary>
        /// Ids of matched contacts that are already participants of the found policy; filled by
        /// MatchBasicInfo and read by IsClientParticipant.
        /// </summary>
        readonly List<Guid> _participantClientIds = new List<Guid>();
        public IList<string> Files { get; private set; }

        /// <summary>
        /// These keys name server settings, and three of them also name project extension fields
        /// through CustomField.GetName; the document type is used as a folder name instead.
        /// </summary>
        public const string TorsaRixCompanyTypeKey = "torsarix_company_type";
        public const string TorsaRixDocumentTypeKey = "torsarix_document_type";
        public const string TorsaRixInsuranceLineKey = "torsarix_insurance_line";
        public const string TorsaRixOfficeKey = "torsarix_office";

        public bool IsExistingPolicy { get; set; }
        public bool IsExistingClient { get; set; }

        // This is a boolean flag to determine wether we should create a new participant for the
        //  policy or just use the exising one
        public bool IsClientParticipant { get { return IsExistingPolicy && _participantClientIds.Contains(ClientId); } }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PolicyNumber { get; set; }
        public Guid PolicyId { get; set; }
        public List<MatchInfo> MatchList { get; private set; }
        public Guid ClientId { get; set; }
        public string CompanyType { get; set; }
        public string DocumentType { get; set; }
        public string InsuranceLine { get; set; }
        public string Office { get; set; }

        /// <summary>
        /// Splits on ';' without trimming or dropping empty entries, so "Auto;Home" gives two items
        /// and "Auto;" gives "Auto" and an empty string; a missing setting or null value gives an
        /// empty list.
        /// </summary>
        List<string> GetServerConfigValue(string key)
        {
            List<string> results = new List<string>();
            ServerSetting settingsKeyValue = _clientImpl.ServerSettingDB.Get(key);
            if ((settingsKeyValue != null) && (settingsKeyValue.Value != null))
            {
                string[] values = settingsKeyValue.Value.Split(';');
                results.AddRange(values);
            }

            return results;
        }

        public List<string> GetCompanyTypes()
        {
            return GetServerConfigValue(TorsaRixCompanyTypeKey);
        }

        public List<string> GetDocumentTypes()
        {
            return GetServerConfigValue(TorsaRixDocumentTypeKey);
        }

        public List<string> GetInsuranceLines()
        {
            return GetServerConfigValue(TorsaRixInsuranceLineKey);
        }

        public List<string> GetOffices()
        {
            return GetServerConfigValue(TorsaRixOfficeKey);
        }

        public void MatchBasicInfo()
        {
            // When several projects carry this name, only the first is treated as the policy.
            IList<IEntityItem> projectItems = CommonDB.GetEntityItemsFromName(EntityType.Project, PolicyNumber, false);
            List<Guid> existingParticipantIds = new List<Guid>();

            IsExistingPolicy = (projectItems.Count != 0);
            if (projectItems.Count != 0)
            {
                PolicyId = projectItems[0].Id;

                existingParticipantIds.AddRange(ProjectDB.FindProjectParticipants(PolicyId, EntityType.Contact).Select(item => item.Id));
            }

            // The ContactItem is built only to produce the name string that contacts are searched
            // by.
            ContactItem contactItem = new ContactItem() { FirstName = FirstName, LastName = LastName };
            IList<IEntityItem> contacts = CommonDB.GetEntityItemsFromName(EntityType.Contact, contactItem.ToString(), false);

            IsExistingClient = (contacts.Count != 0);
            // Both lists are cleared, so repeated calls replace earlier results instead of adding
            // to them.
            MatchList.Clear();
            _participantClientIds.Clear();

            foreach (ContactItem contact in contacts)
            {
                if (IsExistingPolicy)
                {
                    // For system contacts the participant is stored under ContactSystemId, so that
                    // id is the one compared, while contact.Id is recorded so it matches ClientId.
                    if (existingParticipantIds.Contains(contact.IfSystem ? contact.ContactSystemId : contact.Id))
                    {
                        _participantClientIds.Add(contact.Id);
                    }
                }

                // A contact without a default phone gets a null Phone in its MatchInfo.
                PhoneNumber phoneNumber = _clientImpl.PhoneNumberDB.ReadDefault(contact.Entity);

                MatchList.Add(new MatchInfo()
                {
                    ClientId = contact.Id,
                    Name = contact.ToString(),
                    Phone = ((phoneNumber == null) ? null : phoneNumber.ToString())
                });
            }

            // The first match becomes the default client; with no matches, ClientId keeps its
            // earlier value, which is Guid.Empty on a new instance.
            if (MatchList.Count != 0)
            {
                ClientId = MatchList[0].ClientId;
            }
        }

        /// <summary>
        /// The steps run in a fixed order: the policy comes first because the participant link
        /// needs its item, the client before the link, and the folder before the uploads.
        /// </summary>
        public void Run()
        {
            Entity policyEntity;
            ProjectItem policyProjectItem;
            if (!IsExistingPolicy)
            {
                ProjectLong projectLong = new ProjectLong();
                projectLong.Project = new Project() { Name = PolicyNumber, TicketId = "" };
                projectLong.Project.IsRemoved = false;
                projectLong.Project.AllowEditStatus = true;
                projectLong.Project.AllowEditPercentComplete = true;
                projectLong.Project.AllowEditAll = true;
                // Starts from zero and ORs in every nonzero ItemPanel value, enabling all panels
                // on the new policy.
                projectLong.Project.AllowItemPanels = 0;
                foreach (ItemPanel value in Enum.GetValues(typeof(ItemPanel)))
                {
                    if (value != 0)
                    {
                        projectLong.Project.AllowItemPanels |= value;
                    }
                }

                // The policy is linked to the public category only when one exists; otherwise
                // BusinessEntities is left unset.
                Category publicCategory = _clientImpl.CategoryDB.GetPublicCategory();
                if (publicCategory != null)
                {
                    projectLong.BusinessEntities = new Entity[1];
                    projectLong.BusinessEntities[0] = new Entity(EntityType.Category, publicCategory.Id);
                }

                projectLong.Project.OwnerId = Global.Global.LoginUserId;
                projectLong.OwnerEntity = new Entity(EntityType.Role, Global.Global.LoginUserId);
                projectLong.Project.TypeId = Guid.Empty;
                projectLong.Extension = new ProjectExtension();
                projectLong.Extension.Extensions.Add(CustomField.GetName(TorsaRixInsuranceLineKey), InsuranceLine);
                projectLong.Extension.Extensions.Add(CustomField.GetName(TorsaRixCompanyTypeKey), CompanyType);
                projectLong.Extension.Extensions.Add(CustomField.GetName(TorsaRixOfficeKey), Office);

                // Insert returns the stored project, and its assigned Id becomes PolicyId.
                projectLong = ProjectDB.Insert(this, projectLong);
                PolicyId = projectLong.Project.Id;

                policyEntity = new Entity(EntityType.Project, PolicyId);
                policyProjectItem = new ProjectItem(_clientImpl.ProjectDB.ProjectFromProjectId(PolicyId));
            }
            else
            {
                policyEntity = new Entity(EntityType.Project, PolicyId);
                policyProjectItem = (ProjectItem)CommonDB.GetEntityItem(policyEntity);
            }

            if (!IsExistingClient)
            {
                ContactLong contactLong = new ContactLong();
                contactLong.Contact = new Contact() { FirstName = FirstName, LastName = LastName };
                contactLong.Contact.OwnerId = Global.Global.LoginUserId;

                contactLong.OwnerEntity = new Entity(EntityType.Role, Global.Global.LoginUserId);

                // The new contact's id replaces any ClientId chosen from MatchList.
                ClientId = ContactDB.Insert(this, contactLong);
            }

            // A new policy always gets the link, because IsClientParticipant requires
            // IsExistingPolicy; a new client's id is never in the participant list, so it is
            // linked too.
            if (!IsClientParticipant)
            {
                ContactItem contactItem = (ContactItem)CommonDB.GetEntityItem(new Entity(EntityType.Contact, ClientId));

                ProjectDB.InsertProjectParticipant(policyProjectItem, contactItem, false);
            }

            DepotLoader depotLoader = new DepotLoader(policyEntity);
            // Only the root's direct child folders are searched, ignoring case, so "invoices"
            // finds an existing "Invoices" folder; otherwise a folder is created under the root.
            FolderShort folder = depotLoader.FoldersFromParentId(depotLoader.FolderRoot.FolderId).FirstOrDefault(o => string.Compare(o.Name, DocumentType, StringComparison.OrdinalIgnoreCase) == 0);
            if (folder == null)
            {
                Folder createFolder = new Folder
                {
                    Name = DocumentType,
                    ParentId = depotLoader.FolderRoot.FolderId
                };
                Guid folderId = _clientImpl.FolderDB.Insert(createFolder, policyEntity);
                // The FolderShort is built from the inserted id and name instead of reloading the
                // folder.
                folder = new FolderShort
                {
                    Name = DocumentType,
                    FolderId = folderId
                };
            }

            foreach (string file in Files)
            {
                DateTime now = DateTime.UtcNow;
                // The name is the UTC time as year-month-day-hourminutesecond plus the source
                // file's extension, for example "-093005.pdf" at the end for a PDF scanned at
                // 09:30:05.
                string name = string.Format("{0:d4}-{1:d2}-{2:d2}-{3:d2}{4:d2}{5:d2}{6}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, Path.GetExtension(file));

                DocumentLong documentLong = new DocumentLong()
                {
                    Document = new Document()
                    {
                        Name = name,
                        Size = new FileInfo(file).Length
                    },
                    FolderShort = folder,
                    TempLoc = file,
                    ItemRelation = new ItemRelation[]
                    {
                        new ItemRelation(EntityType.Project, PolicyId, ItemType.Business, Guid.Empty)
                    }
                };

                FileUploadArgs fileUploadArgs = new FileUploadArgs(policyEntity, BinaryFileUploadType.Document, name);

                // Each file gets its own comment on the policy with the localized import text, and
                // that comment's id is passed to the document insert.
                string commentString = LanguageService.GetString("Workstation.ScanStation.Scanning.Watcher.ImportedPrefix1");
                Guid commentId = _clientImpl.CommentDB.SetComment(commentString, policyEntity);

                _clientImpl.DocumentDB.Insert(documentLong, fileUploadArgs, commentId);

                // Deleting happens only after the upload call returns; clearing attributes removes
                // read-only so Delete can run, and a failure is logged while the loop goes on to
                // the next file.
                try
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception raised while trying to delete file");
                }
            }
        }

        /// <summary>
        /// The file list is kept as given and is read later by Run.
        /// </summary>
        public Workflow(IList<string> files)
        {
            _clientImpl = ServerProvider.Server;

            Files = files;
            MatchList = new List<MatchInfo>();
        }
    }

    /// <summary>
    /// Runs the workflow through AsyncWorker; the result is always null, because Run returns
    /// nothing.
    /// </summary>
    public class RunWorker : AsyncWorker<Workflow, object>
    {
        protected override object _Run(Workflow param)
        {
            param.Run();

            return null;
        }
    }

}
