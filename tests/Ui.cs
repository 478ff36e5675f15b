/*
 * Runs the forms under test on one shared UI thread and replaces the library's message box hook,
 * so tests can drive dialogs without a person at the screen. A single static host form, started by
 * StartHost, gives every Ui instance and every OnUiThread call the same message loop. The
 * constructor creates and shows the form on that thread and waits until it is shown; Do and Get
 * then marshal work onto it. Dispose closes the form and removes the hook. Because the hook is
 * static, test parallelization is switched off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a form in its own message loop, as the program does, and answers the message boxes.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        /// <summary>
        /// Every box raised through the hook is stored as "title|message"; it is locked because the
        /// hook runs on the UI thread while WaitBox reads it from the test thread.
        /// </summary>
        public readonly List<string> Boxes = new List<string>();

        /// <summary>
        /// Returned for any box that offers more than an OK button, so confirmations go ahead
        /// unless a test changes it.
        /// </summary>
        public DialogResult Answer = DialogResult.Yes;

        /// <summary>
        /// One UI thread for the whole run, as in the program: Mono's WinForms synchronization
        /// context posts to the first thread that made one.
        /// </summary>
        private static readonly Form Host = StartHost();

        public Ui(Func<Form> create)
        {
            // The hook is a single static slot, so only one Ui may be live at a time; Dispose sets
            // it back to null.
            MessageBoxHelper.CustomerMessageBoxFunc = (owner, message, title, buttons, icon, button) =>
            {
                lock (Boxes) Boxes.Add(title + "|" + message);
                return buttons == MessageBoxButtons.OK ? DialogResult.OK : Answer;
            };

            // Waiting for Shown guarantees the form has a handle before Do or Get call Invoke on
            // it; the constructor fails after 30 seconds.
            var shown = new ManualResetEvent(false);
            Host.Invoke((MethodInvoker)(() =>
            {
                Form = create();
                Form.Shown += (sender, e) => shown.Set();
                Form.Show();
            }));
            Assert.True(shown.WaitOne(30000), "the form did not show");
        }

        /// <summary>
        /// Runs a call on the UI thread, where a dialog that it opens gets its message loop.
        /// </summary>
        public static T OnUiThread<T>(Func<T> func)
        {
            var result = default(T);
            // Invoke blocks until func has run on the host thread, so result is assigned before it
            // is returned.
            Host.Invoke((MethodInvoker)(() => result = func()));
            return result;
        }

        private static Form StartHost()
        {
            Form host = null;
            var ready = new ManualResetEvent(false);
            // A background thread does not keep the test process alive, and STA is what WinForms
            // dialogs require.
            var thread = new Thread(() =>
            {
                host = new Form { ShowInTaskbar = false };
                host.Shown += (sender, e) => ready.Set();
                Application.Run(host);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Blocks until the host is shown, which means its message loop runs and it has a
            // handle for Invoke.
            ready.WaitOne();
            return host;
        }

        public Form Form { get; private set; }

        public void Do(Action action)
        {
            // The form was created inside Host.Invoke, so this marshals onto the host thread and
            // blocks until the action finishes.
            Form.Invoke((MethodInvoker)(() => action()));
        }

        public T Get<T>(Func<T> func)
        {
            var result = default(T);
            Do(() => result = func());
            return result;
        }

        public bool WaitBox(string title, int seconds = 30)
        {
            // The separator is part of the match, so title "Save" does not match a box stored as
            // "Saved|done".
            return Wait(() => { lock (Boxes) return Boxes.Exists(box => box.StartsWith(title + "|")); }, seconds);
        }

        public static bool Wait(Func<bool> condition, int seconds = 30)
        {
            // The condition is checked before the deadline, so a condition that is already true
            // returns at once; otherwise it is polled every 50 ms, about 600 times for 30 seconds.
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Types a full path into Mono's open or save dialog and confirms it, or cancels it.
        /// </summary>
        public static void AnswerFileDialog(string path)
        {
            Form dialog = null;
            // Wait fills dialog as a side effect; the dialog is recognised only by its type name.
            Assert.True(Wait(() => (dialog = FindForm(form => form.GetType().Name == "DialogForm")) != null), "no file dialog");
            dialog.Invoke((MethodInvoker)(() =>
            {
                foreach (Control control in dialog.Controls)
                {
                    // Only the editable combo box receives the path, and a null path leaves the
                    // text alone.
                    if (control.GetType() == typeof(ComboBox) && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown && path != null)
                        control.Text = path;
                }
                foreach (Control control in dialog.Controls)
                {
                    var button = control as Button;
                    // A null path clicks Cancel; otherwise whichever of Save or Open the dialog
                    // has is clicked.
                    if (button != null && (path == null ? button.Text == "Cancel" : button.Text == "Save" || button.Text == "Open"))
                        button.PerformClick();
                }
            }));
        }

        public static Form FindForm(Predicate<Form> match)
        {
            try
            {
                foreach (Form form in Application.OpenForms)
                    if (match(form)) return form;
            }
            catch (InvalidOperationException)
            {
                // The list changed while it was read: the caller asks again.
            }
            return null;
        }

        public static T Field<T>(object target, string name)
        {
            // Finds public or non-public instance fields; a missing name makes GetField return
            // null, and the next call then throws.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            // Only non-public instance methods are found, and args must match the method's
            // parameters.
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is released again so the caller can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // The close goes through the UI thread, and is skipped if the form has already closed
            // itself.
            if (!Form.IsDisposed) Do(() => Form.Close());
            MessageBoxHelper.CustomerMessageBoxFunc = null;
        }
    }
}
