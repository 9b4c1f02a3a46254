namespace PELDEBEX.Client.Workstation.ScanStation
{
    partial class CtrlScanList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_pnlFileView = new DevExpress.XtraEditors.PanelControl();
            this.m_ctrlFileView = new PELDEBEX.Library.FormLibrary.CtrlFileView();
            this.m_ctlSplitter = new DevExpress.XtraEditors.SplitterControl();
            this.m_ctrlFolderView = new PELDEBEX.Library.FormLibrary.CtrlFolderView();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlFileView)).BeginInit();
            this.m_pnlFileView.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnlFileView
            // 
            this.m_pnlFileView.Controls.Add(this.m_ctrlFileView);
            this.m_pnlFileView.Controls.Add(this.m_ctlSplitter);
            this.m_pnlFileView.Controls.Add(this.m_ctrlFolderView);
            this.m_pnlFileView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlFileView.Location = new System.Drawing.Point(0, 0);
            this.m_pnlFileView.Name = "m_pnlFileView";
            this.m_pnlFileView.Size = new System.Drawing.Size(544, 320);
            this.m_pnlFileView.TabIndex = 5;
            // 
            // m_ctrlFileView
            // 
            this.m_ctrlFileView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ctrlFileView.Location = new System.Drawing.Point(189, 2);
            this.m_ctrlFileView.Name = "m_ctrlFileView";
            this.m_ctrlFileView.Size = new System.Drawing.Size(353, 316);
            this.m_ctrlFileView.TabIndex = 2;
            // 
            // m_ctlSplitter
            // 
            this.m_ctlSplitter.Location = new System.Drawing.Point(179, 2);
            this.m_ctlSplitter.Name = "m_ctlSplitter";
            this.m_ctlSplitter.Size = new System.Drawing.Size(10, 316);
            this.m_ctlSplitter.TabIndex = 1;
            this.m_ctlSplitter.TabStop = false;
            // 
            // m_ctrlFolderView
            // 
            this.m_ctrlFolderView.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_ctrlFolderView.Location = new System.Drawing.Point(2, 2);
            this.m_ctrlFolderView.Name = "m_ctrlFolderView";
            this.m_ctrlFolderView.Size = new System.Drawing.Size(177, 316);
            this.m_ctrlFolderView.TabIndex = 0;
            // 
            // CtrlScanList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pnlFileView);
            this.Name = "CtrlScanList";
            this.Size = new System.Drawing.Size(544, 320);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlFileView)).EndInit();
            this.m_pnlFileView.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl m_pnlFileView;
        private PELDEBEX.Library.FormLibrary.CtrlFolderView m_ctrlFolderView;
        private DevExpress.XtraEditors.SplitterControl m_ctlSplitter;
        private PELDEBEX.Library.FormLibrary.CtrlFileView m_ctrlFileView;

    }
}
