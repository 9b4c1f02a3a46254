/*
 * Maps fixed integer ids to strings through GetString. Its comments group the entries into the
 * scan settings form's control names and texts, the wizard's error texts for empty fields, the
 * wizard's language keys built on one shared prefix, and one wizard designer text. Lookups are
 * exact, so an id missing from the table throws instead of giving a default. The table is filled
 * once when the class is first used and is never written afterwards, so a given id always yields
 * the same string.
 */
using System.Collections.Generic;

namespace PELDEBEX.Client.Workstation.ScanStation.StringLookup
{
    /// <summary>
    /// The strings of the scan settings dialog and the Check Knowledge wizard, by id: control and resource names,
    /// designer texts, error texts and the language keys of the wizard's texts.
    /// </summary>
    public static class StringLookup
    {
        /// <summary>
        /// Shared start of every wizard language key below; each key is this prefix followed by a
        /// member name, and changing it changes all of those keys at once.
        /// </summary>
        private const string Wizard = "Workstation.ScanStation.TorsaRix.frmWizard.";

        /// <summary>
        /// The initializer calls Add for each entry, so a repeated id throws ArgumentException
        /// while the class is set up and every later use of StringLookup then fails with
        /// TypeInitializationException.
        /// </summary>
        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
        {
            // FrmConfig
            { 496, "&OK" },
            { 506, "btnCancel" },
            { 532, "&Cancel" },
            { 604, "$this.Icon" },
            { 4088, "lblDevice" },
            { 4122, "Output format:" },
            { 4154, "lblFileType" },
            { 4180, "File prefix:" },
            { 4208, "btnOK.Image" },
            { 4242, "btnOK" },
            { 4264, "btnCancel.Image" },
            { 4302, "m_panelTitle" },
            { 4330, "pictureBoxTitle.Image" },
            { 4364, "pictureBoxTitle" },
            { 4386, "Tahoma" },
            { 4402, "Label1" },
            { 4426, "Scan Config" },
            { 4452, "LabelTitle" },
            { 4480, "Select a scanner from the list below, configure the output format, and enter the file prefix of scanned files." },
            { 4704, "groupBoxSeparator" },
            { 4738, "label2" },
            { 4768, "Scanner:" },
            { 4788, "m_pnlMain" },
            { 4810, "advanced" },
            { 4840, "&Advanced" },
            { 4862, "txtFileNamePrefix" },
            { 4892, "cbFileType" },
            { 4922, "cbDeviceList" },
            { 4950, "FrmConfig" },

            // frmWizard: errors of empty fields, the client id column, the error title
            { 5740, "Please enter the first name." },
            { 5800, "Please enter the last name." },
            { 5858, "Please enter the policy number." },
            { 5924, "Please select the occupation code." },
            { 5988, "Please select the document type." },
            { 6054, "Please select the insurance line." },
            { 6122, "Please select the office." },
            { 6174, "ID" },
            { 6182, "Error" },

            // frmWizard: language keys
            { 6196, Wizard + "m_pgWelcome.IntroductionText" },
            { 6334, Wizard + "m_pgWelcome.Text" },
            { 6448, Wizard + "m_pgPolicy.DescriptionText" },
            { 6588, Wizard + "m_pgPolicy.Text" },
            { 6706, Wizard + "m_lblPolicy.Text" },
            { 6830, Wizard + "m_lblLastName.Text" },
            { 6946, Wizard + "lblPolicyNumber.Text" },
            { 7064, Wizard + "m_pgCompletion.FinishText" },
            { 7196, Wizard + "m_pgCompletion.ProceedText" },
            { 7330, Wizard + "m_pgCompletion.Text" },
            { 7450, Wizard + "m_pgOther.DescriptionText" },
            { 7590, Wizard + "m_pgOther.Text" },
            { 7708, Wizard + "m_lblOccupationCode.Text" },
            { 7830, Wizard + "m_lblDocumentType.Text" },
            { 7956, Wizard + "m_lblInsuranceLine.Text" },
            { 8068, Wizard + "m_lblOptionalText.Text" },
            { 8192, Wizard + "m_pgClients.Text" },
            { 8302, Wizard + "m_chkExistingClient.Text" },
            { 8430, Wizard + "m_colClientId.Caption" },
            { 8540, Wizard + "m_colClient.Caption" },
            { 8654, Wizard + "m_colPhone.Caption" },
            { 8770, Wizard + "m_chkNewClientAndPolicy.Text" },
            { 8888, Wizard + "m_optNewPolicy.Text" },
            { 9006, Wizard + "m_optExistingPolicy.Text" },
            { 9134, Wizard + "Text" },

            // frmWizard designer text
            { 10218, "Please select the insurance line, document type, occupation code and office of the document." }
        };

        /// <summary>
        /// Gets the string of an id; an unknown id throws <see cref="KeyNotFoundException"/>.
        /// </summary>
        public static string GetString(int id)
        {
            // A plain hash lookup on the id, so the order and grouping of the entries above have
            // no effect on the result.
            return Strings[id];
        }
    }
}
