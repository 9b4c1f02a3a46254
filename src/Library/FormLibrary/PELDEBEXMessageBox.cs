/*
 * Builds and shows a modal message box whose layout is worked out in the constructor. The text is
 * measured at a fixed wrap width, an optional system icon pushes the text to the right, and the
 * buttons sit right-aligned in one row below. The Show overloads create the form, show it through
 * ShowModal and dispose it, returning the DialogResult of the clicked button. ShowModal also
 * serves other dialogs: it centres on the owner's form when that form is visible, otherwise on the
 * screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// The product's modal message box: the text in a label, one button per answer.
    /// </summary>
    public class PELDEBEXMessageBox : XtraForm
    {
        /// <summary>
        /// Wrap width in pixels for the message: longer text breaks into more lines, so the label
        /// grows in height rather than width.
        /// </summary>
        private const int TextWidth = 400;

        private PELDEBEXMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Name = "PELDEBEXMessageBox";
            Text = caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            // Left edge of the text: 12 without an icon, 56 with one (12 margin, 32 icon, 12 gap).
            var left = 12;
            var iconImage = GetIcon(icon);
            if (iconImage != null)
            {
                Controls.Add(new PictureBox { Name = "picIcon", Image = iconImage.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) });
                left = 56;
            }

            // WordBreak with an unbounded height makes MeasureText return the height of the
            // wrapped text, at most TextWidth wide.
            var textSize = TextRenderer.MeasureText(text ?? string.Empty, Font, new Size(TextWidth, int.MaxValue), TextFormatFlags.WordBreak);
            textSize.Width += 4;
            Controls.Add(new Label { Name = "lblMessage", Text = text ?? string.Empty, Location = new Point(left, 12), Size = textSize });

            var results = GetResults(buttons);
            // Button row top: 12 margin, then the taller of the text and the 32-pixel icon, then a
            // 16-pixel gap; a 13-pixel line with an icon gives 12 + 32 + 16 = 60.
            var top = 12 + Math.Max(textSize.Height, iconImage != null ? 32 : 0) + 16;
            // Each button takes 81 pixels (75 wide plus a 6 gap); with three buttons, no icon and
            // text 200 wide, width is max(12 + 200 + 12, 3 * 81 + 18) = max(224, 261) = 261.
            var width = Math.Max(left + textSize.Width + 12, results.Length * 81 + 18);
            for (var i = 0; i < results.Length; i++)
            {
                // Buttons end 12 pixels from the right edge: with width 261 and three buttons the
                // lefts are 12, 93 and 174, and the last ends at 249.
                var button = new Button
                {
                    Name = "btn" + results[i],
                    Text = LanguageService.GetString("FormLibrary.Button." + results[i]),
                    DialogResult = results[i],
                    Size = new Size(75, 25),
                    Location = new Point(width - 12 - (results.Length - i) * 81 + 6, top)
                };
                Controls.Add(button);
                // The first answer in GetResults order becomes the Enter default.
                if (i == 0)
                {
                    AcceptButton = button;
                }

                // Escape goes to Cancel, or to the only button when there is one; YesNo and
                // AbortRetryIgnore have no Cancel, so Escape picks no button.
                if (results[i] == DialogResult.Cancel || results.Length == 1)
                {
                    CancelButton = button;
                }
            }

            // 37 is the 25-pixel button height plus a 12-pixel bottom margin.
            ClientSize = new Size(width, top + 37);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // ShowDialog does not dispose the form, so the using block releases it once the result
            // is read.
            using (var form = new PELDEBEXMessageBox(text, caption, buttons, icon))
            {
                return ShowModal(form, owner);
            }
        }

        /// <summary>
        /// Shows a dialog modally, centred on the form of <paramref name="owner"/> when there is a visible one.
        /// </summary>
        internal static DialogResult ShowModal(Form dialog, IWin32Window owner)
        {
            // Only a Control owner has a form to centre on; any other IWin32Window reaches the
            // last line and is still passed on as the owner.
            var ownerForm = (owner as Control)?.FindForm();
            // A Manual start position is kept as it is; every other position becomes CenterParent
            // or CenterScreen.
            var centred = dialog.StartPosition != FormStartPosition.Manual;
            if (ownerForm != null && ownerForm.Visible)
            {
                dialog.StartPosition = centred ? FormStartPosition.CenterParent : dialog.StartPosition;
                return dialog.ShowDialog(ownerForm);
            }

            // A Control owner whose form is hidden lands here too and shows the dialog with no
            // owner.
            dialog.StartPosition = centred ? FormStartPosition.CenterScreen : dialog.StartPosition;
            return owner != null && !(owner is Control) ? dialog.ShowDialog(owner) : dialog.ShowDialog();
        }

        /// <summary>
        /// Anything but the four listed values, such as None, gives null, so no picture is added
        /// and the text starts at 12.
        /// </summary>
        private static System.Drawing.Icon GetIcon(MessageBoxIcon icon) => icon switch
        {
            MessageBoxIcon.Error => SystemIcons.Error,
            MessageBoxIcon.Question => SystemIcons.Question,
            MessageBoxIcon.Warning => SystemIcons.Warning,
            MessageBoxIcon.Information => SystemIcons.Information,
            _ => null
        };

        /// <summary>
        /// OK and any unlisted value give a single OK button; the array order is the left-to-right
        /// order of the buttons.
        /// </summary>
        private static DialogResult[] GetResults(MessageBoxButtons buttons) => buttons switch
        {
            MessageBoxButtons.OKCancel => new[] { DialogResult.OK, DialogResult.Cancel },
            MessageBoxButtons.AbortRetryIgnore => new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore },
            MessageBoxButtons.YesNoCancel => new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
            MessageBoxButtons.YesNo => new[] { DialogResult.Yes, DialogResult.No },
            MessageBoxButtons.RetryCancel => new[] { DialogResult.Retry, DialogResult.Cancel },
            _ => new[] { DialogResult.OK }
        };
    }
}
