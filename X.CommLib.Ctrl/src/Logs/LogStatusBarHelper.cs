/*
 * Keeps every added log entry and mirrors the latest message into any attached controls, such as
 * status bar labels. Separate locks guard the log list and the control list. AddLog updates
 * controls from any thread, using BeginInvoke when the control belongs to another thread. A button
 * attached with AttachCopyLogButton copies the whole history, one entry per line.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using X.CommLib.Threader;

namespace X.CommLib.Ctrl.Logs
{
    /// <summary>
    ///     驱动状态栏文本的类
    /// </summary>
    public class LogStatusBarHelper
    {
        public void DetachStatusBar(Control control)
        {
            lock (_statusBars)
            {
                _statusBars.Remove(control);
            }
        }

        public void AttachStatusBar(Control control)
        {
            lock (_statusBars)
            {
                // Attaching the same control twice has no effect.
                if (_statusBars.Contains(control)) return;

                _statusBars.Add(control);
            }
        }

        public void AttachCopyLogButton(Control control)
        {
            control.Click += CopyLogEvent;
        }

        private void CopyLogEvent(object sender, System.EventArgs e)
        {
            var logMessages = GetLogMessages();
            // An empty history leaves the clipboard untouched.
            if (string.IsNullOrEmpty(logMessages)) return;

            Clipboard.SetText(logMessages);
        }

        private string GetLogMessages()
        {
            LoggingEventArgs[] logs;

            lock (_logs)
            {
                // Takes a snapshot under the lock, so formatting runs without blocking AddLog.
                logs = _logs.ToArray();
            }

            var messages = System.Array.ConvertAll(logs, log => log.ToString());

            return string.Join(System.Environment.NewLine, messages);
        }

        /// <summary>
        /// Clears only the history; attached controls keep showing their last message.
        /// </summary>
        public void Clear()
        {
            lock (_logs)
            {
                _logs.Clear();
            }
        }

        public void DetachCopyLogButton(Control control)
        {
            control.Click -= CopyLogEvent;
        }

        public void AddLog(LoggingEventArgs args)
        {
            lock (_logs)
            {
                _logs.Add(args);
            }

            UpdateStatusBar(args);
        }

        private void UpdateStatusBar(LoggingEventArgs args)
        {
            Control[] ctrls;
            lock (_statusBars)
            {
                // Copying the list under the lock lets controls be attached or detached while the
                // update loop runs.
                ctrls = _statusBars.ToArray();
            }

            foreach (var ctrl in ctrls)
            {
                if (ctrl.IsDisposed) continue;
                MethodInvoker action = delegate
                {
                    ctrl.Text = args.Message;
                };
                // On a non-UI thread the text is set asynchronously through BeginInvoke, so AddLog
                // returns before the control changes.
                if (ctrl.InvokeRequired)
                    ctrl.BeginInvoke(action);
                else action();
            }
        }

        public void AddLog(string message, System.Exception error = null)
        {
            AddLog(new LoggingEventArgs(message, error));
        }

        private readonly List<LoggingEventArgs> _logs = new List<LoggingEventArgs>();

        private readonly List<Control> _statusBars = new List<Control>();
    }
}
