// Stand-in for DevExpress (not served by any registry): XtraWizard pages and the wizard control with Back/Next/Finish/Cancel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraWizard
{
    /// <summary>
    /// Direction of a page change.
    /// </summary>
    public enum Direction
    {
        Forward,
        Backward
    }

    /// <summary>
    /// Handles the validation of the page being left.
    /// </summary>
    public delegate void WizardPageValidatingEventHandler(object sender, WizardPageValidatingEventArgs e);

    /// <summary>
    /// Handles a page change about to happen.
    /// </summary>
    public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

    /// <summary>
    /// Handles a page change that happened.
    /// </summary>
    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

    /// <summary>
    /// Handles a click on a command button of the wizard.
    /// </summary>
    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    /// <summary>
    /// Validation of the page being left: set Valid to false and ErrorText to stay on it.
    /// </summary>
    public class WizardPageValidatingEventArgs : EventArgs
    {
        public WizardPageValidatingEventArgs(Direction direction)
        {
            Direction = direction;
        }

        public Direction Direction { get; }

        public bool Valid { get; set; } = true;

        public string ErrorText { get; set; }
    }

    /// <summary>
    /// A page change that happened.
    /// </summary>
    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction)
        {
            PrevPage = prevPage;
            Page = page;
            Direction = direction;
        }

        public BaseWizardPage PrevPage { get; }

        public BaseWizardPage Page { get; }

        public Direction Direction { get; }
    }

    /// <summary>
    /// A page change about to happen; set Cancel to stay on the page.
    /// </summary>
    public class WizardPageChangingEventArgs : WizardPageChangedEventArgs
    {
        public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) : base(prevPage, page, direction)
        {
        }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// A click on a command button; set Handled to skip the default action.
    /// </summary>
    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// A page of the wizard; its Text is shown as the header.
    /// </summary>
    public class BaseWizardPage : Panel
    {
        public event WizardPageValidatingEventHandler PageValidating;

        public event EventHandler PageCommit;

        internal virtual string HeaderDescription => string.Empty;

        internal void RaisePageValidating(WizardPageValidatingEventArgs e)
        {
            PageValidating?.Invoke(this, e);
        }

        internal void RaisePageCommit()
        {
            PageCommit?.Invoke(this, EventArgs.Empty);
        }

        internal void RefreshWizard()
        {
            (Parent as WizardControl)?.RefreshPage();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            RefreshWizard();
        }
    }

    /// <summary>
    /// An interior page with a description under its header.
    /// </summary>
    public class WizardPage : BaseWizardPage
    {
        private string m_descriptionText = string.Empty;

        public string DescriptionText
        {
            get => m_descriptionText;
            set
            {
                m_descriptionText = value;
                RefreshWizard();
            }
        }

        internal override string HeaderDescription => DescriptionText;
    }

    /// <summary>
    /// The first page, with an introduction text.
    /// </summary>
    public class WelcomeWizardPage : BaseWizardPage
    {
        private string m_introductionText = string.Empty;

        public string IntroductionText
        {
            get => m_introductionText;
            set
            {
                m_introductionText = value;
                RefreshWizard();
            }
        }

        internal override string HeaderDescription => IntroductionText;
    }

    /// <summary>
    /// The last page; its ProceedText is the caption of the Finish button.
    /// </summary>
    public class CompletionWizardPage : BaseWizardPage
    {
        private string m_finishText = string.Empty;
        private string m_proceedText = string.Empty;

        public string FinishText
        {
            get => m_finishText;
            set
            {
                m_finishText = value;
                RefreshWizard();
            }
        }

        public string ProceedText
        {
            get => m_proceedText;
            set
            {
                m_proceedText = value;
                RefreshWizard();
            }
        }

        internal override string HeaderDescription => FinishText;
    }

    /// <summary>
    /// Shows one page at a time under a header, with Back, Next (Finish on the completion page) and Cancel buttons.
    /// </summary>
    public class WizardControl : Control, ISupportInitialize
    {
        private const int HeaderHeight = 64;
        private const int FooterHeight = 48;

        private readonly Panel m_header;
        private readonly Label m_title;
        private readonly Label m_description;
        private readonly Label m_error;
        private readonly Button m_back;
        private readonly Button m_next;
        private readonly Button m_cancel;
        private BaseWizardPage m_selectedPage;

        public WizardControl()
        {
            Pages = new DXCollection<BaseWizardPage>(OnPageAdded);
            m_title = new Label { Location = new Point(12, 10), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            m_description = new Label { AutoEllipsis = true };
            m_header = new Panel { BackColor = Color.White };
            m_header.Controls.Add(m_title);
            m_header.Controls.Add(m_description);
            m_error = new Label { Name = "lblError", ForeColor = Color.Red, AutoEllipsis = true };
            // Back goes straight to Navigate. This stub has no PrevClick event, which DevExpress
            // WizardControl raises for a click on Back.
            m_back = CreateButton("btnBack", "< Back", (sender, e) => Navigate(Direction.Backward));
            m_next = CreateButton("btnNext", "Next >", (sender, e) => OnNextClick());
            // Cancel closes the parent form with DialogResult.Cancel. This stub has no CancelClick
            // event, which DevExpress WizardControl raises for a click on Cancel.
            m_cancel = CreateButton("btnCancel", "Cancel", (sender, e) => CloseForm(DialogResult.Cancel));
            Controls.AddRange(new Control[] { m_header, m_error, m_back, m_next, m_cancel });
            RefreshPage();
        }

        public event WizardCommandButtonClickEventHandler NextClick;

        public event WizardPageChangingEventHandler SelectedPageChanging;

        public event WizardPageChangedEventHandler SelectedPageChanged;

        public DXCollection<BaseWizardPage> Pages { get; }

        /// <summary>
        /// The shown page; setting it switches without raising events.
        /// </summary>
        public BaseWizardPage SelectedPage
        {
            get => m_selectedPage;
            set
            {
                m_selectedPage = value;
                RefreshPage();
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            RefreshPage();
        }

        internal void RefreshPage()
        {
            foreach (Control control in Controls)
            {
                if (control is BaseWizardPage page)
                {
                    page.Visible = page == m_selectedPage;
                }
            }

            m_title.Text = m_selectedPage?.Text ?? string.Empty;
            m_description.Text = m_selectedPage?.HeaderDescription ?? string.Empty;
            m_back.Enabled = Pages.IndexOf(m_selectedPage) > 0;
            m_next.Enabled = m_selectedPage != null;
            var completion = m_selectedPage as CompletionWizardPage;
            m_next.Text = completion == null ? "Next >" : string.IsNullOrEmpty(completion.ProceedText) ? "Finish" : completion.ProceedText;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is BaseWizardPage)
            {
                RefreshPage();
                PerformLayout();
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int width = ClientSize.Width;
            int height = ClientSize.Height;
            int buttonTop = height - FooterHeight + 12;
            m_header.SetBounds(0, 0, width, HeaderHeight);
            m_description.SetBounds(24, 32, Math.Max(0, width - 36), HeaderHeight - 34);
            m_cancel.SetBounds(width - 87, buttonTop, 75, 23);
            m_next.SetBounds(width - 170, buttonTop, 75, 23);
            m_back.SetBounds(width - 249, buttonTop, 75, 23);
            m_error.SetBounds(12, buttonTop + 4, Math.Max(0, width - 270), 20);
            foreach (Control control in Controls)
            {
                if (control is BaseWizardPage)
                {
                    control.SetBounds(0, HeaderHeight + 1, width, Math.Max(0, height - HeaderHeight - FooterHeight - 2));
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight, Width, HeaderHeight);
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height - FooterHeight, Width, Height - FooterHeight);
        }

        private static Button CreateButton(string name, string text, EventHandler click)
        {
            var button = new Button { Name = name, Text = text };
            button.Click += click;
            return button;
        }

        private void OnPageAdded(BaseWizardPage page)
        {
            if (m_selectedPage == null)
            {
                m_selectedPage = page;
            }

            if (page.Parent != this)
            {
                Controls.Add(page);
            }

            RefreshPage();
        }

        private void OnNextClick()
        {
            // On the completion page the Next button acts as Finish and closes the form with
            // DialogResult.OK, without raising NextClick or any other event. DevExpress
            // WizardControl raises FinishClick here, and this stub has no such event.
            if (m_selectedPage is CompletionWizardPage)
            {
                CloseForm(DialogResult.OK);
                return;
            }

            var args = new WizardCommandButtonClickEventArgs(m_selectedPage);
            NextClick?.Invoke(this, args);
            if (!args.Handled)
            {
                Navigate(Direction.Forward);
            }
        }

        private void Navigate(Direction direction)
        {
            var page = m_selectedPage;
            int index = Pages.IndexOf(page) + (direction == Direction.Forward ? 1 : -1);
            if (page == null || index < 0 || index >= Pages.Count)
            {
                return;
            }

            var validating = new WizardPageValidatingEventArgs(direction);
            page.RaisePageValidating(validating);
            if (!validating.Valid)
            {
                m_error.Text = validating.ErrorText ?? string.Empty;
                return;
            }

            page.RaisePageCommit();
            var target = Pages[index];
            var changing = new WizardPageChangingEventArgs(page, target, direction);
            SelectedPageChanging?.Invoke(this, changing);
            if (changing.Cancel)
            {
                return;
            }

            m_error.Text = string.Empty;
            SelectedPage = target;
            SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(page, target, direction));
        }

        private void CloseForm(DialogResult result)
        {
            var form = FindForm();
            if (form != null)
            {
                form.DialogResult = result;
                form.Close();
            }
        }
    }
}
