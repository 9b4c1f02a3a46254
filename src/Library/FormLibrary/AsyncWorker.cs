using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// Runs a job off the UI thread behind a modal progress dialog; the caller waits for the end while the UI keeps working.
    /// </summary>
    /// <typeparam name="TArgs">The job's argument.</typeparam>
    /// <typeparam name="TResult">The job's result.</typeparam>
    public abstract class AsyncWorker<TArgs, TResult>
    {
        public delegate void WorkerProgressDelegate(object sender, long progress, long goal, string message);

        public delegate void WorkerExceptionDelegate(object sender, Exception e);

        public delegate void WorkerCompletedDelegate(object sender, bool completed, TResult value);

        public event WorkerProgressDelegate WorkerProgress;

        public event WorkerExceptionDelegate WorkerException;

        public event WorkerCompletedDelegate WorkerCompleted;

        private FrmWorkerProgress m_dialog;

        private volatile bool m_cancel;

        /// <summary>
        /// True once <see cref="Cancel"/> was called; the job should stop as soon as it can.
        /// </summary>
        public bool IfCancel => m_cancel;

        /// <summary>
        /// The job, run on a worker thread.
        /// </summary>
        protected abstract TResult _Run(TArgs args);

        /// <summary>
        /// Called by <see cref="Cancel"/> to stop the job (e.g. abort a transfer).
        /// </summary>
        protected virtual void _Cancel()
        {
        }

        /// <summary>
        /// Reports the job's progress (from any thread): shown in the dialog and raised as <see cref="WorkerProgress"/> on the UI thread.
        /// </summary>
        protected void OnWorkerProgress(long progress, long goal, string message)
        {
            var dialog = m_dialog;
            if (dialog == null || !dialog.IsHandleCreated)
            {
                return;
            }

            dialog.BeginInvoke(new Action(() =>
            {
                dialog.SetProgress(progress, goal, message);
                WorkerProgress?.Invoke(this, progress, goal, message);
            }));
        }

        /// <summary>
        /// Asks the job to stop.
        /// </summary>
        public void Cancel()
        {
            m_cancel = true;
            _Cancel();
        }

        /// <summary>
        /// Runs the job on a worker thread and waits for its end behind a modal progress dialog.
        /// </summary>
        /// <param name="args">The job's argument.</param>
        /// <param name="showProgress">Whether the progress dialog is visible.</param>
        /// <param name="allowCancel">Whether the dialog offers a Cancel button.</param>
        /// <param name="owner">The owner of the dialog, or null.</param>
        /// <returns>The job's result (the default value when it failed).</returns>
        public TResult Run(TArgs args, bool showProgress, bool allowCancel, IWin32Window owner)
        {
            m_cancel = false;
            var result = default(TResult);
            Exception error = null;
            var done = false;

            using (var dialog = new FrmWorkerProgress(showProgress, allowCancel))
            {
                dialog.CancelRequested += (s, e) => Cancel();
                dialog.Shown += (s, e) =>
                {
                    var thread = new Thread(() =>
                    {
                        try
                        {
                            result = _Run(args);
                        }
                        catch (Exception exception)
                        {
                            error = exception;
                        }

                        dialog.BeginInvoke(new Action(() =>
                        {
                            done = true;
                            dialog.Close();
                        }));
                    });
                    thread.IsBackground = true;
                    thread.Start();
                };
                dialog.FormClosing += (s, e) => e.Cancel = !done;

                m_dialog = dialog;
                try
                {
                    PELDEBEXMessageBox.ShowModal(dialog, owner);
                }
                finally
                {
                    m_dialog = null;
                }
            }

            if (error != null)
            {
                if (WorkerException == null)
                {
                    ExceptionDispatchInfo.Capture(error).Throw();
                }

                WorkerException(this, error);
                return default(TResult);
            }

            WorkerCompleted?.Invoke(this, !IfCancel, result);
            return result;
        }
    }

    /// <summary>
    /// The progress dialog of an <see cref="AsyncWorker{TArgs,TResult}"/>.
    /// </summary>
    internal class FrmWorkerProgress : Form
    {
        private const int Scale = 1000;

        private readonly Label m_lblMessage;
        private readonly ProgressBar m_progressBar;
        private readonly Button m_btnCancel;

        public event EventHandler CancelRequested;

        public FrmWorkerProgress(bool visible, bool allowCancel)
        {
            Name = "FrmWorkerProgress";
            Text = LanguageService.GetString("FormLibrary.Worker.Title");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, allowCancel ? 110 : 75);
            if (!visible)
            {
                // Hidden: the modal loop still runs, off screen.
                StartPosition = FormStartPosition.Manual;
                Location = new Point(-32000, -32000);
                Opacity = 0;
            }

            m_lblMessage = new Label { Name = "lblMessage", Location = new Point(12, 12), Size = new Size(336, 20), AutoEllipsis = true };
            m_progressBar = new ProgressBar { Name = "progressBar", Location = new Point(12, 40), Size = new Size(336, 20), Maximum = Scale };
            Controls.Add(m_lblMessage);
            Controls.Add(m_progressBar);

            if (allowCancel)
            {
                m_btnCancel = new Button
                {
                    Name = "btnCancel",
                    Text = LanguageService.GetString("FormLibrary.Button.Cancel"),
                    Location = new Point(273, 72),
                    Size = new Size(75, 25)
                };
                m_btnCancel.Click += (s, e) =>
                {
                    m_btnCancel.Enabled = false;
                    m_lblMessage.Text = LanguageService.GetString("FormLibrary.Worker.Cancelling");
                    CancelRequested?.Invoke(this, EventArgs.Empty);
                };
                Controls.Add(m_btnCancel);
                CancelButton = m_btnCancel;
            }
        }

        public void SetProgress(long progress, long goal, string message)
        {
            if (message != null && (m_btnCancel == null || m_btnCancel.Enabled))
            {
                m_lblMessage.Text = message;
            }

            m_progressBar.Value = goal > 0 ? (int)Math.Max(0, Math.Min(Scale, progress * Scale / goal)) : 0;
        }
    }
}
