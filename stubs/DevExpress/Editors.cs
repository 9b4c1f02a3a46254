// Stand-in for DevExpress (not served by any registry): text, combo box and check editors on WinForms controls.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A single-line text editor.
    /// </summary>
    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit(this);
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemTextEdit Properties { get; }

        public object EditValue
        {
            get => Text;
            set => Text = value?.ToString() ?? string.Empty;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A combo box editor whose items are shown by ToString.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemComboBox Properties { get; }

        public object EditValue
        {
            get => SelectedIndex >= 0 ? SelectedItem : Text;
            set
            {
                var index = value == null ? -1 : Items.IndexOf(value);
                SelectedIndex = index;
                if (index < 0 && DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    Text = value?.ToString() ?? string.Empty;
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A check box whose caption is Properties.Caption.
    /// </summary>
    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Border styles of the editors and panels.
    /// </summary>
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat,
        HotFlat,
        UltraFlat,
        Style3D,
        Office2003
    }

    /// <summary>
    /// Kinds of editor buttons.
    /// </summary>
    public enum ButtonPredefines
    {
        Glyph,
        Ellipsis,
        DropDown,
        Combo,
        Close,
        OK,
        Delete,
        Search,
        Clear
    }

    /// <summary>
    /// Whether the text of a button editor can be typed.
    /// </summary>
    public enum TextEditStyles
    {
        Standard,
        DisableTextEditor,
        HideTextEditor
    }

    /// <summary>
    /// A button of a button editor (kept as a setting).
    /// </summary>
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    internal static class BorderStylesMapping
    {
        internal static BorderStyle ToWinForms(this BorderStyles style, BorderStyle whenDefault)
        {
            switch (style)
            {
                case BorderStyles.Default:
                    return whenDefault;
                case BorderStyles.NoBorder:
                    return BorderStyle.None;
                case BorderStyles.Style3D:
                    return BorderStyle.Fixed3D;
                default:
                    return BorderStyle.FixedSingle;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// The settings of an editor, applied to the editor control.
    /// </summary>
    public class RepositoryItem : ISupportInitialize
    {
        internal RepositoryItem(Control owner)
        {
            Owner = owner;
            Appearance = new AppearanceObject(owner);
        }

        internal Control Owner { get; }

        public AppearanceObject Appearance { get; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>
    /// Settings of a TextEdit.
    /// </summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private BorderStyles m_borderStyle;

        internal RepositoryItemTextEdit(TextBox owner) : base(owner)
        {
        }

        private TextBox Box => (TextBox)Owner;

        public bool AutoHeight
        {
            get => Box.AutoSize;
            set => Box.AutoSize = value;
        }

        public BorderStyles BorderStyle
        {
            get => m_borderStyle;
            set
            {
                m_borderStyle = value;
                Box.BorderStyle = value.ToWinForms(System.Windows.Forms.BorderStyle.Fixed3D);
            }
        }
    }

    /// <summary>
    /// Settings of a ComboBoxEdit: its items, buttons and text edit style.
    /// </summary>
    public class RepositoryItemComboBox : RepositoryItem
    {
        private TextEditStyles m_textEditStyle;

        internal RepositoryItemComboBox(ComboBox owner) : base(owner)
        {
        }

        public ComboBox.ObjectCollection Items => ((ComboBox)Owner).Items;

        public DXCollection<EditorButton> Buttons { get; } = new DXCollection<EditorButton>();

        public TextEditStyles TextEditStyle
        {
            get => m_textEditStyle;
            set
            {
                m_textEditStyle = value;
                ((ComboBox)Owner).DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            }
        }
    }

    /// <summary>
    /// Settings of a CheckEdit: its caption.
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        internal RepositoryItemCheckEdit(CheckBox owner) : base(owner)
        {
        }

        public string Caption
        {
            get => Owner.Text;
            set => Owner.Text = value;
        }
    }
}
