/*
 * A WinForms wizard collects, for a list of files, an insured person's name and policy number, a
 * choice between an existing or new client and policy, and document classification values.
 * Everything is stored on one Workflow built from those files. On each page change, the page being
 * left is copied into the Workflow first, and leaving the name page runs MatchBasicInfo. The
 * arriving page is then set up from the Workflow's match list and its existing-client and
 * existing-policy flags. Moving forward off the document page starts a RunWorker on the Workflow,
 * and page and label texts reload whenever the language service signals a change.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.FormLibrary;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using PELDEBEX.Library.AutoCompleteTextbox;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Access.Cache.Shared;

namespace PELDEBEX.Client.Workstation.ScanStation.TorsaRix
{
	public class frmWizard : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Created once in the constructor and shared by every page handler; it carries data from
		/// earlier pages to later ones and to the background worker.
		/// </summary>
		private readonly Workflow m_oWorkflow;
		/// <summary>
		/// Replaced with a new worker each time RunAsyncProcess runs.
		/// </summary>
		private RunWorker m_oRunWorker;
		private System.ComponentModel.IContainer components = null;
		private WizardControl m_oWizard;
		private WelcomeWizardPage m_pgWelcome;
		private WizardPage m_pgPolicy;
		private CompletionWizardPage m_pgCompletion;
		private WizardPage m_pgOther;
		private WizardPage m_pgClients;
		private Label lblPolicyNumber;
		private Label m_lblLastName;
		private TextEdit m_txtPolicyNumber;
		private Label m_lblPolicy;
		private RadioButton m_optNewPolicy;
		private RadioButton m_optExistingPolicy;
		private Label m_lblOptionalText;
		private TreeList m_lstClients;
		private ComboBoxEdit m_cboDocType;
		private Label m_lblDocumentType;
		private ComboBoxEdit m_cboCompanyType;
		private ComboBoxEdit m_cboInsuranceLine;
		private Label m_lblInsuranceLine;
		private Label m_lblOccupationCode;
		private TreeListColumn m_colClientId;
		private TreeListColumn m_colClient;
		private TreeListColumn m_colPhone;
		private AutoCompleteTextBox m_txtFirstName;
		private AutoCompleteTextBox m_txtLastName;
		protected CheckEdit m_chkExistingClient;
		protected CheckEdit m_chkNewClientAndPolicy;
		protected LabelControl m_lblAllowDuplicates;
        private ComboBoxEdit m_cboOffice;

		/// <summary>
		/// Order matters: controls must exist before PopulateLists and HookEvents touch them, and
		/// the Workflow must exist before PopulateLists reads its type, line and office lists.
		/// </summary>
		public frmWizard(IList<string> files)
        {
			InitializeComponent();

			m_oWorkflow = new Workflow(files);

			PopulateLists();
			HookEvents();
		}

		private void PopulateLists()
		{
			// Starts on the policy page, skipping the welcome page; handlers are hooked only
			// afterwards, so this selection runs none of the page-change logic.
			m_oWizard.SelectedPage = m_pgPolicy;

			foreach( string strType in m_oWorkflow.GetCompanyTypes() )
				m_cboCompanyType.Properties.Items.Add( strType );
			// Preselecting the first entry gives the combo non-empty text, which PageValidation
			// needs on the document page; an empty source list leaves the combo blank and blocks
			// moving forward.
			if( m_cboCompanyType.Properties.Items.Count > 0 )
				m_cboCompanyType.SelectedIndex = 0;

			foreach( string strType in m_oWorkflow.GetDocumentTypes() )
				m_cboDocType.Properties.Items.Add( strType );
			if( m_cboDocType.Properties.Items.Count > 0 )
				m_cboDocType.SelectedIndex = 0;

			foreach( string strType in m_oWorkflow.GetInsuranceLines() )
				m_cboInsuranceLine.Properties.Items.Add( strType );
			if( m_cboInsuranceLine.Properties.Items.Count > 0 )
				m_cboInsuranceLine.SelectedIndex = 0;

            foreach (string strOffice in m_oWorkflow.GetOffices())
                m_cboOffice.Properties.Items.Add(strOffice);
            if( m_cboOffice.Properties.Items.Count > 0)
                m_cboOffice.SelectedIndex = 0;

			// Overrides the designer's AppendSemicolon setting for both name boxes; the last-name
			// source set below is later narrowed by OnLastNameEnter.
			m_txtFirstName.AppendSemicolon = false;
			m_txtFirstName.Items = ContactCache.FirstNameCollection;

			m_txtLastName.AppendSemicolon = false;
			m_txtLastName.Items = ContactCache.LastNameCollection;

			// Replaces the designer's fixed texts with localized ones.
			PopulateLanguage();
		}

		private void HookEvents()
		{
			m_oWizard.NextClick += new WizardCommandButtonClickEventHandler(OnWizardNextClick);
			m_oWizard.SelectedPageChanging += new WizardPageChangingEventHandler(OnSelectedPageChanging);
			m_oWizard.SelectedPageChanged += new WizardPageChangedEventHandler(OnSelectedPageChanged);

			m_pgPolicy.PageValidating += new WizardPageValidatingEventHandler(OnWelcomeValidating);
			m_pgPolicy.PageCommit += new System.EventHandler(this.OnWelcomeCommit);

			m_pgClients.PageValidating += new WizardPageValidatingEventHandler(OnClientsValidating);
			m_pgClients.PageCommit += new System.EventHandler(this.OnClientsCommit);

			m_pgOther.PageValidating += new WizardPageValidatingEventHandler(OnOtherValidating);
			m_pgOther.PageCommit += new System.EventHandler(this.OnOtherCommit);

			m_optExistingPolicy.CheckedChanged += new EventHandler(OnCheckedChanged);
			m_optNewPolicy.CheckedChanged += new EventHandler(OnCheckedChanged);

			// Both check boxes share one handler, which tells them apart by sender.
			m_chkExistingClient.CheckedChanged += new EventHandler( OnExistingClientCheckedChanged );
			m_chkNewClientAndPolicy.CheckedChanged += new EventHandler( OnExistingClientCheckedChanged );

			// Static event, so Dispose must unsubscribe or the service keeps a reference to this
			// form.
			LanguageService.LanguageChanged += new LanguageChangedDlg(LanguageChanged);
		}

		/// <summary>
		/// Makes the two check boxes act as a pair: checking one unchecks the other and locks or
		/// unlocks the client list and policy options. Unchecking the other box raises this handler
		/// again, but that call ignores the unchecked state, so it does not loop. Unchecking a box
		/// directly changes nothing, so both can end up unchecked.
		/// </summary>
		private void OnExistingClientCheckedChanged( object sender, EventArgs e )
		{
			if( sender == m_chkNewClientAndPolicy )
			{
				if( m_chkNewClientAndPolicy.Checked )
				{
					m_chkExistingClient.Checked = false;
					m_lstClients.Enabled = false;
					m_optExistingPolicy.Enabled = false;
					m_optNewPolicy.Enabled = false;
				}
			}
			else if( sender == m_chkExistingClient )
			{
				if( m_chkExistingClient.Checked )
				{
					m_chkNewClientAndPolicy.Checked = false;
					m_lstClients.Enabled = true;
					m_optExistingPolicy.Enabled = true;
					m_optNewPolicy.Enabled = true;
				}
			}
		}

		private void OnCheckedChanged( object sender, EventArgs oArgs )
		{
			// The list is usable only for an existing client with at least one match; with an
			// empty MatchList it stays disabled even when the existing-client box is checked.
			m_lstClients.Enabled = m_chkExistingClient.Checked && m_oWorkflow.MatchList.Count > 0 ;
		}

		private void OnWizardNextClick( object sender, WizardCommandButtonClickEventArgs oArgs )
		{
		}

		/// <summary>
		/// Runs before the switch in both directions, so input on the page being left is saved even
		/// when going back. It is saved before the worker starts, so the worker sees the document
		/// page's final values.
		/// </summary>
		private void OnSelectedPageChanging( object sender, WizardPageChangingEventArgs oArgs )
		{
			UpdateWorkflowObject( oArgs.PrevPage );
			if( oArgs.Direction == Direction.Forward )
			{
				if( oArgs.PrevPage == m_pgOther )
					RunAsyncProcess();
			}
		}

		private void OnSelectedPageChanged( object sender, WizardPageChangedEventArgs oArgs )
		{
			// The page is filled from the Workflow first, then focus is placed on its main
			// control.
			UpdatePageObject( oArgs );
			SetPageFocus( oArgs.Page );
		}

		private void OnWelcomeValidating( object sender, WizardPageValidatingEventArgs oArgs )
		{
			PageValidation( m_pgPolicy, oArgs );
		}

		private void OnWelcomeCommit( object sender, EventArgs oArgs )
		{
		}

		private void OnClientsValidating( object sender, WizardPageValidatingEventArgs oArgs )
		{
			PageValidation( m_pgClients, oArgs );
		}

		private void OnClientsCommit( object sender, System.EventArgs oArgs )
		{
		}
	
		private void OnOtherValidating( object sender, WizardPageValidatingEventArgs oArgs )
		{
			PageValidation( m_pgOther, oArgs );
		}
	
		private void OnOtherCommit( object sender, System.EventArgs oArgs )
		{
		}

		private void SetPageFocus( BaseWizardPage oPage )
		{
			if( oPage == m_pgPolicy )
				m_txtFirstName.Focus();
			else if( oPage == m_pgClients )
			{
				// Focus goes to whichever policy option is currently selected.
				if (m_optExistingPolicy.Checked)
					m_optExistingPolicy.Focus();
				else
					m_optNewPolicy.Focus();
			}
			else if( oPage == m_pgOther )
                m_cboInsuranceLine.Focus();
		}

		private void PageValidation( BaseWizardPage oPage, WizardPageValidatingEventArgs oArgs )
		{
			// Going back is never blocked, so the user can return to a page with empty fields.
			if (oArgs.Direction == Direction.Backward)
				return;

			// Fields are checked top-down, and only the first empty one sets ErrorText. The
			// clients page has no checks and always passes.
			if (oPage == m_pgPolicy)
			{
				if (m_txtFirstName.Text == string.Empty)
				{
					oArgs.Valid = false;
					oArgs.ErrorText = StringLookup.StringLookup.GetString( 5740 );
				}
				else if (m_txtLastName.Text == string.Empty)
				{
					oArgs.Valid = false;
					oArgs.ErrorText = StringLookup.StringLookup.GetString( 5800 );
				}
				else if (m_txtPolicyNumber.Text == string.Empty)
				{
					oArgs.Valid = false;
					oArgs.ErrorText = StringLookup.StringLookup.GetString( 5858 );
				}
			}
			else if (oPage == m_pgOther)
			{
                if (m_cboCompanyType.Text == string.Empty)
                {
                    oArgs.Valid = false;
                    oArgs.ErrorText = StringLookup.StringLookup.GetString( 5924 );
                }
                else if (m_cboDocType.Text == string.Empty)
                {
                    oArgs.Valid = false;
                    oArgs.ErrorText = StringLookup.StringLookup.GetString( 5988 );
                }
                else if (m_cboInsuranceLine.Text == string.Empty)
                {
                    oArgs.Valid = false;
                    oArgs.ErrorText = StringLookup.StringLookup.GetString( 6054 );
                }
                else if (m_cboOffice.Text == string.Empty)
                {
                    oArgs.Valid = false;
                    oArgs.ErrorText = StringLookup.StringLookup.GetString( 6122 );
                }
			}
		}

		private void UpdateWorkflowObject( BaseWizardPage oPage )
		{
			if (oPage == m_pgPolicy)
			{
				m_oWorkflow.FirstName = m_txtFirstName.Text.Trim();
				m_oWorkflow.LastName = m_txtLastName.Text.Trim();
				m_oWorkflow.PolicyNumber = m_txtPolicyNumber.Text.Trim();

				// Runs only after all three trimmed values are stored. When the clients page opens
				// next, it reads MatchList and the existing flags from the Workflow.
				m_oWorkflow.MatchBasicInfo();
			}
			else if (oPage == m_pgClients)
			{
				m_oWorkflow.IsExistingPolicy = m_optExistingPolicy.Checked;

                m_oWorkflow.IsExistingClient = m_chkExistingClient.Checked;
                // The id comes from the focused row's cell for the column whose key StringLookup
                // returns, and it is cast to Guid.
                if( m_oWorkflow.IsExistingClient )
                    m_oWorkflow.ClientId = (Guid)m_lstClients.FocusedNode[StringLookup.StringLookup.GetString( 6174 )];
			}
			else if (oPage == m_pgOther)
			{
				m_oWorkflow.CompanyType = m_cboCompanyType.Text;
				m_oWorkflow.DocumentType = m_cboDocType.Text;
				m_oWorkflow.InsuranceLine = m_cboInsuranceLine.Text;
                m_oWorkflow.Office = m_cboOffice.Text;
			}
		}

		private void UpdatePageObject( WizardPageChangedEventArgs oArgs )
		{
			// Going back leaves the target page as the user left it rather than resetting it from
			// the Workflow.
			if (oArgs.Direction == Direction.Backward)
				return;

			if (oArgs.Page == m_pgClients)
			{
				// For an existing client, all four choices are enabled and the existing box is
				// checked; the check handler then unchecks the new box. Otherwise a new client and
				// policy are forced and every choice is locked.
				if( m_oWorkflow.IsExistingClient )
				{
					m_chkExistingClient.Enabled = m_chkNewClientAndPolicy.Enabled = m_optExistingPolicy.Enabled = m_optNewPolicy.Enabled = true;
					m_chkExistingClient.Checked = true;
				}
				else
				{
					m_chkNewClientAndPolicy.Checked = true;
					m_chkExistingClient.Enabled = false;
					m_chkExistingClient.Checked = false;
					m_optExistingPolicy.Enabled = false;
					m_optNewPolicy.Enabled = false;
					m_chkNewClientAndPolicy.Enabled = false;
				}

				// PerformClick selects the radio button, which raises CheckedChanged and so reruns
				// OnCheckedChanged.
				if (m_oWorkflow.IsExistingPolicy)
					m_optExistingPolicy.PerformClick();
				else
				{
					m_optExistingPolicy.Enabled = false;
					m_optNewPolicy.PerformClick();
				}

                // Rows are rebuilt on every forward entry, so revisiting the page does not
                // duplicate matches.
                m_lstClients.ClearNodes();
				if( m_oWorkflow.MatchList.Count == 0 )
				{
					m_lstClients.Enabled = false;
					return;
				}

				m_lstClients.Enabled = true;
				foreach (MatchInfo oInfo in m_oWorkflow.MatchList)
				{
                    // Cell values follow the column order: id, name, phone. A parent of -1 adds a
                    // root row. The first row added gets focus, so a client is already selected
                    // when the page is left.
                    TreeListNode oNode = m_lstClients.AppendNode( new object[] { oInfo.ClientId, oInfo.Name, oInfo.Phone }, -1 );
					if( m_lstClients.FocusedNode == null )
						m_lstClients.FocusedNode = oNode;
				}
			}
			else if (oArgs.Page == m_pgOther)
			{
                // The classification fields are shown only when the document is not going to an
                // existing policy.
                bool blnVisible = ! m_oWorkflow.IsExistingPolicy;
                m_cboCompanyType.Visible =
					m_lblDocumentType.Visible =
					m_cboInsuranceLine.Visible =
					m_lblInsuranceLine.Visible =
                    m_cboOffice.Visible = 
                    m_lblOccupationCode.Visible = blnVisible;
            }
		}

		private void RunAsyncProcess()
		{
			m_oRunWorker = new RunWorker();
			// Handlers are attached before Run, so no event from the new worker is missed.
			m_oRunWorker.WorkerProgress += new AsyncWorker<Workflow, object>.WorkerProgressDelegate(OnWorkerProgress);
			m_oRunWorker.WorkerException += new AsyncWorker<Workflow, object>.WorkerExceptionDelegate(OnWorkerException);
			m_oRunWorker.WorkerCompleted += new AsyncWorker<Workflow, object>.WorkerCompletedDelegate(OnWorkerCompleted);
			m_oRunWorker.Run( m_oWorkflow, true, false, this );
		}

		private void OnWorkerCompleted( object sender, bool completed, object value )
		{
		}

		private void OnWorkerException( object sender, Exception e )
		{
			// The form is passed as the owner, so the message box opens over the wizard.
			PELDEBEXMessageBox.Show( this, e.Message, StringLookup.StringLookup.GetString( 6182 ), MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
		}

		private void OnWorkerProgress( object sender, long progress, long goal, string message )
		{
		}

		private void LanguageChanged( object sender, string language )
		{
			// The event may arrive on another thread. BeginInvoke moves the reload onto the UI
			// thread without waiting for it.
			if( this.InvokeRequired )
				this.BeginInvoke( new MethodInvoker( PopulateLanguage ) );
			else
				PopulateLanguage();
		}

		private void PopulateLanguage()
		{
			// Each text is fetched by a StringLookup key and then translated by LanguageService.
			m_pgWelcome.IntroductionText = LanguageService.GetString( StringLookup.StringLookup.GetString( 6196 ) );
			m_pgWelcome.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 6334 ) );
			m_pgPolicy.DescriptionText = LanguageService.GetString( StringLookup.StringLookup.GetString( 6448 ) );
			m_pgPolicy.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 6588 ) );
			m_lblLastName.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 6830 ) );
			m_lblPolicy.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 6706 ) );
			lblPolicyNumber.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 6946 ) );			m_pgCompletion.FinishText = LanguageService.GetString( StringLookup.StringLookup.GetString( 7064 ) );
			m_pgCompletion.ProceedText = LanguageService.GetString( StringLookup.StringLookup.GetString( 7196 ) );
			m_pgCompletion.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 7330 ) );
			m_pgOther.DescriptionText = LanguageService.GetString( StringLookup.StringLookup.GetString( 7450 ) );
			m_pgOther.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 7590 ));
			m_lblOccupationCode.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 7708 ) );
			m_lblDocumentType.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 7830 ) );
			m_lblInsuranceLine.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 7956 ) );
			m_lblOptionalText.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 8068 ) );
			m_pgClients.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 8192 ) );
			m_chkExistingClient.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 8302 ) );
			m_colClient.Caption = LanguageService.GetString( StringLookup.StringLookup.GetString( 8540 ) );
			m_colClientId.Caption = LanguageService.GetString( StringLookup.StringLookup.GetString( 8430 ) );
			m_colPhone.Caption = LanguageService.GetString( StringLookup.StringLookup.GetString( 8654 ) );
			m_chkNewClientAndPolicy.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 8770 ) );
			m_optNewPolicy.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 8888 ) );
			m_optExistingPolicy.Text = LanguageService.GetString( StringLookup.StringLookup.GetString( 9006 ) );
			// The localized title is a format string with the product name filled into its
			// placeholder.
			this.Text = string.Format( LanguageService.GetString( StringLookup.StringLookup.GetString( 9134 ) ), LanguageService.ProductName );
		}

		/// <summary>
		/// Wired to the first-name box's Leave event in InitializeComponent. An empty first name
		/// restores the full last-name list; otherwise the list is narrowed to that first name.
		/// When exactly one candidate remains and no last name is typed, that candidate's first
		/// match string is filled in. For example, one known last name for the given first name
		/// fills the box.
		/// </summary>
		private void OnLastNameEnter( object sender, EventArgs args )
		{
			if( m_txtFirstName.Text == string.Empty )
            {
				m_txtLastName.Items = ContactCache.LastNameCollection;
            }
			else
            {
				AutoCompleteEntryCollection oNames = ContactCache.GetLastNameCollection( m_txtFirstName.Text );
                m_txtLastName.Items = oNames;
                if (m_txtLastName.Text == string.Empty && oNames.Count == 1)
                {
                    m_txtLastName.Text = oNames[0].MatchStrings[0];
                }
            }
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaches from the static language event before the components are disposed.
				LanguageService.LanguageChanged -= new LanguageChangedDlg(LanguageChanged);

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWizard));
            this.m_oWizard = new DevExpress.XtraWizard.WizardControl();
            this.m_pgWelcome = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.m_pgPolicy = new DevExpress.XtraWizard.WizardPage();
            this.m_txtPolicyNumber = new DevExpress.XtraEditors.TextEdit();
            this.m_lblPolicy = new System.Windows.Forms.Label();
            this.m_txtLastName = new PELDEBEX.Library.AutoCompleteTextbox.AutoCompleteTextBox();
            this.m_lblLastName = new System.Windows.Forms.Label();
            this.m_txtFirstName = new PELDEBEX.Library.AutoCompleteTextbox.AutoCompleteTextBox();
            this.lblPolicyNumber = new System.Windows.Forms.Label();
            this.m_pgCompletion = new DevExpress.XtraWizard.CompletionWizardPage();
            this.m_pgOther = new DevExpress.XtraWizard.WizardPage();
            this.m_cboOffice = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_cboCompanyType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_lblOccupationCode = new System.Windows.Forms.Label();
            this.m_cboDocType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_cboInsuranceLine = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_lblDocumentType = new System.Windows.Forms.Label();
            this.m_lblInsuranceLine = new System.Windows.Forms.Label();
            this.m_lblOptionalText = new System.Windows.Forms.Label();
            this.m_pgClients = new DevExpress.XtraWizard.WizardPage();
            this.m_lblAllowDuplicates = new DevExpress.XtraEditors.LabelControl();
            this.m_chkExistingClient = new DevExpress.XtraEditors.CheckEdit();
            this.m_chkNewClientAndPolicy = new DevExpress.XtraEditors.CheckEdit();
            this.m_optNewPolicy = new System.Windows.Forms.RadioButton();
            this.m_optExistingPolicy = new System.Windows.Forms.RadioButton();
            this.m_lstClients = new DevExpress.XtraTreeList.TreeList();
            this.m_colClientId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_colClient = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.m_colPhone = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_oWizard)).BeginInit();
            this.m_oWizard.SuspendLayout();
            this.m_pgPolicy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPolicyNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtLastName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtFirstName.Properties)).BeginInit();
            this.m_pgOther.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboOffice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboCompanyType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboDocType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboInsuranceLine.Properties)).BeginInit();
            this.m_pgClients.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkExistingClient.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkNewClientAndPolicy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstClients)).BeginInit();
            this.SuspendLayout();
            // 
            // m_oWizard
            // 
            this.m_oWizard.Controls.Add(this.m_pgWelcome);
            this.m_oWizard.Controls.Add(this.m_pgPolicy);
            this.m_oWizard.Controls.Add(this.m_pgCompletion);
            this.m_oWizard.Controls.Add(this.m_pgOther);
            this.m_oWizard.Controls.Add(this.m_pgClients);
            this.m_oWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oWizard.Location = new System.Drawing.Point(0, 0);
            this.m_oWizard.Name = "m_oWizard";
            this.m_oWizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.m_pgWelcome,
            this.m_pgPolicy,
            this.m_pgClients,
            this.m_pgOther,
            this.m_pgCompletion});
            this.m_oWizard.Size = new System.Drawing.Size(642, 444);
            // 
            // m_pgWelcome
            // 
            this.m_pgWelcome.IntroductionText = "This wizard allows you to provide additional information on the selected policies" +
                ".";
            this.m_pgWelcome.Name = "m_pgWelcome";
            this.m_pgWelcome.Size = new System.Drawing.Size(425, 311);
            this.m_pgWelcome.Text = "Client and Policy Information";
            // 
            // m_pgPolicy
            // 
            this.m_pgPolicy.Controls.Add(this.m_txtPolicyNumber);
            this.m_pgPolicy.Controls.Add(this.m_lblPolicy);
            this.m_pgPolicy.Controls.Add(this.m_txtLastName);
            this.m_pgPolicy.Controls.Add(this.m_lblLastName);
            this.m_pgPolicy.Controls.Add(this.m_txtFirstName);
            this.m_pgPolicy.Controls.Add(this.lblPolicyNumber);
            this.m_pgPolicy.DescriptionText = "Please provide the first and last name of the insured as well as the policy numbe" +
                "r.";
            this.m_pgPolicy.Name = "m_pgPolicy";
            this.m_pgPolicy.Size = new System.Drawing.Size(610, 299);
            this.m_pgPolicy.Text = "Client Name and Policy Number";
            // 
            // txtPolicyNumber
            // 
            this.m_txtPolicyNumber.Location = new System.Drawing.Point(129, 101);
            this.m_txtPolicyNumber.Name = "txtPolicyNumber";
            this.m_txtPolicyNumber.Size = new System.Drawing.Size(259, 20);
            this.m_txtPolicyNumber.TabIndex = 5;
            // 
            // m_lblPolicy
            // 
            this.m_lblPolicy.AutoSize = true;
            this.m_lblPolicy.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblPolicy.Location = new System.Drawing.Point(38, 104);
            this.m_lblPolicy.Name = "m_lblPolicy";
            this.m_lblPolicy.Size = new System.Drawing.Size(87, 14);
            this.m_lblPolicy.TabIndex = 4;
            this.m_lblPolicy.Text = "Policy Number:";
            // 
            // m_txtLastName
            // 
            this.m_txtLastName.AppendSemicolon = true;
            this.m_txtLastName.Location = new System.Drawing.Point(129, 65);
            this.m_txtLastName.Name = "m_txtLastName";
            this.m_txtLastName.PopupBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_txtLastName.PopupOffset = new System.Drawing.Point(12, 0);
            this.m_txtLastName.PopupSelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.m_txtLastName.PopupSelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.m_txtLastName.PopupWidth = 300;
            this.m_txtLastName.Size = new System.Drawing.Size(259, 20);
            this.m_txtLastName.TabIndex = 3;
            // 
            // m_lblLastName
            // 
            this.m_lblLastName.AutoSize = true;
            this.m_lblLastName.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblLastName.Location = new System.Drawing.Point(38, 68);
            this.m_lblLastName.Name = "m_lblLastName";
            this.m_lblLastName.Size = new System.Drawing.Size(67, 14);
            this.m_lblLastName.TabIndex = 2;
            this.m_lblLastName.Text = "Last Name:";
            // 
            // m_txtFirstName
            // 
            this.m_txtFirstName.AppendSemicolon = true;
            this.m_txtFirstName.Location = new System.Drawing.Point(129, 29);
            this.m_txtFirstName.Name = "m_txtFirstName";
            this.m_txtFirstName.PopupBorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_txtFirstName.PopupOffset = new System.Drawing.Point(12, 0);
            this.m_txtFirstName.PopupSelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.m_txtFirstName.PopupSelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.m_txtFirstName.PopupWidth = 300;
            this.m_txtFirstName.Size = new System.Drawing.Size(259, 20);
            this.m_txtFirstName.TabIndex = 1;
            this.m_txtFirstName.Leave += new System.EventHandler(this.OnLastNameEnter);
            // 
            // lblPolicyNumber
            // 
            this.lblPolicyNumber.AutoSize = true;
            this.lblPolicyNumber.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPolicyNumber.Location = new System.Drawing.Point(38, 32);
            this.lblPolicyNumber.Name = "lblPolicyNumber";
            this.lblPolicyNumber.Size = new System.Drawing.Size(67, 14);
            this.lblPolicyNumber.TabIndex = 0;
            this.lblPolicyNumber.Text = "First Name:";
            // 
            // m_pgCompletion
            // 
            this.m_pgCompletion.FinishText = "Please click the Finish button below to save your details.";
            this.m_pgCompletion.Name = "m_pgCompletion";
            this.m_pgCompletion.ProceedText = "Finish";
            this.m_pgCompletion.Size = new System.Drawing.Size(425, 311);
            this.m_pgCompletion.Text = "Saving all data";
            // 
            // m_pgOther
            // 
            this.m_pgOther.Controls.Add(this.m_cboOffice);
            this.m_pgOther.Controls.Add(this.m_cboCompanyType);
            this.m_pgOther.Controls.Add(this.m_lblOccupationCode);
            this.m_pgOther.Controls.Add(this.m_cboDocType);
            this.m_pgOther.Controls.Add(this.m_cboInsuranceLine);
            this.m_pgOther.Controls.Add(this.m_lblDocumentType);
            this.m_pgOther.Controls.Add(this.m_lblInsuranceLine);
            this.m_pgOther.Controls.Add(this.m_lblOptionalText);
            this.m_pgOther.DescriptionText = StringLookup.StringLookup.GetString( 10218 );
            this.m_pgOther.Name = "m_pgOther";
            this.m_pgOther.Size = new System.Drawing.Size(610, 299);
            this.m_pgOther.Text = "Document and Policy Information";
            // 
            // m_cboOffice
            // 
            this.m_cboOffice.Location = new System.Drawing.Point(156, 156);
            this.m_cboOffice.Name = "m_cboOffice";
            this.m_cboOffice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboOffice.Size = new System.Drawing.Size(197, 20);
            this.m_cboOffice.TabIndex = 22;
            // 
            // m_cboCompanyType
            // 
            this.m_cboCompanyType.Location = new System.Drawing.Point(156, 115);
            this.m_cboCompanyType.Name = "m_cboCompanyType";
            this.m_cboCompanyType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboCompanyType.Size = new System.Drawing.Size(197, 20);
            this.m_cboCompanyType.TabIndex = 21;
            // 
            // m_lblOccupationCode
            // 
            this.m_lblOccupationCode.AutoSize = true;
            this.m_lblOccupationCode.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblOccupationCode.Location = new System.Drawing.Point(45, 118);
            this.m_lblOccupationCode.Name = "m_lblOccupationCode";
            this.m_lblOccupationCode.Size = new System.Drawing.Size(90, 14);
            this.m_lblOccupationCode.TabIndex = 20;
            this.m_lblOccupationCode.Text = "Occupation Code:";
            // 
            // m_cboDocType
            // 
            this.m_cboDocType.Location = new System.Drawing.Point(156, 71);
            this.m_cboDocType.Name = "m_cboDocType";
            this.m_cboDocType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboDocType.Size = new System.Drawing.Size(197, 20);
            this.m_cboDocType.TabIndex = 19;
            // 
            // m_cboInsuranceLine
            // 
            this.m_cboInsuranceLine.Location = new System.Drawing.Point(156, 35);
            this.m_cboInsuranceLine.Name = "m_cboInsuranceLine";
            this.m_cboInsuranceLine.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboInsuranceLine.Size = new System.Drawing.Size(197, 20);
            this.m_cboInsuranceLine.TabIndex = 18;
            // 
            // m_lblDocumentType
            // 
            this.m_lblDocumentType.AutoSize = true;
            this.m_lblDocumentType.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblDocumentType.Location = new System.Drawing.Point(45, 38);
            this.m_lblDocumentType.Name = "m_lblDocumentType";
            this.m_lblDocumentType.Size = new System.Drawing.Size(103, 14);
            this.m_lblDocumentType.TabIndex = 17;
            this.m_lblDocumentType.Text = "Insurance Line:";
            // 
            // m_lblInsuranceLine
            // 
            this.m_lblInsuranceLine.AutoSize = true;
            this.m_lblInsuranceLine.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblInsuranceLine.Location = new System.Drawing.Point(45, 159);
            this.m_lblInsuranceLine.Name = "m_lblInsuranceLine";
            this.m_lblInsuranceLine.Size = new System.Drawing.Size(43, 14);
            this.m_lblInsuranceLine.TabIndex = 11;
            this.m_lblInsuranceLine.Text = "Office:";
            // 
            // m_lblOptionalText
            // 
            this.m_lblOptionalText.AutoSize = true;
            this.m_lblOptionalText.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblOptionalText.Location = new System.Drawing.Point(45, 74);
            this.m_lblOptionalText.Name = "m_lblOptionalText";
            this.m_lblOptionalText.Size = new System.Drawing.Size(97, 14);
            this.m_lblOptionalText.TabIndex = 9;
            this.m_lblOptionalText.Text = "Document Type:";
            // 
            // m_pgClients
            // 
            this.m_pgClients.Controls.Add(this.m_lblAllowDuplicates);
            this.m_pgClients.Controls.Add(this.m_chkExistingClient);
            this.m_pgClients.Controls.Add(this.m_chkNewClientAndPolicy);
            this.m_pgClients.Controls.Add(this.m_optNewPolicy);
            this.m_pgClients.Controls.Add(this.m_optExistingPolicy);
            this.m_pgClients.Controls.Add(this.m_lstClients);
            this.m_pgClients.DescriptionText = "Please use one of the options below to specify how to add the selected document t" +
                "o an existing policy or create a new customer and policy.";
            this.m_pgClients.Name = "m_pgClients";
            this.m_pgClients.Size = new System.Drawing.Size(610, 299);
            this.m_pgClients.Text = "Add to Existing Client or Create New";
            // 
            // m_lblAllowDuplicates
            // 
            this.m_lblAllowDuplicates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblAllowDuplicates.Appearance.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblAllowDuplicates.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.m_lblAllowDuplicates.Location = new System.Drawing.Point(42, 21);
            this.m_lblAllowDuplicates.Name = "m_lblAllowDuplicates";
            this.m_lblAllowDuplicates.Size = new System.Drawing.Size(287, 14);
            this.m_lblAllowDuplicates.TabIndex = 55;
            this.m_lblAllowDuplicates.Text = "A client and policy combination matching the selected document was found.";
            // 
            // m_chkExistingClient
            // 
            this.m_chkExistingClient.Location = new System.Drawing.Point(40, 76);
            this.m_chkExistingClient.Name = "m_chkExistingClient";
            this.m_chkExistingClient.Properties.Appearance.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_chkExistingClient.Properties.Appearance.Options.UseFont = true;
            this.m_chkExistingClient.Properties.Caption = "Add the document to an existing client";
            this.m_chkExistingClient.Size = new System.Drawing.Size(522, 19);
            this.m_chkExistingClient.TabIndex = 54;
            // 
            // m_chkNewClientAndPolicy
            // 
            this.m_chkNewClientAndPolicy.Location = new System.Drawing.Point(40, 41);
            this.m_chkNewClientAndPolicy.Name = "m_chkNewClientAndPolicy";
            this.m_chkNewClientAndPolicy.Properties.Appearance.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_chkNewClientAndPolicy.Properties.Appearance.Options.UseFont = true;
            this.m_chkNewClientAndPolicy.Properties.Caption = "Create a new client and policy";
            this.m_chkNewClientAndPolicy.Size = new System.Drawing.Size(263, 19);
            this.m_chkNewClientAndPolicy.TabIndex = 53;
            // 
            // m_optNewPolicy
            // 
            this.m_optNewPolicy.AutoSize = true;
            this.m_optNewPolicy.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_optNewPolicy.Location = new System.Drawing.Point(60, 247);
            this.m_optNewPolicy.Name = "m_optNewPolicy";
            this.m_optNewPolicy.Size = new System.Drawing.Size(166, 18);
            this.m_optNewPolicy.TabIndex = 1;
            this.m_optNewPolicy.TabStop = true;
            this.m_optNewPolicy.Text = "Create a new policy for client";
            this.m_optNewPolicy.UseVisualStyleBackColor = true;
            // 
            // m_optExistingPolicy
            // 
            this.m_optExistingPolicy.AutoSize = true;
            this.m_optExistingPolicy.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_optExistingPolicy.Location = new System.Drawing.Point(60, 224);
            this.m_optExistingPolicy.Name = "m_optExistingPolicy";
            this.m_optExistingPolicy.Size = new System.Drawing.Size(192, 18);
            this.m_optExistingPolicy.TabIndex = 0;
            this.m_optExistingPolicy.TabStop = true;
            this.m_optExistingPolicy.Text = "Add the document to a policy for";
            this.m_optExistingPolicy.UseVisualStyleBackColor = true;
            // 
            // m_lstClients
            // 
            this.m_lstClients.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.m_colClientId,
            this.m_colClient,
            this.m_colPhone});
            this.m_lstClients.Location = new System.Drawing.Point(60, 101);
            this.m_lstClients.Name = "m_lstClients";
            this.m_lstClients.OptionsBehavior.Editable = false;
            this.m_lstClients.OptionsDragAndDrop.ExpandNodeOnDrag = false;
            this.m_lstClients.OptionsBehavior.ImmediateEditor = false;
            this.m_lstClients.OptionsMenu.EnableColumnMenu = false;
            this.m_lstClients.OptionsMenu.EnableFooterMenu = false;
            this.m_lstClients.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.m_lstClients.OptionsView.ShowButtons = false;
            this.m_lstClients.OptionsView.ShowIndicator = false;
            this.m_lstClients.OptionsView.ShowRoot = false;
            this.m_lstClients.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowForFocusedRow;
            this.m_lstClients.Size = new System.Drawing.Size(335, 121);
            this.m_lstClients.TabIndex = 4;
            // 
            // m_colClientId
            // 
            this.m_colClientId.Caption = "ID";
            this.m_colClientId.FieldName = "ID";
            this.m_colClientId.Name = "m_colClientId";
            // 
            // m_colClient
            // 
            this.m_colClient.Caption = "Client";
            this.m_colClient.FieldName = "Client";
            this.m_colClient.Name = "m_colClient";
            this.m_colClient.Visible = true;
            this.m_colClient.VisibleIndex = 0;
            this.m_colClient.Width = 142;
            // 
            // m_colPhone
            // 
            this.m_colPhone.Caption = "Phone";
            this.m_colPhone.FieldName = "Phone";
            this.m_colPhone.Name = "Phone";
            this.m_colPhone.Visible = true;
            this.m_colPhone.VisibleIndex = 1;
            this.m_colPhone.Width = 141;
            // 
            // frmWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 444);
            this.Controls.Add(this.m_oWizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PELDEBEX {0}: Setup Wizard";
            ((System.ComponentModel.ISupportInitialize)(this.m_oWizard)).EndInit();
            this.m_oWizard.ResumeLayout(false);
            this.m_pgPolicy.ResumeLayout(false);
            this.m_pgPolicy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPolicyNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtLastName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtFirstName.Properties)).EndInit();
            this.m_pgOther.ResumeLayout(false);
            this.m_pgOther.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboOffice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboCompanyType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboDocType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboInsuranceLine.Properties)).EndInit();
            this.m_pgClients.ResumeLayout(false);
            this.m_pgClients.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkExistingClient.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkNewClientAndPolicy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstClients)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
