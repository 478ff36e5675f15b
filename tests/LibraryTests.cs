/*
 * Tests the X.CommLib.Ctrl helpers through their public calls: message boxes sent through a
 * replaceable function, a scanner that finds Chinese text outside comments and writes a CSV
 * report, INI language lookups with fallbacks, log windows and a status bar fed from worker
 * threads, a code-entry dialog and a web control. The window tests build their forms through Ui
 * and start plain threads on purpose, to check that calls made off the UI thread still reach the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ionic.Zip;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Ctrl.Langs;
using X.CommLib.Ctrl.Logs;
using X.CommLib.Ctrl.Updaters;
using X.CommLib.Ctrl.UserCodes;
using X.CommLib.Ctrl.WebControls;
using X.CommLib.Threader;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs of X.CommLib.Ctrl, through its public calls.
    /// </summary>
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// This is a new random folder under the temp path for every test, because xUnit builds a
        /// fresh instance of the class for each test; Write puts every test file here.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LibraryTests()
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// CustomerMessageBoxFunc is static, so it is reset here; otherwise one test's recording
        /// lambda would keep receiving the boxes of later tests. The folder goes recursively,
        /// together with any report written into it.
        /// </summary>
        public void Dispose()
        {
            MessageBoxHelper.CustomerMessageBoxFunc = null;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes the text under the test folder and returns its full path. The name may contain
        /// subfolders, which are created first. Without an encoding argument the file is UTF-8 with
        /// no byte order mark.
        /// </summary>
        private string Write(string name, string text, Encoding encoding = null)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, encoding ?? new UTF8Encoding(false));
            return path;
        }

        [Fact]
        public void MessageBoxesBuildTheirTextAndButtonsAndGoThroughTheCustomerFunction()
        {
            // Each box is recorded as title|message|buttons|icon and answered No, so the
            // assertions check the built text and no window ever opens.
            var boxes = new List<string>();
            MessageBoxHelper.CustomerMessageBoxFunc = (owner, message, title, buttons, icon, button) =>
            {
                boxes.Add($"{title}|{message}|{buttons}|{icon}");
                return DialogResult.No;
            };

            MessageBoxHelper.ShowError("磁盘已满");
            // The message is 301 characters long, one more than the 300 the box is expected to
            // keep. The text should therefore hold 300 x's, then " ..." and a line break, and the
            // box should offer Yes and No.
            MessageBoxHelper.ShowError("保存失败", new Exception(new string('x', 301)));
            // With false as the third argument, the same call is expected to offer only OK and to
            // leave out the prompt that contains 点击.
            MessageBoxHelper.ShowError("保存失败", new Exception("e"), false);
            MessageBoxHelper.ShowInfo("完成");
            // ShowQuestion returns whatever the function returned, here No, and uses Yes/No
            // buttons with the question icon.
            Assert.Equal(DialogResult.No, MessageBoxHelper.ShowQuestion(null, "继续？", "问题"));

            // A plain error gets the title 错误, OK and the error icon, and its message ends in a
            // line break even when there is no exception.
            Assert.Equal($"错误|磁盘已满{Environment.NewLine}|OK|{MessageBoxIcon.Error}", boxes[0]);
            Assert.StartsWith($"保存失败|保存失败。{Environment.NewLine}", boxes[1]);
            Assert.Contains(new string('x', 300) + " ..." + Environment.NewLine, boxes[1]);
            Assert.EndsWith($"|YesNo|{MessageBoxIcon.Error}", boxes[1]);
            Assert.EndsWith($"|OK|{MessageBoxIcon.Error}", boxes[2]);
            Assert.DoesNotContain("点击", boxes[2]);
            Assert.Equal($"提示|完成|OK|{MessageBoxIcon.Information}", boxes[3]);
            Assert.Equal($"问题|继续？|YesNo|{MessageBoxIcon.Question}", boxes[4]);
        }

        [Fact]
        public void ChineseCharScanerFindsChineseOutsideCommentsInGb18030AndUtf8AndWritesItsCsv()
        {
            var gb18030 = Encoding.GetEncoding("GB18030");
            // a.cs, saved as GB18030, has a line comment, a literal on its fourth line, a block
            // comment that ends on its sixth line just before two literals, and an ASCII-only
            // literal. The twenty trailing lines put Chinese only inside comments, so they must
            // add no items.
            Write("a.cs", "class A\n{\n    // 这是一个注释\n    string s = \"中文字符串\";\n    /* 块注释\n       还是注释 */ string t = \"第二个\" + \"第三个\";\n    string u = \"ascii\";\n}\n" + string.Concat(Enumerable.Repeat("// 这是一段用于检测编码的中文注释文字，内容足够长。\n", 20)), gb18030);
            // b.cs sits in a subfolder and is UTF-8 with a byte order mark, so the scan has to
            // recurse and also read a second encoding.
            Write(Path.Combine("sub", "b.cs"), "class B { string s = \"你好\"; }\n", new UTF8Encoding(true));

            var scaner = new ChineseCharScaner();
            var logs = new List<string>();
            // The messages are collected so the test can check that each file's scan is announced
            // in the log.
            scaner.OnLogginEvent += (sender, e) => logs.Add(e.Message);
            var items = scaner.ScanDirectory(folder).ToList();

            // Items carry the bare file name and a 1-based line number. The two literals on the
            // sixth line of a.cs come back as one item joined by " # ". Comments and the ASCII
            // literal give no items.
            Assert.Equal(new[] { "a.cs:4:中文字符串", "a.cs:6:第二个 # 第三个", "b.cs:1:你好" }, items.Select(item => $"{item.SourceFileName}:{item.Line}:{item.ChineseString}"));
            // OriginalLine keeps the whole source line, indentation included.
            Assert.Equal("    string s = \"中文字符串\";", items[0].OriginalLine);
            Assert.Contains(logs, log => log.StartsWith("开始扫描文件："));

            var report = Path.Combine(folder, "report.csv");
            scaner.SaveReportItems(items, report);
            // This saves again to the same path, this time with one item.
            scaner.SaveReportItems(items.Take(1), report);
            // The report is read back with Encoding.Default, the encoding the test expects
            // SaveReportItems to write.
            var lines = File.ReadAllLines(report, Encoding.Default);
            // Four lines are the three rows of the first save plus one row added by the second
            // save, with no header row. So lines[2] is the third item, b.cs.
            Assert.Equal(4, lines.Length);
            // The original line is wrapped in quotes and its inner quotes are doubled, as CSV
            // requires, and the last field is the full path. The doubled braces are only the
            // interpolated string's escapes for { and }.
            Assert.Equal($"b.cs,1,你好,\"class B {{ string s = \"\"你好\"\"; }}\",{items[2].SourceFile}", lines[2]);
        }

        [Fact]
        public void LangManagerFallsBackFromCultureToLanguageToDefaultAndUnescapes()
        {
            // In the file, OnlyZh reads 第一行\n第二行\t\\ with real backslashes.
            Write("zh.ini", "[Strings]\nHello=你好\nOnlyZh=第一行\\n第二行\\t\\\\\n");
            Write("zh-CN.ini", "[Options]\nAUTH=作者\n[Strings]\nHello=简体\nEmpty=\n");
            Write("en.ini", "[Strings]\nOnlyEn=English\n");

            // en.ini is loaded by file name with no fallback of its own, and it becomes the last
            // place the zh-CN manager looks.
            var fallback = LangManager.LoadLangManager("en.ini", null, folder);
            var manager = LangManager.LoadLangManager(new CultureInfo("zh-CN"), fallback, folder);

            // The lookup order is zh-CN.ini, then zh.ini for the same language, then the fallback.
            // Hello comes from zh-CN, OnlyZh from zh and OnlyEn from en.
            Assert.Equal("简体", manager.GetString("Hello"));
            // Traced: \n becomes a line break, \t stays a backslash followed by t, and the doubled
            // backslash becomes one backslash.
            Assert.Equal("第一行\n第二行\\t\\", manager.GetString("OnlyZh"));
            Assert.Equal("English", manager.GetString("OnlyEn"));
            // An empty value in zh-CN.ini still counts as a found key, so it yields an empty
            // string instead of falling through to the next file.
            Assert.Equal(string.Empty, manager.GetString("Empty"));
            // Auth comes from the AUTH key of the [Options] section.
            Assert.Equal("作者", manager.Auth);
            // A key found nowhere in the chain throws an exception rather than returning null.
            Assert.Throws<KeyNotFoundException>(() => manager.GetString("Missing"));
            // There is no zh-TW.ini, so zh.ini for the same language answers.
            Assert.Equal("你好", LangManager.LoadLangManager(new CultureInfo("zh-TW"), fallback, folder).GetString("Hello"));
            // A missing file with no fallback throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => LangManager.LoadLangManager("fr.ini", null, folder));
            // Each .ini file name gives one culture. Sorting by ordinal makes the check
            // independent of the order in which the folder lists its files.
            Assert.Equal(new[] { "en", "zh", "zh-CN" }, LangManager.LoadLangCultureInfos(folder).Select(info => info.Name).OrderBy(name => name, StringComparer.Ordinal));
        }

        [Fact]
        public void LogFromAttacherShowsHidesAndClosesItsLogForm()
        {
            using (var ui = new Ui(() => new Form()))
            {
                // The attacher gets the test form as its owner, and its log form exists from the
                // start.
                var attacher = ui.Get(() => new LogFromAttacher(null, ui.Form));
                var logForm = attacher.LogViewForm;

                // The user's button shows it, on the UI thread; logs may come from any thread.
                ui.Do(attacher.Trigger);
                // Trigger is expected to show the log form.
                Assert.True(Ui.Wait(() => ui.Get(() => logForm.Visible)));
                // AddLogs is called from a plain thread with two entries, the second carrying an
                // exception, so the form has to move the rows onto its own thread.
                new Thread(() => attacher.AddLogs(this, new LoggingEventArgs("第一条", null), new LoggingEventArgs("第二条", new Exception("坏了")))).Start();
                var list = Ui.Field<ListView>(logForm, "logListView");
                Assert.True(Ui.Wait(() => ui.Get(() => list.Items.Count) == 2));
                // The third column of the second row shows the exception's message.
                Assert.Equal("坏了", ui.Get(() => list.Items[1].SubItems[2].Text));

                // The user's close only hides it, and the logs stay.
                ui.Do(() => logForm.Close());
                Assert.False(ui.Get(() => logForm.Visible));
                Assert.False(logForm.IsDisposed);
                ui.Do(attacher.Trigger);
                Assert.True(Ui.Wait(() => ui.Get(() => logForm.Visible)));
                // Trigger toggles: a second call while the form is shown hides it again.
                ui.Do(attacher.Trigger);
                Assert.True(Ui.Wait(() => !ui.Get(() => logForm.Visible)));

                // Closing the owner closes it for real.
                ui.Do(() => ui.Form.Close());
                // Closing the owner disposes the log form.
                Assert.True(logForm.IsDisposed);
            }
        }

        [Fact]
        public void LogStatusBarHelperShowsTheLatestLogAndCopiesThemAll()
        {
            using (var ui = new Ui(() => new Form()))
            {
                // The helper is created off the UI thread and then attached to controls that live
                // on the UI thread.
                var helper = new LogStatusBarHelper();
                Label label = null;
                Button copy = null;
                ui.Do(() =>
                {
                    ui.Form.Controls.Add(label = new Label());
                    ui.Form.Controls.Add(copy = new Button());
                });
                helper.AttachStatusBar(label);
                helper.AttachCopyLogButton(copy);

                // AddLog from a worker thread must still set the label, which in WinForms only the
                // UI thread may touch.
                new Thread(() => helper.AddLog("后台日志")).Start();
                Assert.True(Ui.Wait(() => ui.Get(() => label.Text) == "后台日志"));
                ui.Do(() => helper.AddLog("出错", new Exception("原因")));
                // When a log has an exception, the label shows only the log text.
                Assert.Equal("出错", ui.Get(() => label.Text));

                // Copying puts every log on the clipboard in order, each followed by a line break,
                // with an exception in its ToString form after its log line.
                ui.Do(() => copy.PerformClick());
                var text = ui.Get(() => Clipboard.GetText());
                Assert.Contains("后台日志" + Environment.NewLine, text);
                Assert.Contains("出错" + Environment.NewLine + "System.Exception: 原因", text);

                // After DetachStatusBar, new logs leave the label at its last text.
                helper.DetachStatusBar(label);
                ui.Do(() => helper.AddLog("不再显示"));
                Assert.Equal("出错", ui.Get(() => label.Text));
            }
        }

        [Fact]
        public void UserInputCodeParserReturnsTheTypedCodeAndRefusesAnEmptyOne()
        {
            var image = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pins.json"));
            // answer opens the dialog through a new parser, types the given text, presses OK and
            // returns what GetUserCode gave back, rethrowing any exception from that call.
            Func<string, Form, string> answer = (typed, owner) =>
            {
                var parser = new UserInputCodeParser(owner);
                Func<string> getUserCode = () => parser.GetUserCode("验证码", "请输入图中的字符", image);
                // A parser built with an owner is called on the owner's own thread.
                var task = Task.Run(() => owner == null ? getUserCode() : Ui.OnUiThread(getUserCode));
                Form dialog = null;
                Assert.True(Ui.Wait(() => (dialog = Ui.FindForm(form => form is UserCodeInputForm && form.Visible)) != null));
                // The text box and the button belong to the dialog's thread, so typing and
                // clicking go through dialog.Invoke.
                dialog.Invoke((MethodInvoker)(() =>
                {
                    Assert.Equal("验证码", dialog.Text);
                    Ui.Field<TextBox>(dialog, "usercodeTextBox").Text = typed;
                    Ui.Field<Button>(dialog, "okButton").PerformClick();
                }));
                // GetResult throws the call's own exception rather than an AggregateException,
                // which lets Assert.Throws below see the ApplicationException.
                return task.GetAwaiter().GetResult();
            };

            // Spaces around the typed code are trimmed.
            Assert.Equal("ab12", answer(" ab12 ", null));
            // A code made only of spaces is refused with an ApplicationException, and its message
            // is checked.
            Assert.Equal("识别码输入错误", Assert.Throws<ApplicationException>(() => answer("  ", null)).Message);
            using (var ui = new Ui(() => new Form()))
            {
                Assert.Equal("cd34", answer("cd34", ui.Form));
            }
            // The NotImplementedUserCodeParser throws on any request.
            Assert.Throws<NotImplementedException>(() => NotImplementedUserCodeParser.CreateParser().GetUserCode("t", "d", image));
        }

        [Fact]
        public void WebControlRefusesAScriptBeforeItsDocument()
        {
            using (var ui = new Ui(() => new Form()))
            {
                // The control is built, added and called inside one delegate. Record.Exception
                // catches the exception there so it comes back to the test as a value.
                var error = ui.Get(() =>
                {
                    var control = new WebControl();
                    ui.Form.Controls.Add(control);
                    return Record.Exception(() => control.InvokeScript("f", new object[0]));
                });
                // Calling a script before any document exists is expected to raise
                // NullReferenceException carrying the library's own message.
                Assert.IsType<NullReferenceException>(error);
                Assert.Equal("文档对象未初始化", error.Message);
            }
        }
    }
}
