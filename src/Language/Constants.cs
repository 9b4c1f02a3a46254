namespace PELDEBEX.Client.Language
{
    /// <summary>
    /// Keys of the texts of the scan settings dialog. The keys are named after the control they are set on;
    /// the texts fit the field beside each label (lblDevice: output format, lblFileType: file prefix, label2: scanner).
    /// </summary>
    public static class Constants
    {
        public const string FRMCONFIG_DEVICE_LABEL = "Workstation.ScanStation.FrmConfig.lblDevice.Text";
        public const string FRMCONFIG_FILE_TYPE_LABEL = "Workstation.ScanStation.FrmConfig.lblFileType.Text";
        public const string FRMCONFIG_FILE_PRE = "Workstation.ScanStation.FrmConfig.label2.Text";
        public const string FRMCONFIG_TITLE = "Workstation.ScanStation.FrmConfig.Label1.Text";
        public const string FRMCONFIG_INFO = "Workstation.ScanStation.FrmConfig.LabelTitle.Text";
        public const string FRMCONFIG_ADVANCED = "Workstation.ScanStation.FrmConfig.advanced.Text";
        public const string BTN_OK = "Common.Button.OK";
        public const string BTN_CANCEL = "Common.Button.Cancel";
        public const string SCANSTATION_CAPTION = "Workstation.ScanStation.FrmConfig.Text";
    }
}
