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
        private const int MaxVisibleItems = 8;

        private readonly PopupList m_list;
        private bool m_settingText;

        public AutoCompleteTextBox()
        {
            Items = new AutoCompleteEntryCollection();
            PopupBorderStyle = BorderStyle.FixedSingle;
            PopupSelectionBackColor = SystemColors.Highlight;
            PopupSelectionForeColor = SystemColors.HighlightText;

            m_list = new PopupList { Name = "lstAutoComplete", Visible = false, TabStop = false, DrawMode = DrawMode.OwnerDrawFixed, IntegralHeight = false };
            m_list.DrawItem += List_DrawItem;
            m_list.MouseClick += List_MouseClick;

            TextChanged += (s, e) =>
            {
                if (!m_settingText)
                {
                    UpdatePopup();
                }
            };
            KeyDown += (s, e) =>
            {
                if (HandleKey(e.KeyData))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            };
            Leave += (s, e) =>
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new Action(() =>
                    {
                        if (!m_list.Focused && !ContainsFocus)
                        {
                            HidePopup();
                        }
                    }));
                }
            };
        }

        /// <summary>
        /// Whether a taken entry is followed by "; " so that several entries can be typed.
        /// </summary>
        public bool AppendSemicolon { get; set; }

        /// <summary>
        /// The entries to suggest.
        /// </summary>
        public AutoCompleteEntryCollection Items { get; set; }

        public BorderStyle PopupBorderStyle { get; set; }

        /// <summary>
        /// Offset of the popup list from the editor's bottom left corner.
        /// </summary>
        public Point PopupOffset { get; set; }

        public Color PopupSelectionBackColor { get; set; }

        public Color PopupSelectionForeColor { get; set; }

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
                case Keys.Enter:
                    if (m_list.SelectedItem == null)
                    {
                        return false;
                    }

                    TakeEntry((AutoCompleteEntry)m_list.SelectedItem);
                    return true;
                case Keys.Escape:
                    HidePopup();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The text before the part being typed: everything up to the last "; " when entries are separated by semicolons.
        /// </summary>
        private string GetPrefix()
        {
            var index = AppendSemicolon ? Text.LastIndexOf(';') : -1;
            return index < 0 ? string.Empty : Text.Substring(0, index + 1) + " ";
        }

        private string GetTyped()
        {
            var index = AppendSemicolon ? Text.LastIndexOf(';') : -1;
            return Text.Substring(index + 1).TrimStart();
        }

        private void UpdatePopup()
        {
            var typed = GetTyped();
            var form = FindForm();
            if (typed.Length == 0 || Items == null || form == null || !ContainsFocus)
            {
                HidePopup();
                return;
            }

            var matches = Items.Where(entry => entry.MatchStrings != null &&
                                               entry.MatchStrings.Any(m => m != null && m.StartsWith(typed, StringComparison.OrdinalIgnoreCase)))
                .Cast<object>().ToArray();
            if (matches.Length == 0)
            {
                HidePopup();
                return;
            }

            if (m_list.Parent != form)
            {
                form.Controls.Add(m_list);
            }

            m_list.BeginUpdate();
            m_list.Items.Clear();
            m_list.Items.AddRange(matches);
            m_list.EndUpdate();

            m_list.BorderStyle = PopupBorderStyle;
            m_list.ItemHeight = Font.Height + 2;
            var border = PopupBorderStyle == BorderStyle.None ? 0 : 4;
            var size = new Size(PopupWidth > 0 ? PopupWidth : Width, m_list.ItemHeight * Math.Min(matches.Length, MaxVisibleItems) + border);
            var location = form.PointToClient(PointToScreen(new Point(PopupOffset.X, Height + PopupOffset.Y)));
            if (location.Y + size.Height > form.ClientSize.Height)
            {
                // No room below: open above the editor.
                location.Y = form.PointToClient(PointToScreen(Point.Empty)).Y - size.Height;
            }

            m_list.Bounds = new Rectangle(location, size);
            m_list.Visible = true;
            m_list.BringToFront();
        }

        private void HidePopup()
        {
            m_list.Visible = false;
        }

        /// <summary>
        /// Replaces the typed part with the entry's first match string.
        /// </summary>
        private void TakeEntry(AutoCompleteEntry entry)
        {
            var value = entry.MatchStrings != null && entry.MatchStrings.Length > 0 ? entry.MatchStrings[0] : entry.DisplayName;
            m_settingText = true;
            try
            {
                Text = GetPrefix() + value + (AppendSemicolon ? "; " : string.Empty);
            }
            finally
            {
                m_settingText = false;
            }

            HidePopup();
            Focus();
            var textBox = (object)this as TextBoxBase ?? Controls.OfType<TextBoxBase>().FirstOrDefault();
            if (textBox != null)
            {
                textBox.SelectionStart = textBox.TextLength;
                textBox.SelectionLength = 0;
            }
        }

        private void List_MouseClick(object sender, MouseEventArgs e)
        {
            var index = m_list.IndexFromPoint(e.Location);
            if (index >= 0)
            {
                TakeEntry((AutoCompleteEntry)m_list.Items[index]);
            }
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
