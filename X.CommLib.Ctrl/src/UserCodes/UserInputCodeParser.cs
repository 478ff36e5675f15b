using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using X.CommLib.Ctrl.Forms;

namespace X.CommLib.Ctrl.UserCodes
{
    /// <summary>
    /// 用户输入的用户识别码解析器
    /// </summary>
    public class UserInputCodeParser : IUserCodeParser
    {
        private readonly Form _owner;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">所属窗体</param>
        public UserInputCodeParser(Form owner = null)
        {
            _owner = owner;
        }

        public IGetUserCodeDataGatter CodeDataGatter { get; set; }

        /// <summary>
        /// 获取用户识别码
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="desc">描述</param>
        /// <param name="userCodeData">图片数据</param>
        /// <returns></returns>
        public string GetUserCode(string title, string desc, byte[] userCodeData)
        {
            // Blocks the caller until the dialog closes. The dialog runs on a new STA thread, or
            // on the owner's UI thread when the owner needs marshalling, or right here when this
            // is the owner's UI thread.
            string userCode = string.Empty;
            ThreadStart getUserCode = () =>
            {

                var owner = GetOwner();
                MethodInvoker action = () =>
                {
                    var userCodeInputForm = new UserCodeInputForm()
                    {
                        CodeDataGatter = CodeDataGatter
                    };

                    if (owner != null)
                    {
                        userCodeInputForm.Owner = owner;
                    }

                    userCode = userCodeInputForm.GetUserCode(title, desc, userCodeData, owner);
                    userCodeInputForm.Dispose();
                };

                // Invoke runs the dialog on the owner's thread while this worker thread waits for
                // it.
                if (owner == null || !owner.InvokeRequired)
                {
                    action();
                    return;
                }
                owner.Invoke(action);
            };

            // Joining a worker that invokes onto this thread would leave both waiting forever.
            var callerOwner = GetOwner();
            if (callerOwner != null && !callerOwner.InvokeRequired)
            {
                getUserCode();
            }
            else
            {
                var thread = new Thread(getUserCode);
                // Must be set before Start, since Windows Forms dialogs need an STA thread.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            }

            // Empty covers Cancel, timeout and blank input, because the form trims the text.
            if (string.IsNullOrEmpty(userCode))
            {
                throw new ApplicationException("识别码输入错误");
            }

            return userCode;
        }

        /// <summary>
        /// An explicit owner wins. Otherwise this returns the first open form that passes both
        /// checks below, or null.
        /// </summary>
        private Form GetOwner()
        {
            if (_owner != null)
            {
                return _owner;
            }

            var validForms = new List<Form>();
            var forms = Application.OpenForms;
            foreach (Form form in forms)
            {
                if (form != null &&
                    form.GetControlValue<bool>("Created") &&
                    form.GetControlVisible())
                {
                    validForms.Add(form);
                }
            }

            return validForms.Count > 0 ? validForms[0] : null;
        }
    }
}
