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
        /// Runs the job on a worker thread and waits for its end behind a modal progress dialog (hidden unless
        /// <paramref name="showProgress"/>, with a Cancel button when <paramref name="allowCancel"/>). An exception of the job
        /// goes to the <see cref="WorkerException"/> subscribers, or is thrown from here when there are none; after
        /// <see cref="Cancel"/> it only ends the job.
        /// </summary>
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

            // A job stopped by Cancel may end with an exception: that is the cancellation, not an error.
            if (error != null && !IfCancel)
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
        private readonly Label m_lblMessage = new Label { Name = "lblMessage", Location = new Point(12, 12), Size = new Size(336, 20), AutoEllipsis = true };
        private readonly ProgressBar m_progressBar = new ProgressBar { Name = "progressBar", Location = new Point(12, 40), Size = new Size(336, 20), Maximum = 1000 };

        public event EventHandler CancelRequested;

        public FrmWorkerProgress(bool visible, bool allowCancel)
        {
            Name = "FrmWorkerProgress";
            Text = LanguageService.GetString("FormLibrary.Worker.Title");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, allowCancel ? 110 : 75);
            if (!visible)
            {
                // Hidden: the modal loop still runs, off screen.
                StartPosition = FormStartPosition.Manual;
                Location = new Point(-32000, -32000);
                Opacity = 0;
            }

            Controls.Add(m_lblMessage);
            Controls.Add(m_progressBar);
            if (allowCancel)
            {
                var btnCancel = new Button { Name = "btnCancel", Text = LanguageService.GetString("FormLibrary.Button.Cancel"), Location = new Point(273, 72), Size = new Size(75, 25) };
                btnCancel.Click += (s, e) =>
                {
                    btnCancel.Enabled = false;
                    CancelRequested?.Invoke(this, EventArgs.Empty);
                };
                Controls.Add(btnCancel);
                CancelButton = btnCancel;
            }
        }

        public void SetProgress(long progress, long goal, string message)
        {
            m_lblMessage.Text = message ?? m_lblMessage.Text;
            m_progressBar.Value = goal > 0 ? (int)Math.Max(0, Math.Min(1000, progress * 1000 / goal)) : 0;
        }
    }
}
