/*
 * Collects the search settings for a rank search, runs the search on a background worker, shows
 * each batch of rankings found and exports them to a file. Init fills the setting controls from a
 * WorkSetting and then hooks their change events, so each later edit writes all six values back
 * and saves them. The start button both starts and cancels the worker. DoWork reads the control
 * values into a PinRankSearcher and runs it. Found items go both to the report control and to a
 * locked buffer. Export works from a snapshot of that buffer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using X.CommLib.Ctrl.Forms;
using X.CommLib.Logs;
using X.CommLib.Net.Useragnets;
using X.CommLib.Office;
using X.CommLib.Threader;

namespace PinterestRankTool
{
    /// <summary>
    /// Panel that collects the search settings, runs the rank search on a background worker, shows
    /// the rankings found and exports them. Every setting change is saved at once.
    /// </summary>
    public class WorkUserControl : UserControl, IWorkLoggingInterface
    {
        /// <summary>
        /// Read only when a run starts, so a handler assigned later is not seen by a search already
        /// running.
        /// </summary>
        public EventHandler<ProgressChangedEventArgs> OnProgressChanged;

        /// <summary>
        /// Holds every item found in the current run. It is also the lock object, which is why it
        /// is readonly. It is touched from the worker side and the UI thread.
        /// </summary>
        private readonly List<PinRankItem> pinRankItemBuffer;
        /// <summary>
        /// The six controls built by LoadSettingControls. Membership here decides two things: edits
        /// to a control trigger a save, and the control is disabled while a run is in progress.
        /// </summary>
        private readonly Control[] settingControls;

        /// <summary>
        /// Assigned at the end of Init. The save handlers do not read this field; they keep the
        /// setting that was passed to Init.
        /// </summary>
        private WorkSetting workSetting;

        /// <summary>
        /// Owns the two tab items, which are created with it, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private PanelEx panelEx;
        private ComboBoxEx useragentComboBoxEx;
        private LabelX labelX4;
        private ComboBoxEx taskNumberComboBoxEx;
        private LabelX labelX3;
        private ComboBoxEx searchPageComboBoxEx;
        private LabelX labelX2;
        private TextBoxX domainTextBoxX;
        private LabelX labelX1;
        private ButtonX startButtonX;
        private LinkLabel homeLinkLabel;
        private PictureBox homePictureBox;
        private PictureBox helpPictureBox;
        private LinkLabel helpLinkLabel;
        private ButtonX exportButtonX;
        private ContextMenuBar contextMenuBar1;
        private ButtonItem reportMenuButtonItem;
        private ButtonItem visitPinUrlButtonItem;
        private ButtonItem visitOutUrlButtonItem;
        private BackgroundWorker backgroundWorker;
        private RankReportUserControl rankReportUserControl;
        private TabItem tabItem2;
        private TabItem mainTabItem;
        private StringListViewUserControl otherDomainListViewUserControl;
        private StringListViewUserControl keywordListViewUserControl;

        /// <summary>
        /// The buffer is created before any worker exists, so this access needs no lock.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
        public WorkUserControl()
        {
            this.pinRankItemBuffer = new List<PinRankItem>();

            this.InitializeComponent();

            // Must come after InitializeComponent, because the control fields are null before it
            // runs.
            this.settingControls = this.LoadSettingControls();
        }

        /// <summary>
        /// DoWork sends messages here from the worker thread, including the searcher's own log
        /// messages. A handler that touches controls therefore has to marshal to the UI thread
        /// itself.
        /// </summary>
        public event LoggingEventHandler OnLogginEvent;

        /// <summary>
        /// Can be called while a run is still going, and then exports only the items found so far.
        /// The steps are: ask for a path, copy the buffer, write the file, and open the folder only
        /// if the write succeeded.
        /// </summary>
        public void ExportDataToFile()
        {
            // An empty path means no file was chosen, so nothing is exported.
            string filePath = ExportHelper.GetExportFilePath(this);
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // Takes a snapshot under the lock, so the file is written without holding it while a
            // search may keep adding items.
            PinRankItem[] itemBuffer;
            lock (this.pinRankItemBuffer)
            {
                itemBuffer = new PinRankItem[this.pinRankItemBuffer.Count];
                this.pinRankItemBuffer.CopyTo(itemBuffer);
            }

            try
            {
                ExportHelper.ExportToFile(itemBuffer, filePath);
            }
            catch (Exception e)
            {
                // Returns after showing the error, so the export folder is not opened for a file
                // that failed to write.
                MessageBoxHelper.ShowError(this, "导出排名数据失敗", "导出排名数据失敗", e, true);
                return;
            }

            ExportHelper.TryOpenExportFileDirectory(filePath, this);
        }

        /// <summary>
        /// Each call attaches another full set of save handlers. After two calls, every edit saves
        /// twice.
        /// </summary>
        public void Init(WorkSetting setting)
        {
            // Fill the controls before attaching the save handlers, or loading each value would
            // save a half-filled setting.
            this.InitUi(setting);

            this.AttachSaveEvent(setting);

            this.workSetting = setting;

            this.SendLog("初始化操作界面。");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each handler saves the whole setting from every control, not just the one that changed.
        /// For example, typing three characters into the domain box causes three full saves.
        /// </summary>
        private void AttachSaveEvent(WorkSetting setting)
        {
            foreach (Control ctrl in this.settingControls)
            {
                StringListViewUserControl listViewUserControl = ctrl as StringListViewUserControl;
                if (listViewUserControl != null)
                {
                    // List views report changes through their item count rather than TextChanged.
                    listViewUserControl.OnItemNumberChangedEvent += (sender, args) => this.SaveSetings(setting);
                    continue;
                }

                ctrl.TextChanged += (sender, args) => this.SaveSetings(setting);
            }
        }

        /// <summary>
        /// The worker's DoWork handler, started by RunWorkerAsync in StartButtonXClick.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Runs on the worker thread. It re-enables the start button as a stop button.
                this.ChangeRunnStatus(true);

                // Done before the searcher is built, so both the report and a later export hold
                // only this run's items.
                this.ClearRankDatas();

                PinRankSearcher searcher = new PinRankSearcher();
                searcher.OnLogginEvent += (o, args) => this.SendLog(args.Message, args.Error);
                searcher.OnPinRankItemSearchEvent += this.OnPinRankItemSearchEvent;
                searcher.OnProgressChanged += this.OnProgressChanged;

                // The page and task counts become -1 when their boxes hold no number, and the
                // searcher receives that value as is.
                searcher.Domain = this.domainTextBoxX.GetControlText();
                searcher.SearchPage = this.GetNumberComboBoxValue(this.searchPageComboBoxEx);
                searcher.TaskNumber = this.GetNumberComboBoxValue(this.taskNumberComboBoxEx);
                searcher.Useragent = this.GetUseragent();

                // The list contents are read once here. Later edits cannot reach the running
                // search, and the lists are disabled during the run anyway.
                searcher.Keywords = this.keywordListViewUserControl.Items;
                searcher.OtherDomains = this.otherDomainListViewUserControl.Items;

                // The searcher polls this to stop early. A stopped run returns normally, so it
                // completes without an error.
                searcher.NeedStopCallBackFunc = () => this.backgroundWorker.CancellationPending;

                // Blocks the worker thread until the search ends or sees the cancel flag. Items
                // and progress arrive through the handlers attached above while it runs.
                searcher.Run();

                this.SendLog("执行完成。");
            }
            catch (Exception ex)
            {
                this.SendLog("执行失败！" + ex.Message, ex);
                // Rethrown so RunWorkerCompleted receives it in e.Error.
                throw;
            }
            finally
            {
                // Restores the button and settings after success, stop or failure alike.
                this.ChangeRunnStatus(false);
            }
        }

        /// <summary>
        /// Raised on the thread that called RunWorkerAsync, which is the UI thread from the click
        /// handler, so the message boxes can use this control.
        /// </summary>
        private void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Exception error = e.Error;
            // Also taken after a stop, since cancellation is not flagged in DoWork.
            if (error == null)
            {
                MessageBoxHelper.ShowInfo(this, "统计完成", "统计完成");
                return;
            }

            MessageBoxHelper.ShowError(this, "执行失败！", "统计完成", error, true);
        }

        /// <summary>
        /// Switches the one button between its start and stop roles. It also locks or unlocks the
        /// setting controls.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
        private void ChangeRunnStatus(bool isRunning)
        {
            // Marshalled to the UI thread because DoWork calls this from the worker.
            WinFormExtension.Invoke(this, new MethodInvoker(() =>
            {
                // Enabled in both states: this undoes the disable done by the click handler.
                this.startButtonX.Enabled = true;
                // The running label reads "stop fetching" and the idle label "start fetching". The
                // same click handler serves both roles.
                this.startButtonX.Text = isRunning ? "停止取数" : "开始取数";

                // Disabling the controls stops the user from editing settings, and so stops saves,
                // while a search runs.
                Array.ForEach(this.settingControls, ctrl => ctrl.Enabled = !isRunning);
            }));
        }

        /// <summary>
        /// Called from DoWork on the worker thread. The lock keeps the clear apart from any export
        /// snapshot taken on the UI thread.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
        private void ClearRankDatas()
        {
            this.rankReportUserControl.Clear();
            lock (this.pinRankItemBuffer)
            {
                this.pinRankItemBuffer.Clear();
            }
        }

        [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
        private void ExportButtonXClick(object sender, EventArgs e)
        {
            this.ExportDataToFile();
        }

        /// <summary>
        /// For example, the text "3" gives 3, and a drop-down list with nothing selected gives
        /// empty text and so -1.
        /// </summary>
        private int GetNumberComboBoxValue(Control comboBox)
        {
            int value;
            // Returns -1 for text that is not an integer, for example an empty box.
            return int.TryParse(comboBox.GetControlText(), out value) == false ? -1 : value;
        }

        /// <summary>
        /// The box is editable, not a drop-down list. Any text the user types, other than the
        /// random marker, is sent as the identity unchanged.
        /// </summary>
        private string GetUseragent()
        {
            string useragentText = this.useragentComboBoxEx.GetControlText();
            // Empty text or the "随机" entry selects a new random identity for each run.
            if (string.IsNullOrWhiteSpace(useragentText) == false && useragentText.Same("随机", true) == false)
            {
                return useragentText;
            }

            UseragentCreater useragentCreater = new UseragentCreater();
            return useragentCreater.GetRandomUseragent();
        }

        /// <summary>
        /// Clearing first keeps the list from doubling if this runs again. A maxNumber of 0 leaves
        /// the list empty, and a negative one makes Enumerable.Range throw.
        /// </summary>
        private void InitNumberComboBox(ComboBoxEx comboBoxEx, int maxNumber)
        {
            comboBoxEx.Items.Clear();

            // Items 1 to maxNumber, for example 4 gives 1, 2, 3, 4.
            IEnumerable<int> numberEnumerable = Enumerable.Range(1, maxNumber);
            numberEnumerable.ToList().ForEach(number => comboBoxEx.Items.Add(number));
        }

        [SuppressMessage("ReSharper", "PossibleLossOfFraction")]
        private void InitUi(WorkSetting setting)
        {
            this.domainTextBoxX.Text = setting.Domain;
            // Page and task counts are kept as text in the setting and are only parsed into
            // numbers when a run starts.
            this.searchPageComboBoxEx.Text = setting.SearchPage;
            this.taskNumberComboBoxEx.Text = setting.TaskNumber;
            this.SetSelectedUseragent(setting.Useragent);

            this.keywordListViewUserControl.Items = setting.Keywords;
            this.otherDomainListViewUserControl.Items = setting.OtherDomains;
        }

        private void InitUseragentComboBox(ComboBoxEx comboBoxEx)
        {
            comboBoxEx.Items.Clear();

            // The first entry is the random marker that GetUseragent and SetSelectedUseragent
            // check for. It is selected by default below.
            string[] useragentArray =
            {
                "随机",
                "Mozilla/5.0 (iPhone; CPU iPhone OS 10_3 like Mac OS X) AppleWebKit/602.1.50 (KHTML, like Gecko) CriOS/56.0.2924.75 Mobile/14E5239e Safari/602.1",
                "Mozilla/5.0 (iPhone; CPU iPhone OS 10_2_1 like Mac OS X) AppleWebKit/602.4.6 (KHTML, like Gecko) Version/10.0 Mobile/14D27 Safari/602.1",
                "Mozilla/5.0 (iPhone; CPU iPhone OS 10_3_3 like Mac OS X) AppleWebKit/603.3.8 (KHTML, like Gecko) Mobile/14G60 MicroMessenger/6.5.19 NetType/WIFI Language/zh_CN",
                "Mozilla/5.0 (iPhone; CPU iPhone OS 9_3_5 like Mac OS X) AppleWebKit/601.1.46 (KHTML, like Gecko) Mobile/13E233 MicroMessenger/6.5.18 NetType/WIFI Language/zh_CN",
                "Mozilla/5.0 (Linux; U; Android 4.4.4; zh-cn; NX505J Build/KTU84P) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/37.0.0.0 MQQBrowser/6.2 Mobile Safari/537.36",
                "Mozilla/5.0 (Linux; Android 6.0.1; vivo X5V Build/MMB29M; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/62.0.3202.84 Mobile Safari/537.36",
                "Mozilla/5.0 (Linux; Android 5.1.1; LenovoK3 Note Build/LMY47V; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/62.0.3202.84 Mobile Safari/537.36",
                "Mozilla/5.0 (Android; Mobile; rv:29.0) Gecko/29.0 Firefox/29.0"
            };

            // Items.AddRange takes an object array, so the strings are converted to objects first.
            comboBoxEx.Items.AddRange(Array.ConvertAll(useragentArray, useragent => (object)useragent));

            comboBoxEx.SelectedIndex = 0;
        }

        /// <summary>
        /// A new setting has to be added here, in InitUi and in SaveSetings. Otherwise it is either
        /// not saved or not locked during a run.
        /// </summary>
        private Control[] LoadSettingControls()
        {
            return new Control[]
                   {
                       this.domainTextBoxX,
                       this.searchPageComboBoxEx, this.taskNumberComboBoxEx, this.useragentComboBoxEx,
                       this.keywordListViewUserControl, this.otherDomainListViewUserControl,
                   };
        }

        /// <summary>
        /// Called during Run, which runs on the worker thread. The lock keeps these appends apart
        /// from ClearRankDatas and the export snapshot.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentlySynchronizedField")]
        private void OnPinRankItemSearchEvent(object sender, PinRankItemEventArgs e)
        {
            // The export reads only the buffer, so both places must receive the same items.
            this.rankReportUserControl.AddPinRankItems(e.Items);
            lock (this.pinRankItemBuffer)
            {
                this.pinRankItemBuffer.AddRange(e.Items);
            }
        }

        /// <summary>
        /// Shared click handler for the home and help links and their icons. A sender without a
        /// string Tag does nothing.
        /// </summary>
        private void OpenUrlClick(object sender, EventArgs e)
        {
            try
            {
                Control ctrl = sender as Control;
                if (ctrl == null)
                {
                    return;
                }

                // The link labels and pictures share this handler. Each one keeps its target in
                // Tag.
                string url = ctrl.Tag as string;
                if (string.IsNullOrWhiteSpace(url))
                {
                    return;
                }

                // Starts the URL through the shell, which opens it with the default handler for
                // its scheme.
                System.Diagnostics.Process.Start(url);
            }
            catch (Exception ex)
            {
                // The error is shown instead of thrown, so a failed launch does not escape the
                // click event.
                MessageBoxHelper.ShowError(string.Format("发生未知错误。\n\n{0}", ex.Message), ex, true);
            }
        }

        /// <summary>
        /// Reached only through the handlers attached in AttachSaveEvent, so it never runs before
        /// Init.
        /// </summary>
        private void SaveSetings(WorkSetting setting)
        {
            setting.Domain = this.domainTextBoxX.Text;
            setting.SearchPage = this.searchPageComboBoxEx.Text;
            setting.TaskNumber = this.taskNumberComboBoxEx.Text;
            // When the random entry is chosen, the marker text itself is saved.
            // SetSelectedUseragent later shows it again, and GetUseragent treats it as random.
            setting.Useragent = this.useragentComboBoxEx.Text;
            setting.Keywords = this.keywordListViewUserControl.Items;
            setting.OtherDomains = this.otherDomainListViewUserControl.Items;

            setting.Save();
        }

        private void SendLog(string message, Exception exception = null)
        {
            // Copied to a local, so an unsubscribe between the check and the call cannot leave a
            // null delegate.
            LoggingEventHandler handler = this.OnLogginEvent;
            if (handler == null)
            {
                return;
            }

            // The handler runs synchronously on the caller's thread, which is the worker thread
            // during a run.
            handler(this, new LoggingEventArgs(message, exception));
        }

        private void SetSelectedUseragent(string useragent)
        {
            // An unsaved identity falls back to the random entry.
            useragent = string.IsNullOrWhiteSpace(useragent) ? "随机" : useragent;
            // Because the box is editable, a saved identity that is not in the list is still shown
            // as its text.
            this.useragentComboBoxEx.Text = useragent;
        }

        /// <summary>
        /// When the worker is idle, a click starts it. When the worker is busy, a click asks it to
        /// stop.
        /// </summary>
        private void StartButtonXClick(object sender, EventArgs e)
        {
            // Disabled straight away so a second click cannot start or cancel twice.
            // ChangeRunnStatus enables it again.
            this.startButtonX.Enabled = false;

            if (this.backgroundWorker.IsBusy)
            {
                // CancelAsync only sets CancellationPending. The run ends once the searcher next
                // polls NeedStopCallBackFunc, and it then completes as a success.
                this.backgroundWorker.CancelAsync();
                // The button stays disabled until the worker's finally block restores it.
                return;
            }

            // Started from the UI thread, so RunWorkerCompleted is raised back on it.
            this.backgroundWorker.RunWorkerAsync();
        }

        private void WorkUserControlLoad(object sender, EventArgs e)
        {
            // The lists are filled on Load. The drop-down lists only accept text matching a filled
            // item, and this step also resets the identity to index 0. Because of this, the order
            // of Load and Init matters.
            this.InitNumberComboBox(searchPageComboBoxEx, 4);
            // Offers task counts 1 to 5, while the search page box offers 1 to 4.
            this.InitNumberComboBox(taskNumberComboBoxEx, 5);

            // Fills the identity list and selects the random marker as the starting choice.
            this.InitUseragentComboBox(this.useragentComboBoxEx);
        }

        /// <summary>
        /// Builds the layout and wires events: both buttons, the four link targets held in Tag, the
        /// worker's two handlers and Load. WorkerSupportsCancellation is set to true here, which
        /// CancelAsync requires; without it the call throws InvalidOperationException.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WorkUserControl));
            this.panelEx = new PanelEx();
            this.otherDomainListViewUserControl = new StringListViewUserControl();
            this.keywordListViewUserControl = new StringListViewUserControl();
            this.rankReportUserControl = new RankReportUserControl();
            this.contextMenuBar1 = new ContextMenuBar();
            this.reportMenuButtonItem = new ButtonItem();
            this.visitOutUrlButtonItem = new ButtonItem();
            this.visitPinUrlButtonItem = new ButtonItem();
            this.exportButtonX = new ButtonX();
            this.homeLinkLabel = new LinkLabel();
            this.homePictureBox = new PictureBox();
            this.helpPictureBox = new PictureBox();
            this.helpLinkLabel = new LinkLabel();
            this.startButtonX = new ButtonX();
            this.useragentComboBoxEx = new ComboBoxEx();
            this.labelX4 = new LabelX();
            this.taskNumberComboBoxEx = new ComboBoxEx();
            this.labelX3 = new LabelX();
            this.searchPageComboBoxEx = new ComboBoxEx();
            this.labelX2 = new LabelX();
            this.domainTextBoxX = new TextBoxX();
            this.labelX1 = new LabelX();
            this.backgroundWorker = new BackgroundWorker();
            this.tabItem2 = new TabItem(this.components);
            this.mainTabItem = new TabItem(this.components);
            this.panelEx.SuspendLayout();
            ((ISupportInitialize)this.contextMenuBar1).BeginInit();
            ((ISupportInitialize)this.homePictureBox).BeginInit();
            ((ISupportInitialize)this.helpPictureBox).BeginInit();
            this.SuspendLayout();

            // panelEx
            this.panelEx.CanvasColor = SystemColors.Control;
            this.panelEx.ColorSchemeStyle = eDotNetBarStyle.OfficeMobile2014;
            this.panelEx.Controls.Add(this.otherDomainListViewUserControl);
            this.panelEx.Controls.Add(this.keywordListViewUserControl);
            this.panelEx.Controls.Add(this.rankReportUserControl);
            this.panelEx.Controls.Add(this.contextMenuBar1);
            this.panelEx.Controls.Add(this.exportButtonX);
            this.panelEx.Controls.Add(this.homeLinkLabel);
            this.panelEx.Controls.Add(this.homePictureBox);
            this.panelEx.Controls.Add(this.helpPictureBox);
            this.panelEx.Controls.Add(this.helpLinkLabel);
            this.panelEx.Controls.Add(this.startButtonX);
            this.panelEx.Controls.Add(this.useragentComboBoxEx);
            this.panelEx.Controls.Add(this.labelX4);
            this.panelEx.Controls.Add(this.taskNumberComboBoxEx);
            this.panelEx.Controls.Add(this.labelX3);
            this.panelEx.Controls.Add(this.searchPageComboBoxEx);
            this.panelEx.Controls.Add(this.labelX2);
            this.panelEx.Controls.Add(this.domainTextBoxX);
            this.panelEx.Controls.Add(this.labelX1);
            this.panelEx.DisabledBackColor = Color.Empty;
            this.panelEx.Dock = DockStyle.Fill;
            this.panelEx.Location = new Point(0, 0);
            this.panelEx.Margin = new Padding(3, 4, 3, 4);
            this.panelEx.Name = "panelEx";
            this.panelEx.Size = new Size(774, 514);
            this.panelEx.Style.Alignment = StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
            this.panelEx.Style.Border = eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            this.panelEx.TabIndex = 0;

            // otherDomainListViewUserControl
            this.otherDomainListViewUserControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.otherDomainListViewUserControl.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.otherDomainListViewUserControl.Items = new string[0];
            this.otherDomainListViewUserControl.ItemType = "域名";
            this.otherDomainListViewUserControl.Location = new Point(432, 90);
            this.otherDomainListViewUserControl.Margin = new Padding(3, 4, 3, 4);
            this.otherDomainListViewUserControl.Name = "otherDomainListViewUserControl";
            this.otherDomainListViewUserControl.Size = new Size(323, 171);
            this.otherDomainListViewUserControl.TabIndex = 33;
            this.otherDomainListViewUserControl.Title = "其他域名";

            // keywordListViewUserControl
            this.keywordListViewUserControl.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.keywordListViewUserControl.Items = new string[0];
            this.keywordListViewUserControl.ItemType = "关键词";
            this.keywordListViewUserControl.Location = new Point(17, 86);
            this.keywordListViewUserControl.Margin = new Padding(3, 4, 3, 4);
            this.keywordListViewUserControl.Name = "keywordListViewUserControl";
            this.keywordListViewUserControl.Size = new Size(409, 175);
            this.keywordListViewUserControl.TabIndex = 32;
            this.keywordListViewUserControl.Title = "关键词列表";

            // rankReportUserControl
            this.rankReportUserControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rankReportUserControl.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.rankReportUserControl.Location = new Point(14, 269);
            this.rankReportUserControl.Margin = new Padding(3, 4, 3, 4);
            this.rankReportUserControl.Name = "rankReportUserControl";
            this.rankReportUserControl.Size = new Size(660, 228);
            this.rankReportUserControl.TabIndex = 31;

            // contextMenuBar1
            this.contextMenuBar1.AntiAlias = true;
            this.contextMenuBar1.DockSide = eDockSide.Document;
            this.contextMenuBar1.Font = new Font("微软雅黑", 9F);
            this.contextMenuBar1.Items.AddRange(new BaseItem[] { this.reportMenuButtonItem });
            this.contextMenuBar1.Location = new Point(515, 86);
            this.contextMenuBar1.Name = "contextMenuBar1";
            this.contextMenuBar1.Size = new Size(202, 29);
            this.contextMenuBar1.Stretch = true;
            this.contextMenuBar1.Style = eDotNetBarStyle.OfficeMobile2014;
            this.contextMenuBar1.TabIndex = 3;
            this.contextMenuBar1.TabStop = false;
            this.contextMenuBar1.Text = "contextMenuBar1";

            // reportMenuButtonItem
            this.reportMenuButtonItem.AutoExpandOnClick = true;
            this.reportMenuButtonItem.Name = "reportMenuButtonItem";
            this.reportMenuButtonItem.SubItems.AddRange(new BaseItem[] { this.visitOutUrlButtonItem, this.visitPinUrlButtonItem });
            this.reportMenuButtonItem.Text = "报表菜单";

            // visitOutUrlButtonItem
            this.visitOutUrlButtonItem.Name = "visitOutUrlButtonItem";
            this.visitOutUrlButtonItem.Text = "访问外链";

            // visitPinUrlButtonItem
            this.visitPinUrlButtonItem.Name = "visitPinUrlButtonItem";
            this.visitPinUrlButtonItem.Text = "访问Pin";

            // exportButtonX
            this.exportButtonX.AccessibleRole = AccessibleRole.PushButton;
            this.exportButtonX.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.exportButtonX.ColorTable = eButtonColor.OrangeWithBackground;
            this.exportButtonX.Location = new Point(680, 327);
            this.exportButtonX.Name = "exportButtonX";
            this.exportButtonX.Size = new Size(75, 23);
            this.exportButtonX.Style = eDotNetBarStyle.OfficeMobile2014;
            this.exportButtonX.TabIndex = 28;
            this.exportButtonX.Text = "导出数据";
            this.exportButtonX.Click += this.ExportButtonXClick;

            // homeLinkLabel
            this.homeLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.homeLinkLabel.AutoSize = true;
            this.homeLinkLabel.Cursor = Cursors.Hand;
            this.homeLinkLabel.ImageAlign = ContentAlignment.MiddleLeft;
            this.homeLinkLabel.Location = new Point(698, 480);
            this.homeLinkLabel.Name = "homeLinkLabel";
            this.homeLinkLabel.Size = new Size(56, 17);
            this.homeLinkLabel.TabIndex = 27;
            this.homeLinkLabel.TabStop = true;
            this.homeLinkLabel.Tag = "https://www.home.example/";
            this.homeLinkLabel.Text = "软件主页";
            this.homeLinkLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.homeLinkLabel.Click += this.OpenUrlClick;

            // homePictureBox
            this.homePictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.homePictureBox.Cursor = Cursors.Hand;
            this.homePictureBox.Image = (Image)resources.GetObject("homePictureBox.Image");
            this.homePictureBox.Location = new Point(680, 481);
            this.homePictureBox.Name = "homePictureBox";
            this.homePictureBox.Size = new Size(16, 16);
            this.homePictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.homePictureBox.TabIndex = 26;
            this.homePictureBox.TabStop = false;
            this.homePictureBox.Tag = "https://www.home.example/";
            this.homePictureBox.Click += this.OpenUrlClick;

            // helpPictureBox
            this.helpPictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.helpPictureBox.Cursor = Cursors.Hand;
            this.helpPictureBox.Image = (Image)resources.GetObject("helpPictureBox.Image");
            this.helpPictureBox.Location = new Point(680, 450);
            this.helpPictureBox.Name = "helpPictureBox";
            this.helpPictureBox.Size = new Size(16, 16);
            this.helpPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.helpPictureBox.TabIndex = 25;
            this.helpPictureBox.TabStop = false;
            this.helpPictureBox.Tag = "https://www.home.example/help";
            this.helpPictureBox.Click += this.OpenUrlClick;

            // helpLinkLabel
            this.helpLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.helpLinkLabel.AutoSize = true;
            this.helpLinkLabel.Cursor = Cursors.Hand;
            this.helpLinkLabel.ImageAlign = ContentAlignment.MiddleLeft;
            this.helpLinkLabel.Location = new Point(698, 449);
            this.helpLinkLabel.Name = "helpLinkLabel";
            this.helpLinkLabel.Size = new Size(56, 17);
            this.helpLinkLabel.TabIndex = 23;
            this.helpLinkLabel.TabStop = true;
            this.helpLinkLabel.Tag = "https://www.home.example/help";
            this.helpLinkLabel.Text = "使用帮助";
            this.helpLinkLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.helpLinkLabel.Click += this.OpenUrlClick;

            // startButtonX
            this.startButtonX.AccessibleRole = AccessibleRole.PushButton;
            this.startButtonX.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.startButtonX.ColorTable = eButtonColor.OrangeWithBackground;
            this.startButtonX.Location = new Point(680, 298);
            this.startButtonX.Name = "startButtonX";
            this.startButtonX.Size = new Size(75, 23);
            this.startButtonX.Style = eDotNetBarStyle.OfficeMobile2014;
            this.startButtonX.TabIndex = 19;
            this.startButtonX.Text = "开始取数";
            this.startButtonX.Click += this.StartButtonXClick;

            // useragentComboBoxEx
            this.useragentComboBoxEx.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.useragentComboBoxEx.DisplayMember = "Text";
            this.useragentComboBoxEx.DrawMode = DrawMode.OwnerDrawFixed;
            this.useragentComboBoxEx.FormattingEnabled = true;
            this.useragentComboBoxEx.ItemHeight = 17;
            this.useragentComboBoxEx.Location = new Point(515, 55);
            this.useragentComboBoxEx.Name = "useragentComboBoxEx";
            this.useragentComboBoxEx.Size = new Size(240, 23);
            this.useragentComboBoxEx.Style = eDotNetBarStyle.OfficeMobile2014;
            this.useragentComboBoxEx.TabIndex = 7;

            // labelX4
            this.labelX4.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX4.Location = new Point(432, 55);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new Size(86, 23);
            this.labelX4.TabIndex = 6;
            this.labelX4.Text = "浏览器标识：";

            // taskNumberComboBoxEx
            this.taskNumberComboBoxEx.DisplayMember = "Text";
            this.taskNumberComboBoxEx.DrawMode = DrawMode.OwnerDrawFixed;
            this.taskNumberComboBoxEx.DropDownStyle = ComboBoxStyle.DropDownList;
            this.taskNumberComboBoxEx.FormattingEnabled = true;
            this.taskNumberComboBoxEx.ItemHeight = 17;
            this.taskNumberComboBoxEx.Location = new Point(288, 55);
            this.taskNumberComboBoxEx.Name = "taskNumberComboBoxEx";
            this.taskNumberComboBoxEx.Size = new Size(138, 23);
            this.taskNumberComboBoxEx.Style = eDotNetBarStyle.OfficeMobile2014;
            this.taskNumberComboBoxEx.TabIndex = 5;

            // labelX3
            this.labelX3.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX3.Location = new Point(225, 55);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new Size(58, 23);
            this.labelX3.TabIndex = 4;
            this.labelX3.Text = "线程数：";

            // searchPageComboBoxEx
            this.searchPageComboBoxEx.DisplayMember = "Text";
            this.searchPageComboBoxEx.DrawMode = DrawMode.OwnerDrawFixed;
            this.searchPageComboBoxEx.DropDownStyle = ComboBoxStyle.DropDownList;
            this.searchPageComboBoxEx.FormattingEnabled = true;
            this.searchPageComboBoxEx.ItemHeight = 17;
            this.searchPageComboBoxEx.Location = new Point(81, 55);
            this.searchPageComboBoxEx.Name = "searchPageComboBoxEx";
            this.searchPageComboBoxEx.Size = new Size(138, 23);
            this.searchPageComboBoxEx.Style = eDotNetBarStyle.OfficeMobile2014;
            this.searchPageComboBoxEx.TabIndex = 3;

            // labelX2
            this.labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX2.Location = new Point(17, 55);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new Size(58, 23);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "搜索页数：";

            // domainTextBoxX
            this.domainTextBoxX.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.domainTextBoxX.BackColor = Color.White;
            this.domainTextBoxX.Border.Class = "TextBoxBorder";
            this.domainTextBoxX.Border.CornerType = eCornerType.Square;
            this.domainTextBoxX.DisabledBackColor = Color.White;
            this.domainTextBoxX.ForeColor = Color.Black;
            this.domainTextBoxX.Location = new Point(81, 19);
            this.domainTextBoxX.Name = "domainTextBoxX";
            this.domainTextBoxX.PreventEnterBeep = true;
            this.domainTextBoxX.Size = new Size(674, 23);
            this.domainTextBoxX.TabIndex = 1;
            this.domainTextBoxX.WatermarkText = "请输入要统计排名的网站域名";

            // labelX1
            this.labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            this.labelX1.Location = new Point(17, 18);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(58, 23);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "域名：";

            // backgroundWorker
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += this.BackgroundWorkerDoWork;
            this.backgroundWorker.RunWorkerCompleted += this.BackgroundWorkerRunWorkerCompleted;

            // tabItem2
            this.tabItem2.Name = "tabItem2";
            this.tabItem2.Text = "tabItem2";

            // mainTabItem
            this.mainTabItem.Name = "mainTabItem";
            this.mainTabItem.Text = "主界面";

            // WorkUserControl
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Font = new Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "WorkUserControl";
            this.Size = new Size(774, 514);
            this.Load += this.WorkUserControlLoad;
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            ((ISupportInitialize)this.contextMenuBar1).EndInit();
            ((ISupportInitialize)this.homePictureBox).EndInit();
            ((ISupportInitialize)this.helpPictureBox).EndInit();
            this.ResumeLayout(false);
        }
    }
}
