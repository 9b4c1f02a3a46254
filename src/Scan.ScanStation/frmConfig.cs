/*
 * A dialog where the user picks a scanner, an output file format and a file name prefix, read from
 * and written back to the static Scan settings. The constructor fills the controls from the
 * TwainLoader scanner names and every Scan.FileType value, and only then wires the events. Saving
 * copies the values back, persists them with SaveConfig and returns OK. Any other way of closing
 * returns Cancel. The Advanced link is visible only for JPEG and opens a modal JPEG options
 * dialog. The form subscribes to LanguageService.OnLanguageChanged and unsubscribes in Dispose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Language;

using TWAINWorkingGroup.Twain;
using dotNetXmlAPI;
using Chilkat;
using System.Collections.Generic;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

namespace PELDEBEX.Client.Workstation.ScanStation
{
	/// <summary>
	/// Summary for frmConfig
	/// </summary>
	public partial class frmConfig : DevExpress.XtraEditors.XtraForm
	{ 
        private DevExpress.XtraEditors.SimpleButton m_cmdSave;
        private System.Windows.Forms.PictureBox m_picLogo;
        private System.Windows.Forms.Label m_lblHeader1;
        private System.Windows.Forms.Label m_lblTitle;
        private System.Windows.Forms.GroupBox m_grpLineBottom;
        private System.Windows.Forms.Label m_lblScanFormat;
        private System.Windows.Forms.Label m_lblPrefix;
        private DevExpress.XtraEditors.SimpleButton m_cmdCancel;
        private System.Windows.Forms.Label m_lblScanners;
        private DevExpress.XtraEditors.PanelControl m_pnlMain;
        private DevExpress.XtraEditors.ComboBoxEdit m_cboScanner;
        private DevExpress.XtraEditors.ComboBoxEdit m_cboFileType;
        private DevExpress.XtraEditors.TextEdit m_txtFileName;
        private System.Windows.Forms.Panel m_panelTitle;
        private System.Windows.Forms.LinkLabel m_lnkAdvanced;

        /// <summary>
        /// Supplies the scanner names for the scanner list and is read only in initControls.
        /// </summary>
        private readonly TwainLoader m_twainLoader;
   
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public frmConfig(TwainLoader twainLoader)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must be assigned before initControls, which enumerates m_twainLoader.Scanners.
			m_twainLoader = twainLoader;
            initControls();
            // Runs after initControls, so the initial selection in the format list does not raise
            // EditValueChanged through these handlers.
            initEvents();
		}
		
				
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                // The event is static, so without this line the language service would keep a
                // reference to the disposed form and go on calling into it.
                LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);
                if (components != null)
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmConfig));
            this.m_lblScanFormat = new System.Windows.Forms.Label();
            this.m_lblPrefix = new System.Windows.Forms.Label();
            this.m_cmdSave = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_panelTitle = new System.Windows.Forms.Panel();
            this.m_picLogo = new System.Windows.Forms.PictureBox();
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.m_lblHeader1 = new System.Windows.Forms.Label();
            this.m_grpLineBottom = new System.Windows.Forms.GroupBox();
            this.m_lblScanners = new System.Windows.Forms.Label();
            this.m_pnlMain = new DevExpress.XtraEditors.PanelControl();
            this.m_lnkAdvanced = new System.Windows.Forms.LinkLabel();
            this.m_txtFileName = new DevExpress.XtraEditors.TextEdit();
            this.m_cboFileType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_cboScanner = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_panelTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).BeginInit();
            this.m_pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboFileType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboScanner.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblScanFormat
            // 
            this.m_lblScanFormat.AutoSize = true;
            this.m_lblScanFormat.Location = new System.Drawing.Point(24, 44);
            this.m_lblScanFormat.Name = "m_lblScanFormat";
            this.m_lblScanFormat.Size = new System.Drawing.Size(79, 16);
            this.m_lblScanFormat.TabIndex = 2;
            this.m_lblScanFormat.Text = "Output format:";
            // 
            // m_lblPrefix
            // 
            this.m_lblPrefix.AutoSize = true;
            this.m_lblPrefix.Location = new System.Drawing.Point(24, 68);
            this.m_lblPrefix.Name = "m_lblPrefix";
            this.m_lblPrefix.Size = new System.Drawing.Size(57, 16);
            this.m_lblPrefix.TabIndex = 6;
            this.m_lblPrefix.Text = "File prefix:";
            // 
            // m_cmdSave
            // 
            this.m_cmdSave.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdSave.Image")));
            this.m_cmdSave.Location = new System.Drawing.Point(112, 112);
            this.m_cmdSave.Name = "m_cmdSave";
            this.m_cmdSave.Size = new System.Drawing.Size(88, 32);
            this.m_cmdSave.TabIndex = 1;
            this.m_cmdSave.Text = "&OK";
            // 
            // m_cmdCancel
            // 
            this.m_cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdCancel.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdCancel.Image")));
            this.m_cmdCancel.Location = new System.Drawing.Point(208, 112);
            this.m_cmdCancel.Name = "m_cmdCancel";
            this.m_cmdCancel.Size = new System.Drawing.Size(88, 32);
            this.m_cmdCancel.TabIndex = 2;
            this.m_cmdCancel.Text = "&Cancel";
            // 
            // m_panelTitle
            // 
            this.m_panelTitle.BackColor = System.Drawing.Color.White;
            this.m_panelTitle.Controls.Add(this.m_picLogo);
            this.m_panelTitle.Controls.Add(this.m_lblTitle);
            this.m_panelTitle.Controls.Add(this.m_lblHeader1);
            this.m_panelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelTitle.Location = new System.Drawing.Point(0, 0);
            this.m_panelTitle.Name = "m_panelTitle";
            this.m_panelTitle.Size = new System.Drawing.Size(410, 68);
            this.m_panelTitle.TabIndex = 0;
            // 
            // m_picLogo
            // 
            this.m_picLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_picLogo.Image")));
            this.m_picLogo.Location = new System.Drawing.Point(352, 8);
            this.m_picLogo.Name = "m_picLogo";
            this.m_picLogo.Size = new System.Drawing.Size(49, 49);
            this.m_picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_picLogo.TabIndex = 38;
            this.m_picLogo.TabStop = false;
            // 
            // m_lblTitle
            // 
            this.m_lblTitle.AutoSize = true;
            this.m_lblTitle.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.m_lblTitle.Location = new System.Drawing.Point(16, 14);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Size = new System.Drawing.Size(69, 16);
            this.m_lblTitle.TabIndex = 0;
            this.m_lblTitle.Text = "Scan Config";
            // 
            // m_lblHeader1
            // 
            this.m_lblHeader1.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblHeader1.Location = new System.Drawing.Point(16, 32);
            this.m_lblHeader1.Name = "m_lblHeader1";
            this.m_lblHeader1.Size = new System.Drawing.Size(284, 30);
            this.m_lblHeader1.TabIndex = 1;
            this.m_lblHeader1.Text = "Select a scanner from the list below, configure the output format, and enter the " +
                "file prefix of scanned files.";
            // 
            // m_grpLineBottom
            // 
            this.m_grpLineBottom.Location = new System.Drawing.Point(-20, 100);
            this.m_grpLineBottom.Name = "m_grpLineBottom";
            this.m_grpLineBottom.Size = new System.Drawing.Size(460, 3);
            this.m_grpLineBottom.TabIndex = 0;
            this.m_grpLineBottom.TabStop = false;
            // 
            // m_lblScanners
            // 
            this.m_lblScanners.AutoSize = true;
            this.m_lblScanners.Location = new System.Drawing.Point(24, 20);
            this.m_lblScanners.Name = "m_lblScanners";
            this.m_lblScanners.Size = new System.Drawing.Size(48, 16);
            this.m_lblScanners.TabIndex = 0;
            this.m_lblScanners.Text = "Scanner:";
            // 
            // m_pnlMain
            // 
            this.m_pnlMain.Controls.Add(this.m_lnkAdvanced);
            this.m_pnlMain.Controls.Add(this.m_txtFileName);
            this.m_pnlMain.Controls.Add(this.m_cboFileType);
            this.m_pnlMain.Controls.Add(this.m_cboScanner);
            this.m_pnlMain.Controls.Add(this.m_grpLineBottom);
            this.m_pnlMain.Controls.Add(this.m_lblScanFormat);
            this.m_pnlMain.Controls.Add(this.m_lblPrefix);
            this.m_pnlMain.Controls.Add(this.m_cmdSave);
            this.m_pnlMain.Controls.Add(this.m_cmdCancel);
            this.m_pnlMain.Controls.Add(this.m_lblScanners);
            this.m_pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlMain.Location = new System.Drawing.Point(0, 68);
            this.m_pnlMain.Name = "m_pnlMain";
            this.m_pnlMain.Size = new System.Drawing.Size(410, 156);
            this.m_pnlMain.TabIndex = 1;
            // 
            // m_lnkAdvanced
            // 
            this.m_lnkAdvanced.AutoSize = true;
            this.m_lnkAdvanced.Location = new System.Drawing.Point(340, 44);
            this.m_lnkAdvanced.Name = "m_lnkAdvanced";
            this.m_lnkAdvanced.Size = new System.Drawing.Size(53, 16);
            this.m_lnkAdvanced.TabIndex = 8;
            this.m_lnkAdvanced.TabStop = true;
            this.m_lnkAdvanced.Text = "&Advanced";
            // 
            // m_txtFileName
            // 
            this.m_txtFileName.EditValue = "";
            this.m_txtFileName.Location = new System.Drawing.Point(104, 64);
            this.m_txtFileName.Name = "m_txtFileName";
            this.m_txtFileName.Size = new System.Drawing.Size(228, 20);
            this.m_txtFileName.TabIndex = 7;
            // 
            // m_cboFileType
            // 
            this.m_cboFileType.EditValue = "";
            this.m_cboFileType.Location = new System.Drawing.Point(104, 40);
            this.m_cboFileType.Name = "m_cboFileType";
            this.m_cboFileType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboFileType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboFileType.Size = new System.Drawing.Size(228, 20);
            this.m_cboFileType.TabIndex = 3;
            // 
            // m_cboScanner
            // 
            this.m_cboScanner.EditValue = "";
            this.m_cboScanner.Location = new System.Drawing.Point(104, 16);
            this.m_cboScanner.Name = "m_cboScanner";
            this.m_cboScanner.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboScanner.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboScanner.Size = new System.Drawing.Size(228, 20);
            this.m_cboScanner.TabIndex = 1;
            // 
            // frmConfig
            // 
            this.AcceptButton = this.m_cmdSave;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.m_cmdCancel;
            this.ClientSize = new System.Drawing.Size(410, 224);
            this.Controls.Add(this.m_pnlMain);
            this.Controls.Add(this.m_panelTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Scan Config";
            this.m_panelTitle.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).EndInit();
            this.m_pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_txtFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboFileType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboScanner.Properties)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void initControls()
		{
			SuspendLayout();

			// If Scan.Scanner matches none of the loaded names, nothing is selected. Save then
			// keeps the old value through its ?? fallback.
			foreach(string iter in m_twainLoader.Scanners)
			{
			    m_cboScanner.Properties.Items.Add(iter);
				if (iter==Scan.Scanner)
					m_cboScanner.SelectedItem = iter;
			} 
			// Adds one helper per enum value and preselects the one equal to the stored
			// Scan.OutputFormat.
			foreach(Scan.FileType fileType in Enum.GetValues(typeof(Scan.FileType)))
			{
				FileTypeHelper dlgFileType = new FileTypeHelper(fileType);
				m_cboFileType.Properties.Items.Add(dlgFileType);
				if (fileType == Scan.OutputFormat)
					m_cboFileType.SelectedItem = dlgFileType;
			}
			m_txtFileName.Text = Scan.FileNamePrefix;
			// Called directly because the handler is not attached yet. It sets the Advanced link
			// visibility for the preselected format.
			m_cboFileType_EditValueChanged(this, null);
     
			// Cancel is the default, so closing with Esc, the Cancel button or the window box
			// reports Cancel. Only Save sets OK.
			DialogResult = DialogResult.Cancel;
			ResumeLayout(false);	
            // Applies the localized texts. If LanguageService is disabled it returns at once, and
            // the designer texts stay.
            changeUILanguage();
        }
		private void initEvents()
		{
            this.Activated += new EventHandler(frmConfig_Activated);
            m_cmdSave.Click += new EventHandler(m_cmdSave_Click);
            m_cmdCancel.Click += new EventHandler(m_cmdCancel_Click);
			m_lnkAdvanced.LinkClicked += new LinkLabelLinkClickedEventHandler(m_lnkAdvanced_LinkClicked);
            m_cboFileType.EditValueChanged += new EventHandler(m_cboFileType_EditValueChanged);
            LanguageService.OnLanguageChanged += new LanguageChangedDlg(LanguageService_OnLanguageChanged);
        }

		/// <summary>
		/// Unwraps the enum from the helper object held as the selected item.
		/// </summary>
		private Scan.FileType SelectedFileType 
		{
			get 
			{
				return ((FileTypeHelper)m_cboFileType.SelectedItem).FileType;
			}
		}

        private void frmConfig_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, including when focus returns from the Advanced dialog.
            m_cboScanner.Focus();
        }
		
        #region Form events

        private void m_cmdSave_Click(object sender, EventArgs e)
        {
            // The prefix is stored trimmed, so "  scan_ " is saved as "scan_".
            Scan.FileNamePrefix = m_txtFileName.Text.Trim(); 
            Scan.OutputFormat = ((FileTypeHelper)m_cboFileType.SelectedItem).FileType;
            // Keeps the current scanner when the list has no selection.
            Scan.Scanner  = (string)(m_cboScanner.SelectedItem) ?? Scan.Scanner;
            // The values are written to the Scan statics first, and this call then persists them.
            Scan.instanceOf().SaveConfig();
            DialogResult = DialogResult.OK;
            Close();
        } 
		
		private void m_cmdCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

        /// <summary>
        /// Only JPEG has advanced options here. The sender and e arguments are unused, which lets
        /// initControls call it with null.
        /// </summary>
        private void m_cboFileType_EditValueChanged(object sender, System.EventArgs e)
        {
            if (SelectedFileType == Scan.FileType.JPEG)
                m_lnkAdvanced.Visible = true;
            else
                m_lnkAdvanced.Visible = false;
        }

		private void m_lnkAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (SelectedFileType == Scan.FileType.JPEG)
			{
                // The using block disposes the modal dialog once ShowDialog returns.
                using (frmAdvanced frm = new frmAdvanced(new ctrlJPEG()))
                {
                    frm.ShowDialog(this);
                }
			}
		}
        #endregion

        #region UI
        delegate void changeUILanguageDlg();
        /// <summary>
        /// The event may arrive on a non-UI thread. BeginInvoke queues changeUILanguage on the
        /// form's thread without waiting for it.
        /// </summary>
        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            if (this.InvokeRequired)
                this.BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            else
                changeUILanguage();
        }

        /// <summary>
        /// The OK and Cancel buttons take shared common keys, and every other text uses a key
        /// specific to this form.
        /// </summary>
        private void changeUILanguage()
        {
            if (LanguageService.Enabled == false)
                return;

            m_lblScanFormat.Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.m_lblScanFormat");
            m_lblPrefix.Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.m_lblPrefix");
            m_lblTitle.Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.m_lblTitle");
            m_lblHeader1.Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.m_lblHeader1");
            m_lblScanners.Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.m_lblScanners");
            m_lnkAdvanced.Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.m_lnkAdvanced");
            m_cmdSave.Text = LanguageService.GetString("Common.Button.Ok");
            m_cmdCancel.Text = LanguageService.GetString("Common.Button.Cancel");
            Text = LanguageService.GetString("Form.Workstation.ScanStation.frmConfig.Title");
        }
        #endregion
    }
}
