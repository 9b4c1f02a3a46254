/*
 * Shows any IFormatOptions panel in a modal options dialog. The constructor docks the panel inside
 * the group box, titles both the window and the group after the panel, and has the panel load its
 * current configuration. OK sets DialogResult.OK and has the panel store its values. Cancel, or
 * any other way of closing, leaves the preset DialogResult.Cancel and stores nothing. Captions are
 * refreshed on language changes, in the same way as in the hosted panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Workstation.ScanStation
{

	/// <summary>
	/// Summary description for FrmAdvanced.
	/// </summary>
	public class FrmAdvanced : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.TextEdit m_edtDummy;
		private DevExpress.XtraEditors.GroupControl m_grpOptions;
		private DevExpress.XtraEditors.SimpleButton m_btnOK;
		private DevExpress.XtraEditors.SimpleButton m_btnCancel;

		private readonly System.ComponentModel.Container components = null;

		/// <summary>
		/// The object must also derive from Control, because it is cast and added to the group box;
		/// as a child control it is disposed together with this form.
		/// </summary>
		private readonly IFormatOptions m_ctrl;

		public FrmAdvanced(IFormatOptions ctrl)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must be assigned before _InitializeControls, which reads Title and calls loadConfig
			// on it.
			m_ctrl = ctrl;
			_InitializeControls();
			_RegisterEvents();
		}

		private void _InitializeControls()
		{
			// Set in advance so that any close other than through OK reports Cancel to the caller.
			DialogResult = DialogResult.Cancel;
			Text = m_grpOptions.Text = m_ctrl.Title;
			((Control)m_ctrl).Dock = DockStyle.Fill;
			m_grpOptions.Controls.Add((Control)m_ctrl);
			m_ctrl.loadConfig();
			_ApplyLanguageToUI();
		}

		private void _RegisterEvents()
		{
			m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			LanguageService.LanguageChanged += new LanguageChangedDlg(this._OnLanguageChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				LanguageService.LanguageChanged -= new LanguageChangedDlg(this._OnLanguageChanged);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmAdvanced));
			this.m_btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.m_btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.m_edtDummy = new DevExpress.XtraEditors.TextEdit();
			this.m_grpOptions = new DevExpress.XtraEditors.GroupControl();
			((System.ComponentModel.ISupportInitialize)(this.m_edtDummy.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_grpOptions)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnOK
			// 
			this.m_btnOK.Location = new System.Drawing.Point(92, 288);
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.Size = new System.Drawing.Size(75, 28);
			this.m_btnOK.TabIndex = 2;
			this.m_btnOK.Text = "OK";
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Location = new System.Drawing.Point(172, 288);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 28);
			this.m_btnCancel.TabIndex = 3;
			this.m_btnCancel.Text = "Cancel";
			// 
			// m_edtDummy
			// 
			this.m_edtDummy.EditValue = "";
			this.m_edtDummy.Location = new System.Drawing.Point(-12, 276);
			this.m_edtDummy.Name = "m_edtDummy";
			this.m_edtDummy.Properties.AutoHeight = false;
			this.m_edtDummy.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
			this.m_edtDummy.Size = new System.Drawing.Size(372, 3);
			this.m_edtDummy.TabIndex = 1;
			// 
			// m_grpOptions
			// 
			this.m_grpOptions.Location = new System.Drawing.Point(12, 12);
			this.m_grpOptions.Name = "m_grpOptions";
			this.m_grpOptions.Size = new System.Drawing.Size(312, 252);
			this.m_grpOptions.TabIndex = 0;
			this.m_grpOptions.Text = "Options";
			// 
			// FrmAdvanced
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(338, 324);
			this.Controls.Add(this.m_grpOptions);
			this.Controls.Add(this.m_edtDummy);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FrmAdvanced";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.m_edtDummy.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_grpOptions)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// storeConfig runs only here, so the configuration changes only when the user confirms.
		/// </summary>
		private void m_btnOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			m_ctrl.storeConfig();
			Close();
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void _OnLanguageChanged(object sender, string lang)
		{
			if (InvokeRequired) { BeginInvoke(new System.Action(_ApplyLanguageToUI)); return; }
			_ApplyLanguageToUI();
		}

		private void _ApplyLanguageToUI()
		{
			m_btnOK.Text = PELDEBEX.Client.Language.LanguageService.GetString("Common.OK");
			m_btnCancel.Text = PELDEBEX.Client.Language.LanguageService.GetString("Common.Cancel");
			m_grpOptions.Text = m_ctrl.Title;
			this.Text = m_ctrl.Title;
		}
	}
}
