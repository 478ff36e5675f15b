using System;
using System.Windows.Forms;

namespace X.CommLib.Ctrl.Forms
{
    /// <summary>
    /// Calls that marshal to a control's UI thread when they are made from another thread.
    /// </summary>
    public static class WinFormExtension
    {
        public static void Invoke(this Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else action();
        }

        public static void BeginInvoke(this Control control, MethodInvoker action)
        {
            if (control.IsHandleCreated)
                control.BeginInvoke(action);
            else action();
        }

        public static TResult GetControlValue<TControl, TResult>(this TControl control, Func<TControl, TResult> func)
            where TControl : Control
        {
            var result = default(TResult);
            Invoke(control, () => result = func(control));
            return result;
        }

        public static T GetControlValue<T>(this Control control, string propertyName)
        {
            return control.GetControlValue(ctrl => (T)ctrl.GetType().GetProperty(propertyName).GetValue(ctrl));
        }

        public static string GetControlText(this Control control)
        {
            return control.GetControlValue(ctrl => ctrl.Text);
        }

        public static bool GetControlVisible(this Control control)
        {
            return control.GetControlValue(ctrl => ctrl.Visible);
        }

        /// <summary>
        /// Brings the form in front of the other windows and activates it.
        /// </summary>
        public static void TopWindow(this Form form)
        {
            form.TopMost = true;
            form.BringToFront();
            form.Activate();
            form.TopMost = false;
        }

        /// <summary>
        /// The column takes the list's width that the other columns leave, at least minWidth, and
        /// keeps it when the list is resized.
        /// </summary>
        public static void SetListViewColumnAutoWidth(this ListView listView, ColumnHeader column, int minWidth)
        {
            EventHandler resize = (sender, e) =>
            {
                var otherWidth = 0;
                foreach (ColumnHeader header in listView.Columns)
                    if (header != column) otherWidth += header.Width;

                column.Width = Math.Max(minWidth, listView.ClientSize.Width - otherWidth);
            };

            listView.Resize += resize;
            resize(listView, EventArgs.Empty);
        }
    }
}
