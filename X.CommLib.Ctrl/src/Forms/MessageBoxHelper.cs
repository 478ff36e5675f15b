/*
 * Builds and shows error, information and question message boxes through one replaceable display
 * delegate. The ShowError overloads all end in the seven-argument ShowError. That method assembles
 * the text, chooses the buttons, shows the box and can copy the exception to the clipboard. Every
 * show path picks its display function in the same order: the delegate passed to the call, then
 * the static CustomerMessageBoxFunc, then MessageBox.Show. Setting CustomerMessageBoxFunc
 * therefore changes every later call that passes no delegate of its own.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace X.CommLib.Ctrl.Forms
{
    public class MessageBoxHelper
    {
        /// <summary>
        ///     自定义消息框的替换方法
        /// </summary>
        public static CustomerMessageBoxFuncHandle CustomerMessageBoxFunc { get; set; }

        public static DialogResult ShowError(string message)
        {
            // Uses the fixed title "错误" and no exception, so the box has only an OK button.
            return ShowError(message, "错误", exception: null);
        }

        public static DialogResult ShowError(string title, Exception exception, bool allowCopyError = true,
            string attachMessage = null)
        {
            // The null fills the message parameter, so the core method builds the text from the
            // title instead.
            return ShowError(null, title, exception, allowCopyError, attachMessage);
        }

        public static DialogResult ShowError(string message, string title, Exception exception = null, bool allowCopyError = true,
            string attachMessage = null)
        {
            return ShowError(null, message, title, exception, allowCopyError, attachMessage);
        }

        /// <summary>
        /// Assembles the text as the message, then the exception message, then attachMessage, then
        /// the copy hint. Each block after the message is preceded by a line of 64 spaces, which
        /// acts as a blank separator.
        /// </summary>
        public static DialogResult ShowError(CustomerMessageBoxFuncHandle showMsgFunc, IWin32Window owner, string message, string title,
            Exception exception = null, bool allowCopyError = true, string attachMessage = null)
        {
            // A null or empty message becomes the title plus a full stop, so an exception-only
            // call such as ShowError("保存失败", ex) still shows "保存失败。" first.
            if (string.IsNullOrEmpty(message)) message = $"{title}。";

            Func<string, string> msgChunk = msg =>
            {
                // Text longer than 300 characters is cut. For example, a 450-character exception
                // message shows its first 300 characters followed by " ...". attachMessage is
                // never cut.
                return msg.Length > 300 ? $"{msg.Substring(0, 300)} ..." : msg;
            };

            var sb = new StringBuilder();
            sb.AppendLine(msgChunk(message));

            if (exception != null)
            {
                sb.AppendLine(new string(' ', 64));
                sb.AppendLine(msgChunk(exception.Message));
            }

            if (!string.IsNullOrEmpty(attachMessage))
            {
                sb.AppendLine(new string(' ', 64));
                sb.AppendLine(attachMessage);
            }

            if (allowCopyError && exception != null)
            {
                sb.AppendLine(new string(' ', 64));
                sb.AppendLine("点击 '是' 复制错误的详细信息， 点击 '否' 关闭错误窗口。");
                sb.AppendLine("需要的话请向开发人员反馈该情况，谢谢您的支持。");
            }

            // Yes/No appears only when copying is allowed and an exception exists; otherwise the
            // box has a single OK button.
            var msgBoxButtons =
                (allowCopyError && exception != null) ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;

            showMsgFunc = showMsgFunc ?? GetMessageBoxFunc();

            var result =
                showMsgFunc(owner, sb.ToString(), title, msgBoxButtons, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);

            // Yes copies exception.ToString(), which includes the type and stack trace, not just
            // the shortened message shown in the box. Clipboard access needs an STA thread.
            if (result == DialogResult.Yes && exception != null)
                Clipboard.SetText(exception.ToString());

            return result;
        }

        public static DialogResult ShowError(IWin32Window owner, string message, string title, Exception exception = null,
            bool allowCopyError = true, string attachMessage = null)
        {
            return ShowError(null, owner, message, title, exception, allowCopyError, attachMessage);
        }

        public static DialogResult ShowInfo(string message, string title = "提示")
        {
            return ShowInfo(null, message, title);
        }

        public static DialogResult ShowInfo(IWin32Window owner, string message, string title = "提示")
        {
            return ShowInfo(null, owner, message, title);
        }

        public static DialogResult ShowInfo(CustomerMessageBoxFuncHandle showMsgFunc, IWin32Window owner, string message,
            string title = "提示")
        {
            showMsgFunc = showMsgFunc ?? GetMessageBoxFunc();

            var result = showMsgFunc(owner, message, title, MessageBoxButtons.OK, MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1);

            return result;
        }

        /// <summary>
        /// Passes the buttons, icon and default button straight through, so the caller must
        /// interpret the returned DialogResult.
        /// </summary>
        public static DialogResult ShowQuestion(CustomerMessageBoxFuncHandle showMsgFunc, IWin32Window owner, string message, string title,
            MessageBoxButtons buttons = MessageBoxButtons.YesNo,
            MessageBoxIcon icon = MessageBoxIcon.Question,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            showMsgFunc = showMsgFunc ?? GetMessageBoxFunc();

            var result = showMsgFunc(owner, message, title, buttons, icon, defaultButton);

            return result;
        }

        public static DialogResult ShowQuestion(IWin32Window owner, string message, string title,
            MessageBoxButtons buttons = MessageBoxButtons.YesNo,
            MessageBoxIcon icon = MessageBoxIcon.Question,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return ShowQuestion(null, owner, message, title, buttons, icon, defaultButton);
        }

        private static CustomerMessageBoxFuncHandle GetMessageBoxFunc()
        {
            // MessageBox.Show has an overload with exactly this delegate's six parameters, so it
            // is the fallback display function.
            return CustomerMessageBoxFunc ?? new CustomerMessageBoxFuncHandle(MessageBox.Show);
        }

        /// <summary>
        ///     自定义消息框的委托
        /// </summary>
        public delegate DialogResult CustomerMessageBoxFuncHandle(
            IWin32Window owner,
            string message,
            string title,
            MessageBoxButtons buttons,
            MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton);
    }
}
