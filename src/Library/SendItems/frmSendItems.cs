/*
 * Shows an ISendHandler's items and users in two lists and asks it to send them. Send builds
 * SendArgs from the handler's own Items and Users, so what is selected in the lists plays no part,
 * and calls Send with this form as the owner of any progress dialog. On success the form closes
 * with OK; if Send throws, the message is shown and the form stays open. Cancel and Escape only
 * close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;

namespace PELDEBEX.Library.SendItems
{
    /// <summary>
    /// Shows the items and the users of an <see cref="ISendHandler"/>; Send hands them to the handler.
    /// </summary>
    public class frmSendItems : XtraForm
    {
        private readonly ISendHandler m_handler;

        public frmSendItems(ISendHandler handler)
        {
            m_handler = handler;

            Name = "frmSendItems";
            Text = LanguageService.GetString("FormLibrary.SendItems.Title");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 300);

            var lstItems = new ListBox { Name = "lstItems", Bounds = new Rectangle(12, 30, 192, 220), IntegralHeight = false };
            var lstUsers = new ListBox { Name = "lstUsers", Bounds = new Rectangle(216, 30, 192, 220), IntegralHeight = false };
            // Null arrays show as empty lists here, but BtnSend_Click still passes them to the
            // handler as null.
            lstItems.Items.AddRange(handler.Items ?? new object[0]);
            lstUsers.Items.AddRange(handler.Users ?? new object[0]);
            var btnSend = new Button { Name = "btnSend", Text = LanguageService.GetString("FormLibrary.Button.Send"), Bounds = new Rectangle(252, 263, 75, 25) };
            var btnCancel = new Button { Name = "btnCancel", Text = LanguageService.GetString("FormLibrary.Button.Cancel"), Bounds = new Rectangle(333, 263, 75, 25) };
            btnSend.Click += BtnSend_Click;
            btnCancel.Click += (s, e) => Close();
            Controls.AddRange(new Control[]
            {
                new Label { Text = LanguageService.GetString("FormLibrary.SendItems.Items"), Location = new Point(12, 10), AutoSize = true },
                new Label { Text = LanguageService.GetString("FormLibrary.SendItems.Users"), Location = new Point(216, 10), AutoSize = true },
                lstItems, lstUsers, btnSend, btnCancel
            });
            AcceptButton = btnSend;
            CancelButton = btnCancel;
        }

        private void BtnSend_Click(object sender, EventArgs e)
        {
            try
            {
                // The handler's arrays are read again at click time rather than taken from the
                // list boxes.
                m_handler.Send(new SendArgs(m_handler.Items, m_handler.Users), this);
            }
            catch (Exception exception)
            {
                // A failed send keeps the form open, so the user can try again or cancel; the
                // dialog result stays unset.
                PELDEBEXMessageBox.Show(this, exception.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The result is set before Close, so the caller's ShowDialog returns OK only after a
            // send that did not throw.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
