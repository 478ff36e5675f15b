/*
 * Drives MainForm as a user would, naming its controls by their field names, and checks the
 * settings file, the keyword list, the search report and its export, and the link handlers. Each
 * test writes a known settings file beside the program before any form opens and deletes it
 * afterwards, so every MainForm starts with the same domain, page count, task count, three
 * keywords and one other domain. Clicks that open a dialog or start long work are posted with
 * BeginInvoke, so the test thread can go on to answer the dialog or wait for the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Newtonsoft.Json.Linq;
using PinterestRankTool;
using PinterestStandIn;
using X.CommLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's jobs, through its main form as Program.Main starts it.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// A single file beside the program is shared by every test. xUnit runs the tests of one
        /// class one after another, so they don't overwrite each other's settings.
        /// </summary>
        private static readonly string SettingPath = Path.Combine(AppPathBase.RunPath, ProductNames.SettingFileName);

        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ProgramTests()
        {
            Directory.CreateDirectory(folder);
            // All values are strings, and the keywords are joined by semicolons.
            File.WriteAllText(SettingPath, "{\"Domain\":\"example.com\",\"SearchPage\":\"3\",\"TaskNumber\":\"2\",\"Keywords\":\"garden;recipe;travel\",\"OtherDomains\":\"other.net\"}");
        }

        public void Dispose()
        {
            File.Delete(SettingPath);
            Directory.Delete(folder, true);
        }

        private static WorkUserControl Panel(Ui ui) => Ui.Field<WorkUserControl>(ui.Form, "workUserControl");

        private static T Part<T>(Ui ui, string name) => Ui.Field<T>(Panel(ui), name);

        private static StringListViewUserControl Keywords(Ui ui) => Part<StringListViewUserControl>(ui, "keywordListViewUserControl");

        /// <summary>
        /// BeginInvoke posts the click and returns at once. A direct call would block the test
        /// thread inside a modal dialog or a long run, and the test could never reach the dialog.
        /// </summary>
        private static void Click(Ui ui, Control owner, string buttonName)
        {
            ui.Form.BeginInvoke((MethodInvoker)Ui.Field<ButtonX>(owner, buttonName).PerformClick);
        }

        [Fact]
        public void StartShowsTheSavedSettings()
        {
            using (var ui = new Ui(() => new MainForm()))
            {
                Assert.Equal("example.com", ui.Get(() => Part<TextBoxX>(ui, "domainTextBoxX").Text));
                Assert.Equal("3", ui.Get(() => Part<ComboBoxEx>(ui, "searchPageComboBoxEx").Text));
                Assert.Equal("2", ui.Get(() => Part<ComboBoxEx>(ui, "taskNumberComboBoxEx").Text));
                // The user agent shows 随机 because the settings file names none.
                Assert.Equal("随机", ui.Get(() => Part<ComboBoxEx>(ui, "useragentComboBoxEx").Text));
                Assert.Equal(new[] { "garden", "recipe", "travel" }, ui.Get(() => Keywords(ui).Items));
                Assert.Equal(new[] { "other.net" }, ui.Get(() => Part<StringListViewUserControl>(ui, "otherDomainListViewUserControl").Items));
                Assert.Equal("初始化操作界面。", ui.Get(() => Ui.Field<Label>(ui.Form, "statusLabel").Text));
            }
        }

        [Fact]
        public void EachChangeIsSavedAndBackAtTheNextStart()
        {
            using (var ui = new Ui(() => new MainForm()))
            {
                ui.Do(() => Part<TextBoxX>(ui, "domainTextBoxX").Text = "shop.example.org");
                // Index 3 is expected to hold the value 4.
                ui.Do(() => Part<ComboBoxEx>(ui, "searchPageComboBoxEx").SelectedIndex = 3);
                // The change is on disk while the form is still open, without any save step.
                Assert.Equal("shop.example.org", (string)JObject.Parse(File.ReadAllText(SettingPath))["Domain"]);
                Assert.Equal("4", (string)JObject.Parse(File.ReadAllText(SettingPath))["SearchPage"]);
            }

            // A second form reads the saved values back.
            using (var ui = new Ui(() => new MainForm()))
            {
                Assert.Equal("shop.example.org", ui.Get(() => Part<TextBoxX>(ui, "domainTextBoxX").Text));
                Assert.Equal("4", ui.Get(() => Part<ComboBoxEx>(ui, "searchPageComboBoxEx").Text));
            }
        }

        [Fact]
        public void KeywordsAreAddedThroughTheDialogThenDeletedAndCleared()
        {
            using (var ui = new Ui(() => new MainForm()))
            {
                var keywords = Keywords(ui);
                Click(ui, keywords, "addItemButtonX");
                Form dialog = null;
                Assert.True(Ui.Wait(() => (dialog = Ui.FindForm(form => form is AddListViewItemForm)) != null));
                Assert.Equal("添加关键词", ui.Get(() => dialog.Text));

                // OK on an empty value is refused and the dialog stays.
                ui.Do(() => Ui.Field<Button>(dialog, "okButton").PerformClick());
                // OK on an empty value shows a box titled 提示 and leaves the dialog open.
                Assert.True(ui.WaitBox("提示"));
                Assert.True(ui.Get(() => dialog.Visible));

                // Spaces around the value are trimmed before the keyword is added and saved.
                ui.Do(() => Ui.Field<TextBox>(dialog, "valueTextBox").Text = " sofa ");
                ui.Do(() => Ui.Field<Button>(dialog, "okButton").PerformClick());
                Assert.True(Ui.Wait(() => ui.Get(() => keywords.Items).Contains("sofa")));
                Assert.Contains("sofa", (string)JObject.Parse(File.ReadAllText(SettingPath))["Keywords"]);

                // Delete the selected row, which is the one just added, once the box is answered Yes.
                ui.Do(() => Ui.Field<ButtonX>(keywords, "deleteItemButtonX").PerformClick());
                Assert.Equal(new[] { "garden", "recipe", "travel" }, ui.Get(() => keywords.Items));

                // Clear after a No keeps all three keywords. After a Yes it empties the list and
                // saves an empty keyword string.
                ui.Answer = DialogResult.No;
                ui.Do(() => Ui.Field<ButtonX>(keywords, "clearItemsButtonX").PerformClick());
                Assert.Equal(3, ui.Get(() => keywords.Items).Length);

                ui.Answer = DialogResult.Yes;
                ui.Do(() => Ui.Field<ButtonX>(keywords, "clearItemsButtonX").PerformClick());
                Assert.Empty(ui.Get(() => keywords.Items));
                Assert.Equal(string.Empty, (string)JObject.Parse(File.ReadAllText(SettingPath))["Keywords"]);

                // On an empty list, clear and delete each show a box instead of acting. The boxes
                // are kept as title|message.
                ui.Do(() => Ui.Field<ButtonX>(keywords, "clearItemsButtonX").PerformClick());
                ui.Do(() => Ui.Field<ButtonX>(keywords, "deleteItemButtonX").PerformClick());
                Assert.Contains("清空提示|没有任何关键词", ui.Boxes);
                Assert.Contains("提示|请先选择需要删除的关键词", ui.Boxes);
            }
        }

        [Fact]
        public void ImportTrimsSkipsBlanksAndIgnoresDuplicatesOfAnyCase()
        {
            var file = Path.Combine(folder, "keywords.txt");
            // Among these lines, Garden matches the saved garden and SOFA matches sofa regardless
            // of case, and two lines are blank. So only sofa and lamp are new.
            File.WriteAllLines(file, new[] { " Garden ", "", "sofa", "  ", "SOFA", "lamp" });

            using (var ui = new Ui(() => new MainForm()))
            {
                Click(ui, Keywords(ui), "importItemsButtonX");
                Ui.AnswerFileDialog(file);
                Assert.True(ui.WaitBox("成功"));

                // The list is expected in alphabetical order, keeping the first spelling, sofa.
                Assert.Equal(new[] { "garden", "lamp", "recipe", "sofa", "travel" }, ui.Get(() => Keywords(ui).Items));
                // The success box counts only the two keywords that were added.
                Assert.Contains("成功|从文件中读取了2个关键词", ui.Boxes);
                Assert.Contains("lamp", (string)JObject.Parse(File.ReadAllText(SettingPath))["Keywords"]);
            }
        }

        [Fact]
        public void SearchFillsTheReportAndTheExportHoldsItsRows()
        {
            var port = Ui.FreePort();
            Environment.SetEnvironmentVariable("PINTEREST_URL", $"http://127.0.0.1:{port}");
            using (var server = new SearchServer(port, Path.Combine(AppPathBase.RunPath, "pins.json")))
            using (var ui = new Ui(() => new MainForm()))
            {
                server.Start();
                Click(ui, Panel(ui), "startButtonX");
                // The failure message carries every box and the status text.
                Assert.True(ui.WaitBox("统计完成", 60), string.Join("\n", ui.Boxes) + ui.Get(() => Ui.Field<Label>(ui.Form, "statusLabel").Text));
                Assert.Equal("执行完成。", ui.Get(() => Ui.Field<Label>(ui.Form, "statusLabel").Text));
                Assert.Equal(100, ui.Get(() => Ui.Field<ProgressBar>(ui.Form, "progressBar").Value));

                var report = Part<RankReportUserControl>(ui, "rankReportUserControl");
                var tabs = Ui.Field<DevComponents.DotNetBar.TabControl>(report, "mainTabControl");
                var strip = ui.Get(() => tabs.Controls.OfType<FlowLayoutPanel>().Single());
                // There is one tab per domain plus 전체. The ordinal sort makes the check
                // independent of the order in which tabs were added.
                Assert.Equal(new[] { "example.com", "other.net", "전체" }, ui.Get(() => strip.Controls.Cast<Control>().Select(tab => tab.Text).OrderBy(text => text, StringComparer.Ordinal).ToArray()));
                // The page must start at or below the strip's bottom edge so the strip does not
                // cover it.
                Assert.True(ui.Get(() => Ui.Field<TabControlPanel>(report, "mainTabControlPanel").Top >= strip.Bottom), "the page lies under the tab strip");

                var list = Ui.Field<ListViewEx>(Ui.Field<PinRankListView>(report, "mainPinRankListView"), "itemListViewEx");
                var rows = ui.Get(() => list.Items.Cast<ListViewItem>().ToArray());
                // Each garden row becomes "rank domain", sorted by rank below. These are the same
                // fourteen hits as three pages in the searcher tests, with ranks from 1 to 23.
                var garden = rows.Where(row => row.SubItems[1].Text == "garden").Select(row => row.SubItems[2].Text + " " + row.SubItems[0].Text).ToArray();
                Assert.Equal(new[] { "1 example.com", "2 other.net", "4 example.com", "7 example.com", "8 other.net", "9 example.com", "10 other.net", "12 example.com", "15 example.com", "16 other.net", "17 example.com", "18 other.net", "20 example.com", "23 example.com" },
                    garden.OrderBy(text => int.Parse(text.Split(' ')[0])));
                // The domain cell is bold only for the main domain.
                Assert.All(rows, row => Assert.Equal(row.SubItems[0].Text == "example.com", row.SubItems[0].Font.Bold));
                // A row is drawn in its own font: each row on screen must be bold for the main domain.
                var shown = ui.Get(() => rows.Where(row => list.ClientRectangle.IntersectsWith(row.Bounds)).ToArray());
                Assert.Contains(shown, row => row.SubItems[0].Text == "example.com");
                Assert.True(Ui.Wait(() => ui.Get(() => shown.All(row => row.Font.Bold == (row.SubItems[0].Text == "example.com")))), "main-domain rows are drawn bold");

                var export = Path.Combine(folder, "ranks.csv");
                Click(ui, Panel(ui), "exportButtonX");
                Ui.AnswerFileDialog(export);
                Assert.True(Ui.Wait(() => File.Exists(export)));
                // The export is finished once the file holds a header plus one line per row.
                Assert.True(Ui.Wait(() => File.ReadAllLines(export).Length == rows.Length + 1));
                var lines = File.ReadAllLines(export);
                Assert.Equal("Domain,Keyword,Index,Url,PinUrl,IdMainDomain", lines[0]);
                // Each row gives Domain, Keyword, Index, Url, PinUrl and IdMainDomain in that
                // order.
                Assert.Contains($"example.com,garden,1,https://example.com/a,http://127.0.0.1:{port}/pin/1001/,True", lines);

                // The UI thread clears the report while a worker adds a new domain's row: both go on.
                var cleared = Task.Run(() => ui.Do(() =>
                {
                    // The worker adds a third.org row while the UI thread sleeps 500 ms, so the
                    // add is still under way when Clear starts.
                    new Thread(() => Ui.Call(report, "AddPinRankItem", "third.org", new PinRankItem { Domain = "third.org", Keyword = "garden", Index = 5 })).Start();
                    Thread.Sleep(500);
                    report.Clear();
                }));
                // Clear must return within the wait; the message says what a hang would mean.
                Assert.True(Ui.Wait(() => cleared.IsCompleted, 10), "Clear waits forever for the worker");
                // The strip is expected to end with the new domain's tab beside 전체, because the
                // worker's add lands after the clear.
                Assert.True(Ui.Wait(() => ui.Get(() => strip.Controls.Cast<Control>().Select(tab => tab.Text).OrderBy(text => text, StringComparer.Ordinal).SequenceEqual(new[] { "third.org", "전체" }))));
            }
            Environment.SetEnvironmentVariable("PINTEREST_URL", null);
        }

        [Fact]
        public void HelpAndHomeLinksOpenTheirAddressesOrSayWhyNot()
        {
            using (var ui = new Ui(() => new MainForm()))
            {
                // No browser here: each click ends in the error box rather than an exception.
                ui.Do(() => Ui.Call(Part<LinkLabel>(ui, "helpLinkLabel"), "OnClick", EventArgs.Empty));
                ui.Do(() => Ui.Call(Part<PictureBox>(ui, "homePictureBox"), "OnClick", EventArgs.Empty));
                // Each link click ends in its own error box.
                Assert.Equal(2, ui.Boxes.Count(box => box.StartsWith("发生未知错误。")));
            }
        }

        [Fact]
        public void ReportMenuCopiesItemInfoAndALinkThatFailsToOpenShowsABox()
        {
            using (var ui = new Ui(() => new Form()))
            {
                PinRankListView listView = null;
                ui.Do(() =>
                {
                    listView = new PinRankListView { Dock = DockStyle.Fill };
                    ui.Form.Controls.Add(listView);
                    // Both links use a scheme that no program handles, so opening either one
                    // fails.
                    listView.AddPinRankItems(new PinRankItem { Domain = "example.com", Keyword = "garden", Index = 3, Url = "no-such-program:x", PinUrl = "no-such-program:y", IdMainDomain = true });
                });
                var list = Ui.Field<ListViewEx>(listView, "itemListViewEx");
                var row = ui.Get(() => list.Items[0].Bounds);

                ui.Do(() =>
                {
                    // The click event carries the point 0,0. The cursor is placed in the middle of
                    // the row so that a handler looking up the item under the cursor finds this
                    // one.
                    Cursor.Position = list.PointToScreen(new System.Drawing.Point(row.X + 5, row.Y + row.Height / 2));
                    Ui.Call(listView, "ItemListViewExMouseClick", list, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                    Ui.Field<ButtonItem>(listView, "copyItemInfoButtonItem").RaiseClick();
                });
                // The expected lines are joined with the platform's line break.
                Assert.Equal("Domain: example.com\r\nKeyword: garden\r\nRank: 3\r\nOut URL: no-such-program:x\r\nPin URL: no-such-program:y".Replace("\r\n", Environment.NewLine),
                    ui.Get(() => Clipboard.GetText()));

                // The menu's open command and a double-click each try a link, and each shows a
                // failure box.
                ui.Do(() => Ui.Field<ButtonItem>(listView, "openPinUrlButtonItem").RaiseClick());
                ui.Do(() => Ui.Call(listView, "ItemListViewExMouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)));
                Assert.Equal(2, ui.Boxes.Count(box => box.StartsWith("打开链接失败！|")));
            }
        }
    }
}
