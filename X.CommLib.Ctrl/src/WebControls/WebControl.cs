/*
 * Hosts a WebBrowser that fills the control and exposes this control to page script through
 * ObjectForScripting, which needs the class to be COM-visible. Subclasses navigate with InitUrl
 * and override DocumentCompleted, which the browser's completion event forwards to.
 */
using System;
using System.Windows.Forms;

namespace X.CommLib.Ctrl.WebControls
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class WebControl : UserControl
    {
        public WebControl()
        {
            InitializeComponent();

            innerWebBrowser.ObjectForScripting = this;
        }

        protected void InitUrl(Uri uri)
        {
            innerWebBrowser.Navigate(uri);
        }

        protected virtual void DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            
        }

        private void innerWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            DocumentCompleted(sender, e);
        }

        /// <summary>
        /// Throws before any document exists; otherwise passes the name and arguments to the page's
        /// script and returns its result.
        /// </summary>
        public object InvokeScript(string functionName, object[] @params)
        {
            if (innerWebBrowser.Document == null)
            {
                throw new NullReferenceException("文档对象未初始化");
            }

            return innerWebBrowser.Document.InvokeScript(functionName, @params);
        }

        public void MyTestFunction(string title, object param)
        {
            MessageBox.Show(param == null ? string.Empty : param.ToString(), title);
        }
    }
}
