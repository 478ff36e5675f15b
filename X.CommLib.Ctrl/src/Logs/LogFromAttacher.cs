/*
 * Keeps a log form that hides instead of closing when the user closes it. The Closing handler
 * cancels every close until Close sets canClose, so only Close, or the owner form closing, really
 * closes the form. Trigger toggles between hiding the form and showing it over the owner.
 */
using System.ComponentModel;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Threader;

namespace X.CommLib.Ctrl.Logs
{
    /// <summary>
    ///     将 Form 附加到指定的窗体
    /// </summary>
    public class LogFromAttacher
    {
        private readonly Form ownerForm;

        public LogFromAttacher(LogViewForm logForm, Form owner = null)
        {
            // A null form is replaced by a new LogViewForm, so LogViewForm is never null after
            // construction.
            LogViewForm = logForm ?? new LogViewForm();

            LogViewForm.Closing += LogViewFormOnClosing;

            ownerForm = owner;
            if (owner != null)
                owner.Closing += OwnerFormOnClosing;
        }

        public LogFromAttacher() : this(null, null)
        {
        }

        /// <summary>
        /// 获取日志窗体
        /// </summary>
        public LogViewForm LogViewForm { get; }

        public void AddLogs(object sender, params LoggingEventArgs[] argses)
        {
            var form = LogViewForm;
            if (form == null) return;

            form.AddLogs(sender, argses);
        }

        public void Close()
        {
            var form = LogViewForm;
            if ((form == null) || form.IsDisposed) return;

            // Must be set before the form's Close runs, because the Closing handler reads it to
            // decide whether to cancel.
            canClose = true;

            MethodInvoker action = form.Close;
            WinFormExtension.Invoke(form, action);
        }


        public void Trigger()
        {
            var form = LogViewForm;
            if ((form == null) || form.IsDisposed) return;

            MethodInvoker action = delegate
            {
                if (form.Visible)
                    form.Hide();
                else form.Show(ownerForm);
            };
            WinFormExtension.BeginInvoke(form, action);
        }

        private bool canClose = false;

        /// <summary>
        /// The form is hidden in every case and the close is cancelled while canClose is false.
        /// Once canClose is set, nothing clears it.
        /// </summary>
        private void LogViewFormOnClosing(object sender, CancelEventArgs e)
        {
            var form = sender as Form;
            if (form != null)
            {
                form.Hide();
            }

            e.Cancel = !canClose;
        }

        private void OwnerFormOnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            Close();
        }
    }
}
