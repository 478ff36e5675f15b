/*
 * Carries the outcome of an update check and, when an update program is required, launches it with
 * the result's fields encoded as command-line arguments. A default-constructed result means no
 * update. Updater fills in the paths and the Clean list, EnableWait adds the parent-process wait
 * settings, and StartUpdateApp turns everything into an argument string through
 * CommandLineArgParser. ToString gives a multi-line summary of the same fields.
 */
using System.Text;
using System.Diagnostics;
using System.IO;
using X.CommLib.Miscellaneous;
using System;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// 获取升级结果
    /// </summary>
    public class UpdateResult
    {
        /// <summary>
        /// 初始化构造升级结果对象
        /// </summary>
        /// <param name="needUpdate">是否需要更新</param>
        public UpdateResult(bool needUpdate = false)
        {
            NeedUpdate = needUpdate;
        }

        /// <summary>
        /// 是否需要更新
        /// </summary>
        public bool NeedUpdate { get; set; }

        /// <summary>
        /// 需要运行的升级程序
        /// </summary>
        public string RunApp { get; set; }

        /// <summary>
        /// 更新的源目录
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 更新的目标目录
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// 更新后继续运行的程序
        /// </summary>
        public string AfterRunApp { get; set; }

        /// <summary>
        /// 更新后显示的备注文件
        /// </summary>
        public string ReadmePath { get; set; }

        /// <summary>
        /// 更新后显示的更多信息
        /// </summary>
        public string WebLink { get; set; }

        /// <summary>
        /// 需要执行清理的目录或文件
        /// </summary>
        public string[] Clean { get; set; }

        /// <summary>
        /// 需要进行更新
        /// </summary>
        public bool NeedRunUpdateApp
        {
            // An external program is needed only when RunApp is set; NeedUpdate can be true while
            // there is no program to run.
            get { return !string.IsNullOrEmpty(RunApp); }
        }

        /// <summary>
        /// 当升级程序运行的时候等待调用方的进程退出？
        /// </summary>
        public bool WaitParentExit { get; set; }

        /// <summary>
        /// 需要等待的调用方的进程ID
        /// </summary>
        public int ParentProcessId { get; set; }

        /// <summary>
        /// 等待退出最大等待时间
        /// </summary>
        public int WaitParentExitTimeOut { get; set; }

        /// <summary>
        /// 开启等待标志
        /// </summary>
        /// <remarks>默认等待调用方当前进程退出</remarks>
        /// <param name="parentId">调用方进程Id</param>
        /// <param name="waitTime">等待时间（秒数）</param>
        public void EnableWait(int parentId = 0, int waitTime = 15)
        {
            // Zero stands for the current process, so callers normally pass nothing and the
            // launched updater waits for the caller to exit. For example, EnableWait() sets the
            // current process id and a 15-second timeout.
            if (parentId == 0)
                parentId = Process.GetCurrentProcess().Id;

            WaitParentExit = true;
            ParentProcessId = parentId;
            WaitParentExitTimeOut = waitTime;
        }

        /// <summary>
        /// 使用描述性语言生成升级结果描述性描述
        /// </summary>
        /// <returns>返回描述性内容</returns>
        public override string ToString()
        {
            // A result that needs no update reports only that fact and ignores all its other
            // fields.
            if (!NeedUpdate)
                return "不需要升级";

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("升级程序：{0}", RunApp));
            builder.AppendLine(string.Format("源目录：{0}", Source));
            builder.AppendLine(string.Format("目标目录：{0}", Target));
            builder.AppendLine(string.Format("升级后运行：{0}", AfterRunApp));
            builder.AppendLine(string.Format("说明文件路径：{0}", ReadmePath));
            builder.AppendLine(string.Format("web链接：{0}", WebLink));
            builder.AppendLine(string.Format("清理文件：{0}", string.Join("; ", Clean)));

            // The wait settings are listed only after EnableWait has set the flag.
            if (WaitParentExit)
            {
                builder.AppendLine("等待调用进程退出");
                builder.AppendLine(string.Format("  调用者id：{0}", ParentProcessId));
                builder.AppendLine(string.Format("  等待：{0}秒", WaitParentExitTimeOut));
            }

            return builder.ToString();
        }

        /// <summary>
        /// 启动升级程序
        /// </summary>
        public void StartUpdateApp()
        {
            // Throws rather than returning when no program is defined, so callers check
            // NeedRunUpdateApp first.
            if (!NeedRunUpdateApp)
                throw new ApplicationException("没有定义更新程序");

            // RunApp is checked exactly as given; a relative path resolves against the current
            // working directory.
            if (!File.Exists(RunApp))
                throw new FileNotFoundException("更新程序不存在", RunApp);

            // Process.Start returns without waiting, so the update program runs alongside this
            // process.
            var args = GetStartArguments();
            Process.Start(RunApp, args);
        }

        /// <summary>
        /// Every path field is always passed, even when empty, so the update program always
        /// receives the same set of keys; the three wait keys are added only when WaitParentExit is
        /// set.
        /// </summary>
        private string GetStartArguments()
        {
            var parser = new CommandLineArgParser();
            AddStartParam(parser, "Source", Source);
            AddStartParam(parser, "Target", Target);
            AddStartParam(parser, "AfterRunApp", AfterRunApp);
            AddStartParam(parser, "ReadmePath", ReadmePath);
            AddStartParam(parser, "WebLink", WebLink);
            AddStartParam(parser, "Clean", Clean);

            if (WaitParentExit)
            {
                parser.AddArg("WaitParentExit", WaitParentExit);
                parser.AddArg("ParentProcessId", ParentProcessId);
                parser.AddArg("WaitParentExitTimeOut", WaitParentExitTimeOut);
            }

            return parser.ArgString;
        }

        /// <summary>
        /// Joins several values with '; ' into one argument; for example, Clean {'a','b'} becomes
        /// 'a; b'. A null array, as from an unset Clean, becomes an empty string, and a single
        /// string is passed as a one-element array.
        /// </summary>
        private void AddStartParam(CommandLineArgParser parser, string key, params string[] values)
        {
            if (values == null)
                values = new string[0];

            var valueStr = string.Join("; ", values);
            parser.AddArgs(key, valueStr);
        }

    }
}
