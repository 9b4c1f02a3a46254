using System;
using System.Windows.Forms;

namespace PELDEBEX.Client.Framework
{
    /// <summary>
    /// A module of the client: a control that is shown in a container and answers named actions.
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// Shows the module in the container.
        /// </summary>
        void ShowUI(bool floating, Control container, bool visible);

        /// <summary>
        /// Runs a named action of the module.
        /// </summary>
        object PerformAction(string action, object sender, EventArgs args);
    }

    /// <summary>
    /// The base of the client's modules.
    /// </summary>
    public class BaseUserControl : DevExpress.XtraEditors.XtraUserControl, IModule
    {
        /// <summary>
        /// The module that created this one.
        /// </summary>
        public IModule ParentModule { get; set; }

        public virtual void ShowUI(bool floating, Control container, bool visible)
        {
            container.Controls.Add(this);
            Visible = visible;
        }

        public virtual object PerformAction(string action, object sender, EventArgs args)
        {
            return null;
        }
    }

    /// <summary>
    /// The options a module is loaded with.
    /// </summary>
    public class LoadOptionsArgs : EventArgs
    {
        public LoadOptionsArgs(bool accessTabPage, bool historyTabPage, bool favoriteTabPage, bool sentTabPage, bool addAccessPointTree)
        {
            AccessTabPage = accessTabPage;
            HistoryTabPage = historyTabPage;
            FavoriteTabPage = favoriteTabPage;
            SentTabPage = sentTabPage;
            AddAccessPointTree = addAccessPointTree;
        }

        public bool AccessTabPage { get; }
        public bool HistoryTabPage { get; }
        public bool FavoriteTabPage { get; }
        public bool SentTabPage { get; }
        public bool AddAccessPointTree { get; }
    }
}
