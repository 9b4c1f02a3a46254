/*
 * Presents a fixed-size dialog for the scan station's output settings, all read from and written
 * back to the Scan config: a file type chosen from the FileType enum values, a file name prefix
 * and a scanner device. The constructor builds the controls, fills them from the config and only
 * then attaches handlers. Choosing JPEG reveals a link that opens an advanced JPEG settings
 * dialog. OK trims and stores the values and saves the config, while Cancel or closing the window
 * leaves the config unchanged. Texts are reapplied whenever the language service announces a
 * change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using PELDEBEX.Client.Config;
using Property = PELDEBEX.Client.Config.Scan;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    public class FrmConfig : XtraForm
    {
        private readonly Container components;
        private SimpleButton btnOK;
        private PictureBox pictureBoxTitle;
        private Label LabelTitle;
        private Label Label1;
        private GroupBox groupBoxSeparator;
        private Label lblDevice;
        private Label lblFileType;
        private SimpleButton btnCancel;
        private Label label2;
        private PanelControl m_pnlMain;
        private ComboBoxEdit cbDeviceList;
        private ComboBoxEdit cbFileType;
        private TextEdit txtFileNamePrefix;
        private Panel m_panelTitle;
        private LinkLabel advanced;

        public FrmConfig()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            // Must run before BindEvents, because InitControls sets the selected file type and a
            // handler attached earlier would react to that setup.
            InitControls();
            BindEvents();
        }

        /// <summary>
        ///     Get File type of combo box selected item.
        /// </summary>
        Property.FileType FileType
        {
            // Reads the enum value back out of the wrapper object that InitControls put into the
            // combo box.
            get { return ((FileTypeHelper) cbFileType.SelectedItem).FileType; }
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the handler added in BindEvents, so the language service no longer
                // refers to or calls into this form once it is disposed.
                Language.LanguageService.LanguageChanged -= Language_LanguageChanged;
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(FrmConfig));
            lblDevice = new Label();
            lblFileType = new Label();
            btnOK = new SimpleButton();
            btnCancel = new SimpleButton();
            m_panelTitle = new Panel();
            pictureBoxTitle = new PictureBox();
            Label1 = new Label();
            LabelTitle = new Label();
            groupBoxSeparator = new GroupBox();
            label2 = new Label();
            m_pnlMain = new PanelControl();
            advanced = new LinkLabel();
            txtFileNamePrefix = new TextEdit();
            cbFileType = new ComboBoxEdit();
            cbDeviceList = new ComboBoxEdit();
            m_panelTitle.SuspendLayout();
            ((ISupportInitialize) m_pnlMain).BeginInit();
            m_pnlMain.SuspendLayout();
            ((ISupportInitialize) txtFileNamePrefix.Properties).BeginInit();
            ((ISupportInitialize) cbFileType.Properties).BeginInit();
            ((ISupportInitialize) cbDeviceList.Properties).BeginInit();
            SuspendLayout();
            //
            // lblDevice
            //
            lblDevice.AutoSize = true;
            lblDevice.Location = new Point(24, 44);
            lblDevice.Name = StringLookup.StringLookup.GetString(4088);
            lblDevice.Size = new Size(79, 16);
            lblDevice.TabIndex = 2;
            lblDevice.Text = StringLookup.StringLookup.GetString(4122);
            //
            // lblFileType
            //
            lblFileType.AutoSize = true;
            lblFileType.Location = new Point(24, 68);
            lblFileType.Name = StringLookup.StringLookup.GetString(4154);
            lblFileType.Size = new Size(57, 16);
            lblFileType.TabIndex = 6;
            lblFileType.Text = StringLookup.StringLookup.GetString(4180);
            //
            // btnOK
            //
            btnOK.Image = (Image) resources.GetObject(StringLookup.StringLookup.GetString(4208));
            btnOK.Location = new Point(112, 112);
            btnOK.Name = StringLookup.StringLookup.GetString(4242);
            btnOK.Size = new Size(88, 32);
            btnOK.TabIndex = 1;
            btnOK.Text = StringLookup.StringLookup.GetString(496);
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Image = (Image) resources.GetObject(StringLookup.StringLookup.GetString(4264));
            btnCancel.Location = new Point(208, 112);
            btnCancel.Name = StringLookup.StringLookup.GetString(506);
            btnCancel.Size = new Size(88, 32);
            btnCancel.TabIndex = 2;
            btnCancel.Text = StringLookup.StringLookup.GetString(532);
            //
            // m_panelTitle
            //
            m_panelTitle.BackColor = Color.White;
            m_panelTitle.Controls.Add(pictureBoxTitle);
            m_panelTitle.Controls.Add(Label1);
            m_panelTitle.Controls.Add(LabelTitle);
            m_panelTitle.Dock = DockStyle.Top;
            m_panelTitle.Location = new Point(0, 0);
            m_panelTitle.Name = StringLookup.StringLookup.GetString(4302);
            m_panelTitle.Size = new Size(410, 68);
            m_panelTitle.TabIndex = 0;
            //
            // pictureBoxTitle
            //
            pictureBoxTitle.Image = (Image) resources.GetObject(StringLookup.StringLookup.GetString(4330));
            pictureBoxTitle.Location = new Point(352, 8);
            pictureBoxTitle.Name = StringLookup.StringLookup.GetString(4364);
            pictureBoxTitle.Size = new Size(49, 49);
            pictureBoxTitle.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBoxTitle.TabIndex = 38;
            pictureBoxTitle.TabStop = false;
            //
            // Label1
            //
            Label1.AutoSize = true;
            Label1.Font = new Font(StringLookup.StringLookup.GetString(4386), 8f, FontStyle.Bold);
            Label1.Location = new Point(16, 14);
            Label1.Name = StringLookup.StringLookup.GetString(4402);
            Label1.Size = new Size(69, 16);
            Label1.TabIndex = 0;
            Label1.Text = StringLookup.StringLookup.GetString(4426);
            //
            // LabelTitle
            //
            LabelTitle.Font = new Font(StringLookup.StringLookup.GetString(4386), 8f);
            LabelTitle.Location = new Point(16, 32);
            LabelTitle.Name = StringLookup.StringLookup.GetString(4452);
            LabelTitle.Size = new Size(284, 30);
            LabelTitle.TabIndex = 1;
            LabelTitle.Text = StringLookup.StringLookup.GetString(4480);
            //
            // groupBoxSeparator
            //
            groupBoxSeparator.Location = new Point(-20, 100);
            groupBoxSeparator.Name = StringLookup.StringLookup.GetString(4704);
            groupBoxSeparator.Size = new Size(460, 3);
            groupBoxSeparator.TabIndex = 0;
            groupBoxSeparator.TabStop = false;
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new Point(24, 20);
            label2.Name = StringLookup.StringLookup.GetString(4738);
            label2.Size = new Size(48, 16);
            label2.TabIndex = 0;
            label2.Text = StringLookup.StringLookup.GetString(4768);
            //
            // m_pnlMain
            //
            m_pnlMain.Controls.Add(advanced);
            m_pnlMain.Controls.Add(txtFileNamePrefix);
            m_pnlMain.Controls.Add(cbFileType);
            m_pnlMain.Controls.Add(cbDeviceList);
            m_pnlMain.Controls.Add(groupBoxSeparator);
            m_pnlMain.Controls.Add(lblDevice);
            m_pnlMain.Controls.Add(lblFileType);
            m_pnlMain.Controls.Add(btnOK);
            m_pnlMain.Controls.Add(btnCancel);
            m_pnlMain.Controls.Add(label2);
            m_pnlMain.Dock = DockStyle.Fill;
            m_pnlMain.Location = new Point(0, 68);
            m_pnlMain.Name = StringLookup.StringLookup.GetString(4788);
            m_pnlMain.Size = new Size(410, 156);
            m_pnlMain.TabIndex = 1;
            //
            // advanced
            //
            advanced.AutoSize = true;
            advanced.Location = new Point(340, 44);
            advanced.Name = StringLookup.StringLookup.GetString(4810);
            advanced.Size = new Size(53, 16);
            advanced.TabIndex = 8;
            advanced.TabStop = true;
            advanced.Text = StringLookup.StringLookup.GetString(4840);
            //
            // txtFileNamePrefix
            //
            txtFileNamePrefix.EditValue = "";
            txtFileNamePrefix.Location = new Point(104, 64);
            txtFileNamePrefix.Name = StringLookup.StringLookup.GetString(4862);
            txtFileNamePrefix.Size = new Size(228, 20);
            txtFileNamePrefix.TabIndex = 7;
            //
            // cbFileType
            //
            cbFileType.EditValue = "";
            cbFileType.Location = new Point(104, 40);
            cbFileType.Name = StringLookup.StringLookup.GetString(4892);
            cbFileType.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbFileType.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cbFileType.Size = new Size(228, 20);
            cbFileType.TabIndex = 3;
            //
            // cbDeviceList
            //
            cbDeviceList.EditValue = "";
            cbDeviceList.Location = new Point(104, 16);
            cbDeviceList.Name = StringLookup.StringLookup.GetString(4922);
            cbDeviceList.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbDeviceList.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cbDeviceList.Size = new Size(228, 20);
            cbDeviceList.TabIndex = 1;
            //
            // FrmConfig
            //
            AcceptButton = btnOK;
            AutoScaleBaseSize = new Size(5, 14);
            CancelButton = btnCancel;
            ClientSize = new Size(410, 224);
            Controls.Add(m_pnlMain);
            Controls.Add(m_panelTitle);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon) resources.GetObject(StringLookup.StringLookup.GetString(604));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringLookup.StringLookup.GetString(4950);
            StartPosition = FormStartPosition.CenterParent;
            Text = StringLookup.StringLookup.GetString(4426);
            m_panelTitle.ResumeLayout(false);
            ((ISupportInitialize) m_pnlMain).EndInit();
            m_pnlMain.ResumeLayout(false);
            ((ISupportInitialize) txtFileNamePrefix.Properties).EndInit();
            ((ISupportInitialize) cbFileType.Properties).EndInit();
            ((ISupportInitialize) cbDeviceList.Properties).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        ///     Initialize controls.
        /// </summary>
        private void InitControls()
        {
            SuspendLayout();
            // Adds one wrapped item per enum value, ordered by underlying value as Enum.GetValues
            // returns them, and preselects the one equal to the stored OutputFormat.
            foreach (Property.FileType fileType in Enum.GetValues(typeof(Property.FileType)))
            {
                FileTypeHelper item = new FileTypeHelper(fileType);
                cbFileType.Properties.Items.Add(item);
                if (fileType == Property.OutputFormat)
                {
                    cbFileType.SelectedItem = item;
                }
            }

            txtFileNamePrefix.Text = Property.FileNamePrefix;

            // The EditValueChanged handler is not bound yet, so it is called once here to show or
            // hide the advanced link for the preselected type.
            cbFileType_EditValueChanged(this, null);

            // Default result, so any close other than through btnOK_Click reports Cancel to the
            // caller of ShowDialog.
            DialogResult = DialogResult.Cancel;
            ResumeLayout(false);
            // Replaces the texts set from the string lookups in InitializeComponent with those of
            // the current language.
            ApplyLanguage();
        }

        /// <summary>
        ///     Bind events to handler.
        /// </summary>
        private void BindEvents()
        {
            Activated += FrmConfig_Activated;
            btnOK.Click += btnOK_Click;
            btnCancel.Click += btnCancel_Click;
            advanced.LinkClicked += advanced_Click;
            cbFileType.EditValueChanged += cbFileType_EditValueChanged;
            Language.LanguageService.LanguageChanged += Language_LanguageChanged;
        }

        private void FrmConfig_Activated(object sender, EventArgs e)
        {
            cbDeviceList.Focus();
        }

        /// <summary>
        ///     Save changes and close current dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Property.FileNamePrefix = txtFileNamePrefix.Text.Trim();
            Property.OutputFormat = ((FileTypeHelper) cbFileType.SelectedItem).FileType;
            // Keeps the previously stored scanner when no device is selected, instead of storing
            // null.
            Property.Scanner = (string) cbDeviceList.SelectedItem ?? Property.Scanner;

            // The three values are only persisted here, after all of them have been copied into
            // the config.
            Property.InstanceOf().SaveConfig();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cbFileType_EditValueChanged(object sender, EventArgs e)
        {
            // Only JPEG has advanced settings, so the link is shown for JPEG and hidden for every
            // other type.
            if (FileType == Property.FileType.JPEG)
            {
                advanced.Visible = true;
                return;
            }
            advanced.Visible = false;
        }

        private void advanced_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (FileType == Property.FileType.JPEG)
            {
                // Opens the advanced dialog modally over this form with a JPEG settings control,
                // and the using block disposes it when it closes.
                using (FrmAdvanced fa = new FrmAdvanced(new CtrlJPEG()))
                {
                    fa.ShowDialog(this);
                }
            }
        }

        /// <summary>
        ///     Language changed notification.
        /// </summary>
        private void Language_LanguageChanged(object sender, string lang)
        {
            // The event may be raised off the UI thread, so BeginInvoke queues ApplyLanguage on
            // the thread that owns the form and returns without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ApplyLanguage));
                return;
            }
            ApplyLanguage();
        }

        /// <summary>
        ///     Apply the localized texts to the controls.
        /// </summary>
        private void ApplyLanguage()
        {
            lblDevice.Text = Language.LanguageService.GetString(Language.Constants.FRMCONFIG_DEVICE_LABEL);
            lblFileType.Text = Language.LanguageService.GetString(Language.Constants.FRMCONFIG_FILE_TYPE_LABEL);
            Label1.Text = Language.LanguageService.GetString(Language.Constants.FRMCONFIG_TITLE);
            LabelTitle.Text = Language.LanguageService.GetString(Language.Constants.FRMCONFIG_INFO);
            label2.Text = Language.LanguageService.GetString(Language.Constants.FRMCONFIG_FILE_PRE);
            advanced.Text = Language.LanguageService.GetString(Language.Constants.FRMCONFIG_ADVANCED);
            btnOK.Text = Language.LanguageService.GetString(Language.Constants.BTN_OK);
            btnCancel.Text = Language.LanguageService.GetString(Language.Constants.BTN_CANCEL);
            Text = Language.LanguageService.GetString(Language.Constants.SCANSTATION_CAPTION);
        }
    }
}
