/*
 * Lets the user edit the JPEG quality and progressive settings in Client.Config.Scan, as a panel
 * that any IFormatOptions host can show. The host calls loadConfig to copy the stored values into
 * the slider and check box, and storeConfig to write them back. Nothing is saved in between.
 * Moving the slider updates the number shown next to the quality caption. A language change
 * re-reads the localized captions, and is moved onto the UI thread if it is raised on another
 * thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Workstation.ScanStation
{
	/// <summary>
	/// CtrlJPEG の概要の説明です。
	/// </summary>
	public class CtrlJPEG : DevExpress.XtraEditors.XtraUserControl, IFormatOptions
	{
		private System.Windows.Forms.Label m_lblJpegQuality;
		private System.Windows.Forms.Label m_lblQualityValue;
		/// <summary>
		/// Holds a range of 0 to 100, moving by 5 per arrow key and 10 per page key; its value is
		/// the quality written to the configuration.
		/// </summary>
		private System.Windows.Forms.TrackBar m_sliderJpegQuality;
		private DevExpress.XtraEditors.CheckEdit m_chkProgressive;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CtrlJPEG()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			_ApplyLanguageToUI();
			// The handlers are attached after InitializeComponent, so the value label keeps its
			// designer text until the slider value first changes, for example when loadConfig sets
			// a value other than the default 0.
			_RegisterEvents();
		}

		private void _RegisterEvents()
		{
			m_sliderJpegQuality.ValueChanged += new System.EventHandler(m_sliderJpegQuality_ValueChanged);
			LanguageService.LanguageChanged += new LanguageChangedDlg(_OnLanguageChanged);
		}

		#region IFormatOptions メンバ

		public string Title { get { return "JPEG Codec"; } }

		public void loadConfig()
		{
			// The TrackBar throws ArgumentOutOfRangeException if the stored quality lies outside 0
			// to 100.
			m_sliderJpegQuality.Value = Client.Config.Scan.JPEGQuality;
			m_chkProgressive.Checked = Client.Config.Scan.JPEGProgressive;
		}

		public void storeConfig()
		{
			Client.Config.Scan.JPEGQuality = m_sliderJpegQuality.Value;
			Client.Config.Scan.JPEGProgressive = m_chkProgressive.Checked;
		}

		#endregion

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The language event is static, so the service keeps a reference to this control
				// until it is removed here; a new delegate removes it because delegates compare by
				// target and method.
				LanguageService.LanguageChanged -= new LanguageChangedDlg(_OnLanguageChanged);
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.m_lblJpegQuality = new System.Windows.Forms.Label();
			this.m_lblQualityValue = new System.Windows.Forms.Label();
			this.m_sliderJpegQuality = new System.Windows.Forms.TrackBar();
			this.m_chkProgressive = new DevExpress.XtraEditors.CheckEdit();
			((System.ComponentModel.ISupportInitialize)(this.m_sliderJpegQuality)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_chkProgressive.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lblJpegQuality
			// 
			this.m_lblJpegQuality.AutoSize = true;
			this.m_lblJpegQuality.Location = new System.Drawing.Point(28, 28);
			this.m_lblJpegQuality.Name = "m_lblJpegQuality";
			this.m_lblJpegQuality.Size = new System.Drawing.Size(72, 13);
			this.m_lblJpegQuality.TabIndex = 0;
			this.m_lblJpegQuality.Text = "Quality level:";
			// 
			// m_lblQualityValue
			// 
			this.m_lblQualityValue.AutoSize = true;
			this.m_lblQualityValue.Location = new System.Drawing.Point(100, 28);
			this.m_lblQualityValue.Name = "m_lblQualityValue";
			this.m_lblQualityValue.Size = new System.Drawing.Size(47, 13);
			this.m_lblQualityValue.TabIndex = 1;
			this.m_lblQualityValue.Text = "Quality?";
			// 
			// m_sliderJpegQuality
			// 
			this.m_sliderJpegQuality.LargeChange = 10;
			this.m_sliderJpegQuality.Location = new System.Drawing.Point(20, 48);
			this.m_sliderJpegQuality.Maximum = 100;
			this.m_sliderJpegQuality.Name = "m_sliderJpegQuality";
			this.m_sliderJpegQuality.Size = new System.Drawing.Size(244, 45);
			this.m_sliderJpegQuality.SmallChange = 5;
			this.m_sliderJpegQuality.TabIndex = 2;
			this.m_sliderJpegQuality.TickFrequency = 10;
			// 
			// m_chkProgressive
			// 
			this.m_chkProgressive.Location = new System.Drawing.Point(28, 104);
			this.m_chkProgressive.Name = "m_chkProgressive";
			this.m_chkProgressive.Properties.Caption = "Progressive";
			this.m_chkProgressive.Size = new System.Drawing.Size(104, 19);
			this.m_chkProgressive.TabIndex = 3;
			// 
			// CtrlJPEG
			// 
			this.Controls.Add(this.m_chkProgressive);
			this.Controls.Add(this.m_sliderJpegQuality);
			this.Controls.Add(this.m_lblQualityValue);
			this.Controls.Add(this.m_lblJpegQuality);
			this.Name = "CtrlJPEG";
			this.Size = new System.Drawing.Size(312, 252);
			((System.ComponentModel.ISupportInitialize)(this.m_sliderJpegQuality)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_chkProgressive.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		#region Event Listeners
		private void m_sliderJpegQuality_ValueChanged(object sender, EventArgs e)
		{
			m_lblQualityValue.Text = m_sliderJpegQuality.Value.ToString();
		}

		private void _OnLanguageChanged(object sender, string lang)
		{
			if (InvokeRequired) { BeginInvoke(new System.Action(_ApplyLanguageToUI)); return; }
			_ApplyLanguageToUI();
		}
		#endregion

		#region Service Methods

		private void _ApplyLanguageToUI()
		{
			if (m_lblJpegQuality != null)
				m_lblJpegQuality.Text = PELDEBEX.Client.Language.LanguageService.GetString("Client.CtrlJPEG.lblJpegQuality.Text");
			if (m_chkProgressive != null)
				m_chkProgressive.Properties.Caption = PELDEBEX.Client.Language.LanguageService.GetString("Client.CtrlJPEG.chkProgressive.Caption");
		}

		#endregion
	}
}
