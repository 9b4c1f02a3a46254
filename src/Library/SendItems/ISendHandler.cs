using System.Windows.Forms;
using PELDEBEX.Client.Framework.Business;

namespace PELDEBEX.Library.SendItems
{
    /// <summary>
    /// Sends items to users; shown and started by <see cref="frmSendItems"/>.
    /// </summary>
    public interface ISendHandler
    {
        /// <summary>
        /// The items to send.
        /// </summary>
        object[] Items { get; }

        /// <summary>
        /// The users who receive them.
        /// </summary>
        UserItem[] Users { get; }

        /// <summary>
        /// Sends the items; <paramref name="frm"/> owns any progress dialog.
        /// </summary>
        void Send(SendArgs args, Form frm);
    }

    /// <summary>
    /// What to send to whom.
    /// </summary>
    public class SendArgs
    {
        public SendArgs(object[] items, UserItem[] users)
        {
            Items = items;
            Users = users;
        }

        public object[] Items { get; set; }

        public UserItem[] Users { get; set; }
    }
}
