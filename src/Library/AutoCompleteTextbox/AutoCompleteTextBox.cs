using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELDEBEX.Library.AutoCompleteTextbox
{
    /// <summary>
    /// A text editor that suggests its <see cref="Items"/> as the user types: a list pops up under the editor
    /// with the entries whose match strings start with the typed text.
    /// </summary>
    public class AutoCompleteTextBox : TextEdit
    {
        private readonly PopupList m_list = new PopupList { Name = "lstAutoComplete", Visible = false, TabStop = false, DrawMode = DrawMode.OwnerDrawFixed, IntegralHeight = false };
        private bool m_settingText;

        public AutoCompleteTextBox()
        {
            m_list.DrawItem += List_DrawItem;
            m_list.MouseClick += (s, e) =>
            {
                var index = m_list.IndexFromPoint(e.Location);
                if (index >= 0)
                {
                    TakeEntry((AutoCompleteEntry)m_list.Items[index]);
                }
            };
            TextChanged += (s, e) =>
            {
                if (!m_settingText)
                {
                    UpdatePopup();
                }
            };
            KeyDown += (s, e) => e.Handled = e.SuppressKeyPress = HandleKey(e.KeyData);
            Leave += (s, e) => m_list.Visible = false;
        }

        /// <summary>
        /// Whether a taken entry is followed by "; " so that several entries can be typed.
        /// </summary>
        public bool AppendSemicolon { get; set; }

        /// <summary>
        /// The entries to suggest.
        /// </summary>
        public AutoCompleteEntryCollection Items { get; set; } = new AutoCompleteEntryCollection();

        public BorderStyle PopupBorderStyle { get; set; } = BorderStyle.FixedSingle;

        /// <summary>
        /// Offset of the popup list from the editor's bottom left corner.
        /// </summary>
        public Point PopupOffset { get; set; }

        public Color PopupSelectionBackColor { get; set; } = SystemColors.Highlight;

        public Color PopupSelectionForeColor { get; set; } = SystemColors.HighlightText;

        /// <summary>
        /// Width of the popup list; the editor's width when not positive.
        /// </summary>
        public int PopupWidth { get; set; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return HandleKey(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_list.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Up/Down move in the shown list, Enter takes the selected entry, Escape closes the list.
        /// </summary>
        private bool HandleKey(Keys key)
        {
            if (!m_list.Visible)
            {
                return false;
            }

            switch (key)
            {
                case Keys.Down:
                    m_list.SelectedIndex = Math.Min(m_list.SelectedIndex + 1, m_list.Items.Count - 1);
                    return true;
                case Keys.Up:
                    m_list.SelectedIndex = Math.Max(m_list.SelectedIndex - 1, 0);
                    return true;
                case Keys.Enter when m_list.SelectedItem != null:
                    TakeEntry((AutoCompleteEntry)m_list.SelectedItem);
                    return true;
                case Keys.Escape:
                    m_list.Visible = false;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Where the part being typed starts: after the last ';' when entries are separated by semicolons.
        /// </summary>
        private int TypedStart => AppendSemicolon ? Text.LastIndexOf(';') + 1 : 0;

        private void UpdatePopup()
        {
            var typed = Text.Substring(TypedStart).TrimStart();
            var form = FindForm();
            var matches = Items?.Where(entry => entry.MatchStrings?.Any(m => m != null && m.StartsWith(typed, StringComparison.OrdinalIgnoreCase)) == true)
                .Cast<object>().ToArray();
            m_list.Visible = false;
            if (typed.Length == 0 || form == null || !ContainsFocus || matches == null || matches.Length == 0)
            {
                return;
            }

            if (m_list.Parent != form)
            {
                form.Controls.Add(m_list);
            }

            m_list.Items.Clear();
            m_list.Items.AddRange(matches);
            m_list.BorderStyle = PopupBorderStyle;
            m_list.ItemHeight = Font.Height + 2;
            var location = form.PointToClient(PointToScreen(new Point(PopupOffset.X, Height + PopupOffset.Y)));
            var height = m_list.ItemHeight * Math.Min(matches.Length, 8) + (PopupBorderStyle == BorderStyle.None ? 0 : 4);
            m_list.Bounds = new Rectangle(location, new Size(PopupWidth > 0 ? PopupWidth : Width, height));
            m_list.Visible = true;
            m_list.BringToFront();
        }

        /// <summary>
        /// Replaces the typed part with the entry's first match string.
        /// </summary>
        private void TakeEntry(AutoCompleteEntry entry)
        {
            var value = entry.MatchStrings?.Length > 0 ? entry.MatchStrings[0] : entry.DisplayName;
            var start = TypedStart;
            m_settingText = true;
            Text = Text.Substring(0, start) + (start > 0 ? " " : string.Empty) + value + (AppendSemicolon ? "; " : string.Empty);
            m_settingText = false;
            m_list.Visible = false;
            Focus();
            Select(Text.Length, 0);
        }

        private void List_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
            {
                return;
            }

            var selected = (e.State & DrawItemState.Selected) != 0;
            using (var back = new SolidBrush(selected ? PopupSelectionBackColor : m_list.BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }

            TextRenderer.DrawText(e.Graphics, m_list.Items[e.Index].ToString(), e.Font, e.Bounds,
                selected ? PopupSelectionForeColor : m_list.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// The suggestion list; it does not take the focus from the editor when clicked.
        /// </summary>
        private class PopupList : ListBox
        {
            public PopupList()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }
    }
}
