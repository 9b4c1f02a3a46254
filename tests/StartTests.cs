/*
 * Opens the main window and checks that its main module is a CtrlMain with a scan list, a
 * ScanViewer and a BusinessPanel whose tree holds a Sales node. It then disposes the window and
 * counts the Disposed events of three of the module's components.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Modules;
using PELDEBEX.Client.Workstation.ScanStation;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsTheScanStationModuleWithItsParts()
        {
            using (var env = new TestEnvironment())
            using (var frm = new FrmMain())
            {
                frm.Show();
                // Lets the shown window process messages before the module's private fields are
                // read.
                Ui.Pump(200);

                var main = Assert.IsType<CtrlMain>(frm.MainModule);
                Assert.Same(frm, Global.Global.FrmMain);
                Assert.Equal("Scan Config", frm.ScanConfigMenuItem.Text);
                Assert.NotNull(Ui.Field<CtrlScanList>(main, "m_ctrlScanList"));
                Assert.IsType<ScanViewer>(Ui.Field<object>(main, "m_viewer"));
                var users = Assert.IsType<BusinessPanel>(Ui.Field<object>(main, "m_businessPanel"));
                Assert.Contains("Sales", users.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

                // Closing the window releases the module's bar, dock and popup menu managers.
                var disposed = 0;
                foreach (var name in new[] { "m_barManager", "m_dockManager", "m_popupViewMode" })
                {
                    Ui.Field<Component>(main, name).Disposed += (s, e) => disposed++;
                }

                // Disposing the form must dispose all three components, each counted once; the
                // outer using then disposes the form again.
                frm.Dispose();
                Assert.Equal(3, disposed);
            }
        }
    }
}
