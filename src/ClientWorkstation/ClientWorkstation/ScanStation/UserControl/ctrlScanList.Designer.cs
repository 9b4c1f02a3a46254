namespace PELDEBEX.Client.Workstation.ScanStation
{
    partial class ctrlScanList
    {
        private DevExpress.XtraEditors.SplitterControl m_splitter;
        private LogicNP.FileViewControl.FileView m_fileView;
        private DevExpress.XtraEditors.PanelControl m_pnlFileView;
        private LogicNP.FolderViewControl.FolderView m_folderView;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_folderView.Dispose();
                m_fileView.Dispose();
                m_timerKeyUpChangeSelection.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_splitter = new DevExpress.XtraEditors.SplitterControl();
            this.m_fileView = new LogicNP.FileViewControl.FileView(this.components);
            this.m_pnlFileView = new DevExpress.XtraEditors.PanelControl();
            this.m_folderView = new LogicNP.FolderViewControl.FolderView();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlFileView)).BeginInit();
            this.m_pnlFileView.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitter
            // 
            this.m_splitter.Location = new System.Drawing.Point(200, 0);
            this.m_splitter.Name = "m_splitter";
            this.m_splitter.Size = new System.Drawing.Size(5, 320);
            this.m_splitter.TabIndex = 6;
            this.m_splitter.TabStop = false;
            // 
            // m_fileView
            // 
            this.m_fileView.BorderStyle = LogicNP.FileViewControl.BorderStyles.None;
            this.m_fileView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_fileView.Location = new System.Drawing.Point(2, 2);
            this.m_fileView.Name = "m_fileView";
            this.m_fileView.Size = new System.Drawing.Size(340, 316);
            this.m_fileView.TabIndex = 0;
            // 
            // m_pnlFileView
            // 
            this.m_pnlFileView.Controls.Add(this.m_fileView);
            this.m_pnlFileView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlFileView.Location = new System.Drawing.Point(200, 0);
            this.m_pnlFileView.Name = "m_pnlFileView";
            this.m_pnlFileView.Size = new System.Drawing.Size(344, 320);
            this.m_pnlFileView.TabIndex = 5;
            // 
            // m_folderView
            // 
            this.m_folderView.BorderStyle = LogicNP.FolderViewControl.BorderStyles.None;
            this.m_folderView.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_folderView.Location = new System.Drawing.Point(0, 0);
            this.m_folderView.Name = "m_folderView";
            this.m_folderView.Size = new System.Drawing.Size(200, 320);
            this.m_folderView.TabIndex = 4;
            // 
            // ctrlScanList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitter);
            this.Controls.Add(this.m_pnlFileView);
            this.Controls.Add(this.m_folderView);
            this.Name = "ctrlScanList";
            this.Size = new System.Drawing.Size(544, 320);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlFileView)).EndInit();
            this.m_pnlFileView.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
