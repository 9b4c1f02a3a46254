using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// The comment editor: edits a plain text kept as an HTML body; Save hands the body to the <see cref="Save"/> subscribers.
    /// </summary>
    public class FrmComment : XtraForm
    {
        private readonly TextBox m_txtComment;
        private string m_editorFont = "Tahoma";
        private float m_editorFontSize = 10f;

        /// <summary>
        /// Raised by the Save button, before the form closes.
        /// </summary>
        public event EventHandler<SaveEventArgs> Save;

        public FrmComment()
        {
            Name = "FrmComment";
            Text = LanguageService.GetString("FormLibrary.Comment.Title");
            ClientSize = new Size(480, 340);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;

            m_txtComment = new TextBox
            {
                Name = "txtComment",
                Multiline = true,
                AcceptsReturn = true,
                AcceptsTab = true,
                ScrollBars = ScrollBars.Vertical,
                Bounds = new Rectangle(8, 8, 464, 286),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            var btnSave = new Button { Name = "btnSave", Text = LanguageService.GetString("FormLibrary.Button.Save"), Bounds = new Rectangle(316, 305, 75, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var btnCancel = new Button { Name = "btnCancel", Text = LanguageService.GetString("FormLibrary.Button.Cancel"), Bounds = new Rectangle(397, 305, 75, 25), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnSave.Click += (s, e) =>
            {
                Save?.Invoke(this, new SaveEventArgs(Args, HtmlBody));
                Close();
            };
            btnCancel.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { m_txtComment, btnSave, btnCancel });
            CancelButton = btnCancel;
            Shown += (s, e) => m_txtComment.Select(m_txtComment.TextLength, 0);
            ApplyFont();
        }

        /// <summary>
        /// Any object of the caller, given back in <see cref="SaveEventArgs.Args"/>.
        /// </summary>
        public object Args { get; set; }

        /// <summary>
        /// The font family of the editor.
        /// </summary>
        public string EditorFont
        {
            get => m_editorFont;
            set
            {
                m_editorFont = value;
                ApplyFont();
            }
        }

        /// <summary>
        /// The font size (points) of the editor.
        /// </summary>
        public float EditorFontSize
        {
            get => m_editorFontSize;
            set
            {
                m_editorFontSize = value;
                ApplyFont();
            }
        }

        /// <summary>
        /// The editor's text as an HTML body: HTML-encoded, lines joined with &lt;br/&gt;.
        /// </summary>
        private string HtmlBody
        {
            get
            {
                var lines = m_txtComment.Text.Replace("\r\n", "\n").Split('\n').Select(WebUtility.HtmlEncode);
                return "<html><body>" + string.Join("<br/>", lines) + "</body></html>";
            }
        }

        /// <summary>
        /// Shows the text of an HTML body (null shows an empty comment).
        /// </summary>
        /// <param name="htmlBody">An HTML document or body.</param>
        /// <param name="clearModified">Whether the editor is then marked as unmodified.</param>
        public void SetHtmlText(string htmlBody, bool clearModified)
        {
            var html = htmlBody ?? string.Empty;
            var body = Regex.Match(html, @"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (body.Success)
            {
                html = body.Groups[1].Value;
            }

            html = Regex.Replace(html, @"[\r\n]+", string.Empty);
            html = Regex.Replace(html, @"<br\s*/?>|</p>|</div>", "\r\n", RegexOptions.IgnoreCase);
            html = Regex.Replace(html, "<[^>]*>", string.Empty);
            m_txtComment.Text = WebUtility.HtmlDecode(html);
            if (clearModified)
            {
                m_txtComment.Modified = false;
            }
        }

        private void ApplyFont()
        {
            m_txtComment.Font = new Font(m_editorFont ?? "Tahoma", m_editorFontSize > 0 ? m_editorFontSize : 10f);
        }
    }

    /// <summary>
    /// The saved comment of a <see cref="FrmComment"/>.
    /// </summary>
    public class SaveEventArgs : EventArgs
    {
        public SaveEventArgs(object args, string htmlBody)
        {
            Args = args;
            HtmlBody = htmlBody;
        }

        /// <summary>
        /// The form's <see cref="FrmComment.Args"/>.
        /// </summary>
        public object Args { get; }

        /// <summary>
        /// The comment as an HTML document.
        /// </summary>
        public string HtmlBody { get; }
    }
}
