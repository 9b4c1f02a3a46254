/*
 * Drives frmWizard through its own controls on a fresh TestEnvironment and checks page validation
 * and the client-choice checkboxes. Each test builds the wizard over one image from AddImage,
 * shows it, looks up controls by their designer names with Ui.Find and presses Next or Back with
 * PerformClick, whose Click handler runs synchronously, so assertions follow each click without
 * pumping messages. Show comes first because PerformClick only raises Click on a button that can
 * be selected, which needs a visible form.
 */
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Workstation.ScanStation.TorsaRix;
using Xunit;

namespace PELDEBEX.Client.Tests
{
    public class WizardTests
    {
        [Fact]
        public void AnEmptyFieldKeepsTheWizardOnItsPageAndShowsThePageError()
        {
            using (var env = new TestEnvironment())
            {
                var scan = env.AddImage("a.jpeg");
                using (var wizard = new frmWizard(new[] { scan }))
                {
                    wizard.Show();
                    var pages = Ui.Find<WizardControl>(wizard, "m_oWizard");
                    var error = Ui.Find<Label>(wizard, "lblError");
                    var next = Ui.Find<Button>(wizard, "btnNext");

                    // With every field empty, the error names the first name, and each later click
                    // names the next empty field, so the checks run in the order first name, last
                    // name, policy number and report only the first gap.
                    next.PerformClick();
                    Assert.Equal("Please enter the first name.", error.Text);
                    Ui.Find<TextBox>(wizard, "m_txtFirstName").Text = "John";
                    next.PerformClick();
                    Assert.Equal("Please enter the last name.", error.Text);
                    Ui.Find<TextBox>(wizard, "m_txtLastName").Text = "Doe";
                    next.PerformClick();
                    Assert.Equal("Please enter the policy number.", error.Text);
                    // Three rejected clicks leave the wizard on the policy page.
                    Assert.Equal("m_pgPolicy", pages.SelectedPage.Name);

                    Ui.Find<TextBox>(wizard, "txtPolicyNumber").Text = "POL-3003";
                    next.PerformClick();
                    Assert.Equal("m_pgClients", pages.SelectedPage.Name);
                    // A step that passes clears the earlier error text.
                    Assert.Equal(string.Empty, error.Text);
                    // Next from the clients page moves on to m_pgOther, where the document type is
                    // then cleared.
                    next.PerformClick();
                    Ui.Find<ComboBox>(wizard, "m_cboDocType").Text = string.Empty;
                    next.PerformClick();

                    Assert.Equal("Please select the document type.", error.Text);
                    Assert.Equal("m_pgOther", pages.SelectedPage.Name);
                    // A rejected step must create no project for the policy number and must leave
                    // the scan file in place.
                    Assert.DoesNotContain(ServerProvider.Server.ProjectDB.Projects(), p => p.Name == "POL-3003");
                    Assert.True(File.Exists(scan));
                }
            }
        }

        [Fact]
        public void AfterANewClientTheClientChoiceIsOpenAgainWhenBackLeadsToAnExistingClient()
        {
            using (var env = new TestEnvironment())
            using (var wizard = new frmWizard(new[] { env.AddImage("a.jpeg") }))
            {
                wizard.Show();
                var next = Ui.Find<Button>(wizard, "btnNext");
                var existingClient = Ui.Find<CheckBox>(wizard, "m_chkExistingClient");
                Ui.Find<TextBox>(wizard, "m_txtFirstName").Text = "Mary";
                Ui.Find<TextBox>(wizard, "m_txtLastName").Text = "Jones";
                Ui.Find<TextBox>(wizard, "txtPolicyNumber").Text = "POL-1001";
                next.PerformClick();
                // Mary Jones on POL-1001 is expected to be a new client, so the existing-client
                // choice is disabled.
                Assert.False(existingClient.Enabled);

                Ui.Find<Button>(wizard, "btnBack").PerformClick();
                Ui.Find<TextBox>(wizard, "m_txtFirstName").Text = "John";
                Ui.Find<TextBox>(wizard, "m_txtLastName").Text = "Smith";
                next.PerformClick();

                // After going back and entering John Smith, the same box must be enabled and
                // checked again, along with the new-client-and-policy option, so the disabled
                // state from the first pass does not carry over.
                Assert.True(existingClient.Enabled);
                Assert.True(existingClient.Checked);
                Assert.True(Ui.Find<CheckBox>(wizard, "m_chkNewClientAndPolicy").Enabled);
            }
        }
    }
}
