/*
 * Runs the scan station screen. The left side holds a list of scanned files with a business panel
 * beneath it, and the right side holds a viewer module. A toolbar merges the selected files into a
 * PDF, edits a per-file comment, runs a wizard and switches the list's view mode. The constructor
 * builds the designer layout, then creates the viewer module, the list and the business panel, and
 * only then wires events. After that, the list's focus, selection and view-mode events drive the
 * viewer, the toolbar visibility and the view-mode menu. Comments are kept as MHT files,
 * referenced from records in the local store m_scanDao, which ShowComment reads and comment_Save
 * writes. Files dropped on a role or user node of the business panel are passed to a send dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Dialogs.Core.View;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using Microsoft.Extensions.Logging;
using PdfMergeModels;
using PdfMergeWorkers;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.DragDrop;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Scan.Preview.EventArgs;
using PELDEBEX.Client.Framework.Windows.DragItems;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Workstation.ScanStation.TorsaRix;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.SendItems;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Mail;
using DragDropEffects = System.Windows.Forms.DragDropEffects;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    /// <summary>
    /// 掃描模æ¬ä¸»ç®é¢æ§å¶
    /// </summary>
    [Framework.Attributes.Module("Workstation.ScanStation.Modules.CtrlMain")]
    public sealed class CtrlMain : BaseUserControl
    {
        /// <summary>
        /// æ¥å¿è®°å½??
        /// </summary>
        private static readonly ILogger  Logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// æå?å??????è¡¨ææ§??
        /// </summary>
        private CtrlScanList m_ctrlScanList;

        /// <summary>
        /// ç¶èµ?æä»¶å¤¹
        /// </summary>
        private string m_parentFolder;

        /// <summary>
        /// é¢è?æ¨¡ç??
        /// </summary>
        private IModule m_viewer;

        /// <summary>
        /// æ¥­åæé¢æ¿æ¨¡ç??
        /// </summary>
        private IModule m_businessPanel;

        /// <summary>
        /// æé«è®¿é®æ°æ®åºå¯¹è±¡
        /// </summary>
        private IScanDao m_scanDao;

        /// <summary>
        /// Cached delegate to ShowFocusedFile. It is created on the first focus change that arrives
        /// off the UI thread and reused by Invoke after that.
        /// </summary>
        private EventHandler<FocusedFileChangedEventArgs> m_onFocusedFileChanged;

        /// <summary>
        /// Designer container that owns the bar, dock and popup components; it is disposed in
        /// Dispose.
        /// </summary>
        private IContainer components;
        private DockManager m_dockManager;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlTop;
        /// <summary>
        /// The file-list panel and the business panel stack inside m_pnlLeft, and the viewer panel
        /// fills the rest of the control.
        /// </summary>
        private PanelControl m_pnlFileList;
        private PanelControl m_pnlBusinessPanel;
        private PanelControl m_pnlViewer;
        private BarButtonItem m_btnComment;
        private PopupMenu m_popupViewMode;
        private BarManager m_barManager;
        private Bar m_barTools;
        private BarButtonItem m_btnAdd;
        private BarButtonItem m_btnViewMode;
        private SplitterControl m_splitterMain;
        private PanelControl m_pnlLeft;
        private SplitterControl m_splitterLeft;
        private BarButtonItem m_btnCheckKnowledge;
        /// <summary>
        /// The eight view-mode check items make up m_popupViewMode; InitializeOthers stores each
        /// item's ViewMode in its Tag.
        /// </summary>
        private BarCheckItem m_btnViewExtraLargeIcons;
        private BarCheckItem m_btnViewLargeIcons;
        private BarCheckItem m_btnViewMediumIcons;
        private BarCheckItem m_btnViewSmallIcons;
        private BarCheckItem m_btnViewList;
        private BarCheckItem m_btnViewDetail;
        private BarCheckItem m_btnViewTiles;
        private BarCheckItem m_btnViewContent;

        /// <summary>
        /// 建??ä¸?ä¸ªæ°ç? CtrlMain.
        /// </summary>
        public CtrlMain()
        {
            // Must run first, because InitializeOthers uses the designer controls.
            // InitializeEvents subscribes to m_ctrlScanList, which InitializeOthers creates, so
            // these three calls cannot be reordered.
            this.InitializeComponent();

            // Replaced with the list's focused folder each time RunAddEditor runs.
            m_parentFolder = string.Empty;

            this.InitializeOthers();
            this.InitializeEvents();
        }

        /// <summary>
        /// å?æ??????»ä»¶
        /// </summary>
        private void InitializeOthers()
        {
            // Layout stays suspended while the modules and the list are added to their panels, and
            // resumes before ChangeLanguage.
            this.SuspendLayout();

            // Icons come from the shared ControlIconList image list and replace the ImageIndex
            // values set in InitializeComponent.
            this.m_barManager.Images = ControlIconList.ImageList;
            this.m_btnAdd.ImageIndex = ControlIconList.Adobe;
            this.m_btnComment.ImageIndex = ControlIconList.Comment;
            this.m_btnCheckKnowledge.ImageIndex = ControlIconList.Process;
            this.m_btnViewExtraLargeIcons.ImageIndex = ControlIconList.ExtraLargeIcon;
            this.m_btnViewLargeIcons.ImageIndex = ControlIconList.LargeIcon;
            this.m_btnViewMediumIcons.ImageIndex = ControlIconList.MediumIcon;
            this.m_btnViewSmallIcons.ImageIndex = ControlIconList.SmallIcon;
            this.m_btnViewList.ImageIndex = ControlIconList.List;
            this.m_btnViewDetail.ImageIndex = ControlIconList.Detail;
            this.m_btnViewTiles.ImageIndex = ControlIconList.Tiles;
            this.m_btnViewContent.ImageIndex = ControlIconList.Content;

            // ViewMode_ItemClick and ChangeMenuItem cast Tag back to ViewMode, so every item in
            // the popup needs a ViewMode tag.
            this.m_btnViewExtraLargeIcons.Tag = ViewMode.ExtraLargeIcons;
            this.m_btnViewLargeIcons.Tag = ViewMode.LargeIcons;
            this.m_btnViewMediumIcons.Tag = ViewMode.MediumIcons;
            this.m_btnViewSmallIcons.Tag = ViewMode.SmallIcons;
            this.m_btnViewList.Tag = ViewMode.List;
            this.m_btnViewDetail.Tag = ViewMode.Details;
            this.m_btnViewTiles.Tag = ViewMode.Tiles;
            this.m_btnViewContent.Tag = ViewMode.Content;

            this.m_btnViewMediumIcons.Checked = true;

            // 建??é¢è?æ¨¡??
            this.m_viewer = ModuleInfoCollection.InstanceOf()["ScanViewer"].CreateModule(this);
            ((Control)this.m_viewer).Dock = DockStyle.Fill;
            this.m_viewer.ShowUI(false, this.m_pnlViewer, true);

            // ??å»ºæå?è¡¨ææ§??
            this.m_ctrlScanList = new CtrlScanList();
            this.m_ctrlScanList.Dock = DockStyle.Fill;
            this.m_pnlFileList.Controls.Add(this.m_ctrlScanList);
            this.m_ctrlScanList.ViewMode = ViewMode.MediumIcons;

            // 建??æ¥­åæé¢æ¿æ¨¡??
            this.m_businessPanel = ModuleInfoCollection.InstanceOf()["BusinessPanel"].CreateModule(
                ModuleInfoCollection.DefaultModule,
                new LoadOptionsArgs(
                    accessTabPage: true,
                    historyTabPage: true,
                    favoriteTabPage: true,
                    sentTabPage: Client.Global.Global.IsEnabled(ServerCluster.License.ClientFeatureType.SendMai),
                    addAccessPointTree: true),
                false);
            ((Control)this.m_businessPanel).Dock = DockStyle.Fill;
            this.m_businessPanel.ShowUI(false, this.m_pnlBusinessPanel, true);

            // Registers a drop target on the business panel for dragged OleFileDragItem objects.
            // SendFileDragEnter picks the drag effect and SendFiles handles the drop.
            this.m_businessPanel.PerformAction(
                "AddSupportedDrop",
                this,
                new AddSupportedDropEventArgs(
                    typeof(OleFileDragItem),
                    DragDropAction.Add,
                    10,
                    null, // 2015/06/30-200012 å?ä¸??UserDB.IsSendable
                    "UserListDropEffect",
                    SendFileDragEnter,
                    SendFiles));

            this.m_btnViewSmallIcons.Checked = true;
            // Sets the initial toolbar visibility from the list's current selection.
            this.CheckButtonEnable();
            this.ResumeLayout(false);
            // Replaces the designer's English captions with localized strings.
            this.ChangeLanguage();

            // Opens the local scan store in the DataPath folder; ShowComment and comment_Save read
            // and write comment records through it.
            m_scanDao = new ScanDao(Path.Combine(Client.Global.Global.DataPath, LocalDBNames.ScanFolder));
        }

        /// <summary>
        /// å?æ??????¨ä»¶
        /// </summary>
        private void InitializeEvents()
        {
            // On Load, ChangeMenuItem checks the popup item that matches the list's actual view
            // mode.
            this.Load += Form_Load;

            // The three action buttons share one handler that dispatches on e.Item.
            this.m_btnAdd.ItemClick += BarItem_ItemClick;
            this.m_btnComment.ItemClick += BarItem_ItemClick;
            this.m_btnCheckKnowledge.ItemClick += BarItem_ItemClick;

            this.m_btnViewExtraLargeIcons.ItemClick += ViewMode_ItemClick;
            this.m_btnViewLargeIcons.ItemClick += ViewMode_ItemClick;
            this.m_btnViewMediumIcons.ItemClick += ViewMode_ItemClick;
            this.m_btnViewSmallIcons.ItemClick += ViewMode_ItemClick;
            this.m_btnViewList.ItemClick += ViewMode_ItemClick;
            this.m_btnViewDetail.ItemClick += ViewMode_ItemClick;
            this.m_btnViewTiles.ItemClick += ViewMode_ItemClick;
            this.m_btnViewContent.ItemClick += ViewMode_ItemClick;

            this.m_ctrlScanList.FocusedFileChanged += CtrlScanList_FocusedFileChanged;
            this.m_ctrlScanList.SelectFileChanged += CtrlScanList_SelectedFileChanged;
            this.m_ctrlScanList.ViewModeChanged += CtrlScanList_ViewModeChanged;

            // A static event keeps this control alive until Dispose unsubscribes it.
            LanguageService.LanguageChanged += LanguageService_LanguageChanged;
        }

        /// <summary>
        /// è¿è¡æé??????©åçä½??
        /// </summary>
        private void RunAddEditor()
        {
            // Merges the selected files into a new PDF in the list's focused folder. Every file is
            // validated first, and the merge only runs if all of them pass.
            this.m_parentFolder = this.m_ctrlScanList.FocusedFolder;
            var files = this.m_ctrlScanList.SelectedFiles;
            foreach (var file in files)
            {
                var extension = Path.GetExtension(file);
                
                var fileExtIsValid = false;
                // A ".scan" extension is always rejected. Any other extension passes if it
                // contains a Scan.FileType member name anywhere, compared without case. An
                // extension of "" (no extension) matches nothing and is rejected.
                if (!StringUtils.EqualsInvariant(extension, ".scan"))
                {
                    var validFileExtensions = Enum.GetNames(typeof(Scan.FileType));
                    foreach (var validFileExtension in validFileExtensions)
                    {
                        if (extension?.IndexOf(validFileExtension, StringComparison.OrdinalIgnoreCase) == -1)
                            continue;

                        fileExtIsValid = true;
                        break;
                    }
                }

                if (!fileExtIsValid)
                {
                    var msg = LanguageService.GetString(LanguageItemCollection.CtrlMain.InvalidExtensionFileTypeException);
                    var title = LanguageService.GetString(LanguageItemCollection.Common.MessageTitle);
                    PELDEBEXMessageBox.Show(string.Format(msg, Path.GetFileName(file)), title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The first invalid file shows a warning and stops the whole merge, so no PDF
                    // is written.
                    return;    
                }
            }


            // The output name is the next free "{prefix}{nnn}.pdf" in the focused folder, for
            // example IMG_003.pdf when IMG_001.pdf and IMG_002.pdf already exist.
            var mergeArgs = new PdfMergeArgs
            {
                InputFiles = files,
                OutputPath = Path.Combine(this.m_parentFolder, CreateFilename(this.m_parentFolder, ".pdf"))
            };

            var mergeWorker = new PdfMergeWorker();

            try
            {
                // Any exception from the merge is logged and shown to the user, and the method
                // returns without refreshing the list.
                mergeWorker.Run(mergeArgs, true, false, Client.Global.Global.FrmMain);
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, @"èª±ç´??æ??????¨æªç¥çé???");

                var msg = LanguageService.GetString(LanguageItemCollection.CtrlMain.FailRunAddEditor);
                var title = LanguageService.GetString(LanguageItemCollection.Common.MessageTitle);
                PELDEBEXMessageBox.Show(this, msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Refreshing lets the new PDF appear. SelectFileAsync then waits a second on the
            // thread pool before selecting the PDF on the UI thread.
            this.m_ctrlScanList.Refresh();
            Task.Run(() => SelectFileAsync(mergeArgs.OutputPath)); // éæ?é¸ä¸­æä»¶åè¡¨ä¸­çæåä¸??é¡?
        }
        
        /// <summary>
        /// Hides items rather than disabling them. Add needs at least one selected file. Check
        /// Knowledge also needs its license feature. Comment needs the BusinessPanel feature and a
        /// non-null SelectedFile.
        /// </summary>
        private void CheckButtonEnable()
        {
            this.m_btnAdd.Visibility = this.m_ctrlScanList.SelectedFiles.Count == 0 ? BarItemVisibility.Never : BarItemVisibility.Always;
            this.m_btnCheckKnowledge.Visibility = Client.Global.Global.IsEnabled(ServerCluster.License.ClientFeatureType.InformationAndLegalKnowledgeQuery) && this.m_ctrlScanList.SelectedFiles.Count != 0 ? BarItemVisibility.Always: BarItemVisibility.Never;
            this.m_btnComment.Visibility = Client.Global.Global.IsEnabled(ServerCluster.License.ClientFeatureType.BusinessPanel) && this.m_ctrlScanList.SelectedFile != null ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// éæ?å®ä½??¥æåç½®é¡?çé¡?ç®
        /// </summary>
        private void InitialKnowledgeInfo()
        {
            // The wizard runs modally over the selected files and is disposed by the using block.
            // The list is refreshed afterwards whatever the dialog result.
            using (var frm = new frmWizard(this.m_ctrlScanList.SelectedFiles))
            {
                frm.ShowDialog(this);
            }

            this.m_ctrlScanList.Refresh();
        }

        /// <summary>
        /// Every selection change recomputes which toolbar items are visible.
        /// </summary>
        private void CtrlScanList_SelectedFileChanged(object sender, SelectFileChangedEventArgs e)
        {
            this.CheckButtonEnable();
        }

        /// <summary>
        /// Keeps the popup check and the dropdown icon in step when the list's view mode changes.
        /// </summary>
        private void CtrlScanList_ViewModeChanged(object sender, ViewModeChangedEventArgs e)
        {
            this.ChangeMenuItem(e.ViewMode);
        }
        
        private void BarItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Clicks on items other than these three are ignored.
            if (e.Item == this.m_btnAdd)
            {
                this.RunAddEditor();
            }
            else if (e.Item == this.m_btnComment)
            {
                this.ShowComment();
            }
            else if (e.Item == this.m_btnCheckKnowledge)
            {
                this.InitialKnowledgeInfo();
            }
        }

        /// <summary>
        /// é¡¯ç¤ºæå?å?æ?è¨»ä¸?.
        /// </summary>
        private void ShowComment()
        {
            // Opens a non-modal comment editor for the selected file and does nothing when no file
            // is selected.
            var selectedFilename = this.m_ctrlScanList.SelectedFile;
            var tempPath = Client.Global.Global.TempPath;
            if (selectedFilename == null)
                return;

            var scan = this.m_scanDao.load(selectedFilename);

            string commentHtmlBody = null;
            // Without a record or a comment file, the editor starts with a null body. Otherwise
            // the HTML body is extracted from the stored MHT into TempPath.
            if (scan != null && scan.CommentFilename != null)
            {
                commentHtmlBody = MhtUtils.GetHtmlBodyFromMhtFile(this.m_scanDao.load(selectedFilename).CommentFilename, tempPath);
            }

            // The file path travels inside Args, so comment_Save updates the file the editor was
            // opened for even if the selection changes while it is open.
            var frm = new FrmComment
            {
                Args = new FilePathEventArgs(selectedFilename),
                EditorFont = EditorConfig.DefaultFont,
                EditorFontSize = EditorConfig.DefaultFontSize
            };
            frm.SetHtmlText(commentHtmlBody, true);
            frm.Save += comment_Save;
            frm.Show();
        }

        /// <summary>
        /// ä¿å­å??è¨»ä¸?
        /// </summary>
        private void comment_Save(object sender, SaveEventArgs e)
        {
            // Each save writes a new MHT into CommentCachePath and points the record at it. A
            // record is created when the file has none yet.
            var filePath = ((FilePathEventArgs)e.Args).GetFilePath();
            var scan = this.m_scanDao.load(filePath);

            string oldCommentFilename = null;
            if (scan != null && scan.CommentFilename != null)
            {
                oldCommentFilename = scan.CommentFilename;
            }

            var mhtFolder = Client.Global.Global.CommentCachePath;
            var mhtFilePath = MhtUtils.ConvertHtmlBodyToMhtFile(e.HtmlBody, mhtFolder);
            if (scan == null)
            {
                scan = new LocalScanItem(filePath, mhtFilePath);
            }
            else
            {
                scan.CommentFilename = mhtFilePath;
            }
            // The record is saved before the old MHT is deleted, so the stored comment filename
            // always names a file that was written.
            this.m_scanDao.saveOrUpdate(scan);

            if (oldCommentFilename != null && File.Exists(oldCommentFilename))
            {
                // File.Delete throws on read-only files, so the attributes are reset to Normal
                // first.
                File.SetAttributes(oldCommentFilename, FileAttributes.Normal);
                File.Delete(oldCommentFilename);
            }
        }

        private void ViewMode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The clicked item's Tag selects the list's view mode, and its icon becomes the
            // dropdown button's icon.
            var viewMode = (ViewMode)e.Item.Tag;
            this.m_ctrlScanList.ViewMode = viewMode;
            this.m_btnViewMode.ImageIndex = e.Item.ImageIndex;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Runs after InitializeOthers has set check states. The menu then follows the mode the
            // list actually reports.
            var viewMode = this.m_ctrlScanList.ViewMode;
            this.ChangeMenuItem(viewMode);
        }
        
        private void CtrlScanList_FocusedFileChanged(object sender, FocusedFileChangedEventArgs e)
        {
            // æ??ä½??¨æ?ä»¥ä¸é¢è?å·æ?
            if (this.InvokeRequired)
            {
                if (this.m_onFocusedFileChanged == null)
                {
                    this.m_onFocusedFileChanged = ShowFocusedFile;
                }

                this.Invoke(this.m_onFocusedFileChanged, new object[] { sender, e });
            }
            else
            {
                this.ShowFocusedFile(sender, e);
            }
        }

        private void ShowFocusedFile(object sender, FocusedFileChangedEventArgs e)
        {
            // Three cases follow. A non-empty name of a missing file is ignored and the viewer
            // keeps what it shows. An empty name unloads the viewer. Otherwise the extension
            // decides between LoadScan and UnLoadScan.
            Logger.LogDebug(@"CtrlScanList_FocusedFileChanged: {args}", e);

            //å¦æåå¾æä»¶éä¸æ?ä»¶æ¶ï¼FileNameä¼è¿åç©ºç?
            if (!string.IsNullOrWhiteSpace(e.FileName) && !File.Exists(e.FileName))
                return;

            if (string.IsNullOrWhiteSpace(e.FileName))
            {
                this.m_viewer.PerformAction("UnLoadScan", this, EventArgs.Empty);
                return;
            }

            var extension = Path.GetExtension(e.FileName);

            var isValidFileExtension = false;
            // ".mht" files load directly. Other extensions load when they contain a Scan.FileType
            // member name, using the same substring test as RunAddEditor.
            if (!StringUtils.EqualsInvariant(extension, ".mht"))
            {
                var validFileExtensions = Enum.GetNames(typeof(Scan.FileType));
                foreach (var validFileExtension in validFileExtensions)
                {
                    if (extension.IndexOf(validFileExtension, StringComparison.OrdinalIgnoreCase) == -1)
                        continue;

                    isValidFileExtension = true;
                    break;
                }
            }

            if (isValidFileExtension || (StringUtils.EqualsInvariant(extension, ".mht")))
            {
                var args = new LoadScanEventArgs(e.FileName);
                this.m_viewer.PerformAction("LoadScan", this, args);
                return;
            }

            // Any other extension clears the viewer.
            this.m_viewer.PerformAction("UnLoadScan", this, null);
        }

        /// <summary>
        /// å»ºç«??°æ?æä»¶å??
        /// </summary>
        /// <param name="folderPath">è· å¾?è·¯å¾</param>
        /// <param name="fileExtension">æ?©å±?å??</param>
        /// <returns>æ?件å??</returns>
        private string CreateFilename(string folderPath, string fileExtension)
        {
            // Counts up from 1 and returns the first name that does not exist yet, so gaps are
            // reused. If only IMG_002.pdf exists, IMG_001.pdf is returned. The format pads to
            // three digits, so past 999 the names grow to four digits. Only the file name is
            // returned, and the caller combines it with the folder.
            var checkCopy = 1;
            string filename;
            while (true)
            {
                // An empty or null Scan.FileNamePrefix falls back to "IMG_".
                var filenamePrefix = string.IsNullOrEmpty(Scan.FileNamePrefix) ? "IMG_" : Scan.FileNamePrefix;  // 2015/08/28-169170 é»è??ç¨IMG_é?é ­ 
                filename = string.Format("{0}{1:000}{2}", filenamePrefix, checkCopy, fileExtension);

                if (File.Exists(Path.Combine(folderPath, filename)))
                {
                    checkCopy++;
                }
                else
                {
                    break;
                }
            }

            return filename;
        }

        /// <summary>
        /// æ ???¤æ??????¼æ?é¸å?
        /// </summary>
        /// <param name="mode">é¡¯ç¤ºæ¨¡å??</param>
        private void ChangeMenuItem(ViewMode mode)
        {
            // Every popup link is cast to BarCheckItemLink and its Tag to ViewMode. A link without
            // a ViewMode tag would throw here. Only the matching item is checked; the others are
            // not unchecked by this loop.
            foreach (var item in this.m_popupViewMode.ItemLinks)
            {
                var checkItem = ((BarCheckItemLink)item).Item;
                if ((ViewMode)checkItem.Tag != mode)
                    continue;

                checkItem.Checked = true;
                m_btnViewMode.ImageIndex = checkItem.ImageIndex;
            }
        }

        private void LanguageService_LanguageChanged(object sender, string lang)
        {
            // BeginInvoke queues the caption update without blocking the thread that raised the
            // event.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.ChangeLanguage));
            }
            else
            {
                ChangeLanguage();
            }
        }

        /// <summary>
        /// Called from InitializeOthers and on every language change; it only sets captions, hints
        /// and the control's Text.
        /// </summary>
        private void ChangeLanguage()
        {
            this.m_btnAdd.Caption = LanguageService.GetString(LanguageItemCollection.Common.BtnAddScanFile);
            this.m_btnComment.Caption = LanguageService.GetString(LanguageItemCollection.CtrlScanList.BtnComment);
            this.m_btnComment.Hint = LanguageService.GetString(LanguageItemCollection.CtrlScanList.BtnCommentHint);
            this.m_btnCheckKnowledge.Caption = LanguageService.GetString(LanguageItemCollection.CtrlScanList.BtnCheckKnowledge);
            this.Text = LanguageService.GetString(LanguageItemCollection.Main.CtrlMainName);
        }

        /// <summary>
        /// æª¢æ?????»æåè½désï¼çºè²¡ç¨
        /// </summary>
        /// <returns>éæ???°æª¢æ?... åå®æ?°æµ.../returns>
        private static DragDropEffects SendFileDragEnter(object sender, IDragParam args)    // 2016/03/29 æ??????ææ?·é??????é¸é??
        {
            // Allows a copy only when the tree parameter reports a count of exactly one, and
            // refuses the drop otherwise.
            var param = (TreeViewParam)args;
            if (param.Count == 1)
            {
                return DragDropEffects.Copy;
            }
            return DragDropEffects.None;
        }

        private void SendFiles(object sender, IDragParam args)
        {
            // The dragged item's Data holds the dropped file paths.
            var fileDropData = (string[])((OleFileDragItem)sender).Data;

            UserItem[] users = null;

            var destNode = (UserTreeItem)((TreeViewParam)args).DestItem;
            
            // A role node sends to every user of that role, and a user node sends to that one
            // user. Any other node type leaves users null.
            if (destNode.Type == UserTreeItem.ItemType.Role)
            {
                users = UserDB.UsersFromRoleId(destNode.RoleItem.RoleId);
            }
            else if (destNode.Type == UserTreeItem.ItemType.User)
            {
                users = new[] {destNode.UserItem};
            }

            // Each path is wrapped in a FileNameHelper for the send handler.
            var fileNameHelpers = new object[fileDropData.Length];

            for (var i =0; i<fileDropData.Length; i++)
            {
                fileNameHelpers[i] = new FileNameHelper(fileDropData[i]);
            }

            // The send dialog is modal and is disposed when it closes.
            using (var frm = new  frmSendItems(new SendHandler(fileNameHelpers, users)))
            {
                frm.ShowDialog(this);
            }
        }

        #region Dispose

        /// <summary>
        /// æ?¾å½??¶ä½¿?¨çæä»¶è³æº´??¶ç???è¼¯è³æº´??? true?ä½?為 false??
        /// </summary>
        /// <param name="disposing">
        /// true is if m??? base will be disposed; ????¦æ the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// false is if m??? base will be disposed; ????¦æ the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // On the disposing path, the module registry is told before and after teardown, and
            // the static language event is unsubscribed.
            if (disposing)
            {
                ModuleInfoCollection.OnModuleDisposing(this, LanguageService.GetString(LanguageItemCollection.Main.CtrlMainName));
                LanguageService.LanguageChanged -= LanguageService_LanguageChanged;
                ModuleInfoCollection.OnModuleDisposed(this);
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);

        }

        #endregion Dispose

        private async Task SelectFileAsync(string filePath)
        {
            // The delay gives the refreshed list time to show the new file. Invoke then runs the
            // selection on the UI thread.
            await Task.Delay(TimeSpan.FromSeconds(1));

            this.Invoke(new Action(() => m_ctrlScanList.SelectFile(filePath)));
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout. The top toolbar holds the view-mode dropdown and the three action
        /// buttons. The left panel stacks the file list over the business panel, with a splitter
        /// between them. The viewer fills the right side. Controls are docked in reverse order of
        /// addition, so the viewer, which is added first, takes the space left by the others.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.m_dockManager = new DockManager(this.components);
            this.m_barManager = new BarManager(this.components);
            this.m_barTools = new Bar();
            this.m_btnViewMode = new BarButtonItem();
            this.m_popupViewMode = new PopupMenu(this.components);
            this.m_btnViewExtraLargeIcons = new BarCheckItem();
            this.m_btnViewLargeIcons = new BarCheckItem();
            this.m_btnViewMediumIcons = new BarCheckItem();
            this.m_btnViewSmallIcons = new BarCheckItem();
            this.m_btnViewList = new BarCheckItem();
            this.m_btnViewDetail = new BarCheckItem();
            this.m_btnViewTiles = new BarCheckItem();
            this.m_btnViewContent = new BarCheckItem();
            this.m_btnAdd = new BarButtonItem();
            this.m_btnComment = new BarButtonItem();
            this.m_btnCheckKnowledge = new BarButtonItem();
            this.barDockControlTop = new BarDockControl();
            this.barDockControlBottom = new BarDockControl();
            this.barDockControlLeft = new BarDockControl();
            this.barDockControlRight = new BarDockControl();
            this.m_pnlFileList = new PanelControl();
            this.m_pnlBusinessPanel = new PanelControl();
            this.m_pnlViewer = new PanelControl();
            this.m_pnlLeft = new PanelControl();
            this.m_splitterLeft = new SplitterControl();
            this.m_splitterMain = new SplitterControl();
            ((ISupportInitialize)this.m_dockManager).BeginInit();
            ((ISupportInitialize)this.m_barManager).BeginInit();
            ((ISupportInitialize)this.m_popupViewMode).BeginInit();
            ((ISupportInitialize)this.m_pnlFileList).BeginInit();
            ((ISupportInitialize)this.m_pnlBusinessPanel).BeginInit();
            ((ISupportInitialize)this.m_pnlViewer).BeginInit();
            ((ISupportInitialize)this.m_pnlLeft).BeginInit();
            this.m_pnlLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_dockManager
            // 
            this.m_dockManager.DockingOptions.FloatOnDblClick = false;
            this.m_dockManager.DockingOptions.ShowAutoHideButton = false;
            this.m_dockManager.DockingOptions.ShowCloseButton = false;
            this.m_dockManager.DockingOptions.ShowMaximizeButton = false;
            this.m_dockManager.Form = this;
            this.m_dockManager.MenuManager = this.m_barManager;
            this.m_dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar"});
            // 
            // m_barManager
            // 
            this.m_barManager.Bars.AddRange(new Bar[] {
            this.m_barTools});
            this.m_barManager.Categories.AddRange(new BarManagerCategory[] {
            new BarManagerCategory("Default", new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c"))});
            this.m_barManager.DockControls.Add(this.barDockControlTop);
            this.m_barManager.DockControls.Add(this.barDockControlBottom);
            this.m_barManager.DockControls.Add(this.barDockControlLeft);
            this.m_barManager.DockControls.Add(this.barDockControlRight);
            this.m_barManager.DockManager = this.m_dockManager;
            this.m_barManager.Form = this;
            this.m_barManager.Items.AddRange(new BarItem[] {
            this.m_btnAdd,
            this.m_btnViewMode,
            this.m_btnComment,
            this.m_btnCheckKnowledge,
            this.m_btnViewExtraLargeIcons,
            this.m_btnViewLargeIcons,
            this.m_btnViewMediumIcons,
            this.m_btnViewSmallIcons,
            this.m_btnViewList,
            this.m_btnViewDetail,
            this.m_btnViewTiles,
            this.m_btnViewContent});
            this.m_barManager.MaxItemId = 27;
            // 
            // m_barTools
            // 
            this.m_barTools.BarName = "Tools";
            this.m_barTools.CanDockStyle = BarCanDockStyle.Top;
            this.m_barTools.DockCol = 0;
            this.m_barTools.DockRow = 0;
            this.m_barTools.DockStyle = BarDockStyle.Top;
            this.m_barTools.FloatLocation = new Point(28, 230);
            this.m_barTools.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(BarLinkUserDefines.PaintStyle, this.m_btnViewMode, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
            new LinkPersistInfo(BarLinkUserDefines.PaintStyle, this.m_btnAdd, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
            new LinkPersistInfo(BarLinkUserDefines.PaintStyle, this.m_btnComment, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph),
            new LinkPersistInfo(BarLinkUserDefines.PaintStyle, this.m_btnCheckKnowledge, "", true, true, true, 0, null, BarItemPaintStyle.CaptionGlyph)});
            this.m_barTools.OptionsBar.AllowQuickCustomization = false;
            this.m_barTools.OptionsBar.DisableClose = true;
            this.m_barTools.OptionsBar.DisableCustomization = true;
            this.m_barTools.OptionsBar.UseWholeRow = true;
            this.m_barTools.Text = "Tools";
            // 
            // m_btnViewMode
            // 
            this.m_btnViewMode.ActAsDropDown = true;
            this.m_btnViewMode.ButtonStyle = BarButtonStyle.DropDown;
            this.m_btnViewMode.Caption = "View";
            this.m_btnViewMode.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewMode.DropDownControl = this.m_popupViewMode;
            this.m_btnViewMode.Hint = "View mode";
            this.m_btnViewMode.Id = 10;
            this.m_btnViewMode.ImageOptions.ImageIndex = 30;
            this.m_btnViewMode.Name = "m_btnViewMode";
            // 
            // m_popupViewMode
            // 
            this.m_popupViewMode.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
            new LinkPersistInfo(this.m_btnViewExtraLargeIcons),
            new LinkPersistInfo(this.m_btnViewLargeIcons),
            new LinkPersistInfo(this.m_btnViewMediumIcons),
            new LinkPersistInfo(this.m_btnViewSmallIcons),
            new LinkPersistInfo(this.m_btnViewList),
            new LinkPersistInfo(this.m_btnViewDetail),
            new LinkPersistInfo(this.m_btnViewTiles),
            new LinkPersistInfo(this.m_btnViewContent)});
            this.m_popupViewMode.Manager = this.m_barManager;
            this.m_popupViewMode.Name = "m_popupViewMode";
            // 
            // m_btnViewExtraLargeIcons
            // 
            this.m_btnViewExtraLargeIcons.Caption = "Extra Large Icons";
            this.m_btnViewExtraLargeIcons.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewExtraLargeIcons.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewExtraLargeIcons.GroupIndex = 1;
            this.m_btnViewExtraLargeIcons.Id = 19;
            this.m_btnViewExtraLargeIcons.Name = "m_btnViewExtraLargeIcons";
            // 
            // m_btnViewLargeIcons
            // 
            this.m_btnViewLargeIcons.Caption = "Large Icons";
            this.m_btnViewLargeIcons.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewLargeIcons.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewLargeIcons.GroupIndex = 1;
            this.m_btnViewLargeIcons.Id = 12;
            this.m_btnViewLargeIcons.Name = "m_btnViewLargeIcons";
            // 
            // m_btnViewMediumIcons
            // 
            this.m_btnViewMediumIcons.Caption = "Medium Icons";
            this.m_btnViewMediumIcons.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewMediumIcons.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewMediumIcons.GroupIndex = 1;
            this.m_btnViewMediumIcons.Id = 20;
            this.m_btnViewMediumIcons.Name = "m_btnViewMediumIcons";
            // 
            // m_btnViewSmallIcons
            // 
            this.m_btnViewSmallIcons.Caption = "Small Icons";
            this.m_btnViewSmallIcons.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewSmallIcons.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewSmallIcons.GroupIndex = 1;
            this.m_btnViewSmallIcons.Id = 11;
            this.m_btnViewSmallIcons.Name = "m_btnViewSmallIcons";
            // 
            // m_btnViewList
            // 
            this.m_btnViewList.Caption = "List";
            this.m_btnViewList.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewList.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewList.GroupIndex = 1;
            this.m_btnViewList.Id = 13;
            this.m_btnViewList.Name = "m_btnViewList";
            // 
            // m_btnViewDetail
            // 
            this.m_btnViewDetail.Caption = "Details";
            this.m_btnViewDetail.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewDetail.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewDetail.GroupIndex = 1;
            this.m_btnViewDetail.Id = 14;
            this.m_btnViewDetail.Name = "m_btnViewDetail";
            // 
            // m_btnViewTiles
            // 
            this.m_btnViewTiles.Caption = "Tiles";
            this.m_btnViewTiles.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewTiles.CheckStyle = BarCheckStyles.Radio;
            this.m_btnViewTiles.GroupIndex = 1;
            this.m_btnViewTiles.Id = 16;
            this.m_btnViewTiles.Name = "m_btnViewTiles";
            // 
            // m_btnViewContent
            // 
            this.m_btnViewContent.Caption = "Content";
            this.m_btnViewContent.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnViewContent.GroupIndex = 1;
            this.m_btnViewContent.Id = 15;
            this.m_btnViewContent.Name = "m_btnViewContent";
            // 
            // m_btnAdd
            // 
            this.m_btnAdd.Caption = "Add";
            this.m_btnAdd.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnAdd.Id = 3;
            this.m_btnAdd.ImageOptions.ImageIndex = 157;
            this.m_btnAdd.Name = "m_btnAdd";
            // 
            // m_btnComment
            // 
            this.m_btnComment.Caption = "Comment";
            this.m_btnComment.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnComment.Id = 16;
            this.m_btnComment.ImageOptions.ImageIndex = 137;
            this.m_btnComment.Name = "m_btnComment";
            // 
            // m_btnCheckKnowledge
            // 
            this.m_btnCheckKnowledge.Caption = "Check Knowledge";
            this.m_btnCheckKnowledge.CategoryGuid = new Guid("c8d3e1a4-5b6f-4e2a-9d7c-1f0b3a2e4d5c");
            this.m_btnCheckKnowledge.Id = 17;
            this.m_btnCheckKnowledge.ImageOptions.ImageIndex = 53;
            this.m_btnCheckKnowledge.Name = "m_btnCheckKnowledge";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = DockStyle.Top;
            this.barDockControlTop.Location = new Point(0, 0);
            this.barDockControlTop.Manager = this.m_barManager;
            this.barDockControlTop.Size = new Size(1052, 20);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = DockStyle.Bottom;
            this.barDockControlBottom.Location = new Point(0, 786);
            this.barDockControlBottom.Manager = this.m_barManager;
            this.barDockControlBottom.Size = new Size(1052, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = DockStyle.Left;
            this.barDockControlLeft.Location = new Point(0, 20);
            this.barDockControlLeft.Manager = this.m_barManager;
            this.barDockControlLeft.Size = new Size(0, 766);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = DockStyle.Right;
            this.barDockControlRight.Location = new Point(1052, 20);
            this.barDockControlRight.Manager = this.m_barManager;
            this.barDockControlRight.Size = new Size(0, 766);
            // 
            // m_pnlFileList
            // 
            this.m_pnlFileList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlFileList.Dock = DockStyle.Fill;
            this.m_pnlFileList.Location = new Point(0, 0);
            this.m_pnlFileList.Name = "m_pnlFileList";
            this.m_pnlFileList.Size = new Size(475, 435);
            this.m_pnlFileList.TabIndex = 9;
            // 
            // m_pnlBusinessPanel
            // 
            this.m_pnlBusinessPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlBusinessPanel.Dock = DockStyle.Bottom;
            this.m_pnlBusinessPanel.Location = new Point(0, 445);
            this.m_pnlBusinessPanel.Name = "m_pnlBusinessPanel";
            this.m_pnlBusinessPanel.Size = new Size(475, 321);
            this.m_pnlBusinessPanel.TabIndex = 8;
            // 
            // m_pnlViewer
            // 
            this.m_pnlViewer.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlViewer.Dock = DockStyle.Fill;
            this.m_pnlViewer.Location = new Point(485, 20);
            this.m_pnlViewer.Name = "m_pnlViewer";
            this.m_pnlViewer.Size = new Size(567, 766);
            this.m_pnlViewer.TabIndex = 7;
            // 
            // m_pnlLeft
            // 
            this.m_pnlLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlLeft.Controls.Add(this.m_pnlFileList);
            this.m_pnlLeft.Controls.Add(this.m_splitterLeft);
            this.m_pnlLeft.Controls.Add(this.m_pnlBusinessPanel);
            this.m_pnlLeft.Dock = DockStyle.Left;
            this.m_pnlLeft.Location = new Point(0, 20);
            this.m_pnlLeft.Name = "m_pnlLeft";
            this.m_pnlLeft.Size = new Size(475, 766);
            this.m_pnlLeft.TabIndex = 0;
            // 
            // m_splitterLeft
            // 
            this.m_splitterLeft.Dock = DockStyle.Bottom;
            this.m_splitterLeft.Location = new Point(0, 435);
            this.m_splitterLeft.Name = "m_splitterLeft";
            this.m_splitterLeft.Size = new Size(475, 10);
            this.m_splitterLeft.TabIndex = 10;
            this.m_splitterLeft.TabStop = false;
            // 
            // m_splitterMain
            // 
            this.m_splitterMain.Location = new Point(475, 20);
            this.m_splitterMain.Name = "m_splitterMain";
            this.m_splitterMain.Size = new Size(10, 766);
            this.m_splitterMain.TabIndex = 8;
            this.m_splitterMain.TabStop = false;
            // 
            // CtrlMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_pnlViewer);
            this.Controls.Add(this.m_splitterMain);
            this.Controls.Add(this.m_pnlLeft);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "CtrlMain";
            this.Size = new Size(1052, 786);
            ((ISupportInitialize)this.m_dockManager).EndInit();
            ((ISupportInitialize)this.m_barManager).EndInit();
            ((ISupportInitialize)this.m_popupViewMode).EndInit();
            ((ISupportInitialize)this.m_pnlFileList).EndInit();
            ((ISupportInitialize)this.m_pnlBusinessPanel).EndInit();
            ((ISupportInitialize)this.m_pnlViewer).EndInit();
            ((ISupportInitialize)this.m_pnlLeft).EndInit();
            this.m_pnlLeft.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Carries the edited file's path from ShowComment, through FrmComment.Args, to
        /// comment_Save. The path is set once in the constructor and is read-only after that.
        /// </summary>
        private class FilePathEventArgs : EventArgs
        {
            private readonly string _filePath;

            public FilePathEventArgs(string filePath)
            {
                _filePath = filePath;
            }

            public string GetFilePath()
            {
                return _filePath;
            }
        }
    }
}
