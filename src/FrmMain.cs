/*
 * Builds the main window: it registers itself as the global main form and creates the module named
 * by MainModuleName from the module registry. That module is docked to fill the window. A menu bar
 * is then added whose only item opens the scan settings dialog modally. The module is created from
 * the previous default module and then replaces it as the default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Workstation.ScanStation;

namespace PELDEBEX.Client
{
    /// <summary>
    /// The main window: shows the scan station module, with the "Scan Config" menu entry.
    /// </summary>
    public class FrmMain : DevExpress.XtraEditors.XtraForm
    {
        public const string MainModuleName = "Workstation.ScanStation.Modules.CtrlMain";

        public FrmMain()
        {
            // Set first, so the global main form is already this window while the module is
            // created below.
            Global.Global.FrmMain = this;
            Text = LanguageService.ProductName;
            ClientSize = new Size(1052, 786);
            StartPosition = FormStartPosition.CenterScreen;

            MainModule = ModuleInfoCollection.InstanceOf()[MainModuleName].CreateModule(ModuleInfoCollection.DefaultModule);
            ModuleInfoCollection.DefaultModule = MainModule;
            ((Control)MainModule).Dock = DockStyle.Fill;
            MainModule.ShowUI(false, this, true);

            var menu = new MenuStrip();
            ScanConfigMenuItem = new ToolStripMenuItem(LanguageService.GetString("Client.FrmMain.ScanConfig"));
            ScanConfigMenuItem.Click += ScanConfig_Click;
            menu.Items.Add(ScanConfigMenuItem);
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        /// <summary>
        /// The module shown in the window.
        /// </summary>
        public IModule MainModule { get; }

        public ToolStripMenuItem ScanConfigMenuItem { get; }

        private void ScanConfig_Click(object sender, EventArgs e)
        {
            // ShowDialog does not dispose the form when it closes, so the using block does.
            using (var frm = new FrmConfig())
            {
                frm.ShowDialog(this);
            }
        }
    }
}
