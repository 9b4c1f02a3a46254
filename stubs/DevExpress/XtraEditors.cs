// Stand-in for DevExpress (not served by any registry): XtraEditors forms, panels, labels and buttons on WinForms controls.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Base form of the dialogs.
    /// </summary>
    public class XtraForm : Form
    {
    }

    /// <summary>
    /// Base user control of the modules.
    /// </summary>
    public class XtraUserControl : UserControl
    {
    }

    /// <summary>
    /// A panel with a DevExpress border style.
    /// </summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles m_borderStyle;

        public PanelControl()
        {
            BorderStyle = BorderStyles.Default;
        }

        public new BorderStyles BorderStyle
        {
            get => m_borderStyle;
            set
            {
                m_borderStyle = value;
                base.BorderStyle = value.ToWinForms(System.Windows.Forms.BorderStyle.FixedSingle);
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// A splitter between docked controls.
    /// </summary>
    public class SplitterControl : Splitter
    {
    }

    /// <summary>
    /// A captioned group box.
    /// </summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// How a LabelControl sizes itself to its text.
    /// </summary>
    public enum LabelAutoSizeMode
    {
        Default,
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// A label with an appearance font and an auto-size mode.
    /// </summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode m_autoSizeMode;

        public LabelControl()
        {
            Appearance = new AppearanceObject(this);
            AutoSize = true;
        }

        public AppearanceObject Appearance { get; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => m_autoSizeMode;
            set
            {
                m_autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
            }
        }
    }

    /// <summary>
    /// A push button showing its image before its text.
    /// </summary>
    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }
    }
}
