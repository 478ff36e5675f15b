using System;
using X.CommLib.Logs;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// 系统更新接口 
    /// </summary>
    public interface IUpdater : IWorkLoggingInterface
    {
        /// <summary>
        /// 配置文件所在路径(如http://192.168.1.1/main/{0}/index.xml)
        /// <remarks>注意：如果包含{0}则替换为当前版本号</remarks>
        /// </summary>
        string IndexUrl { get; set; }

        /// <summary>
        /// 远程升级版本更新包目标地址
        /// <remarks>如远程版本1.0.1.3存在，则实际下载目标为{0}/1.0.1.3/{1}_1.0.1.3.package.zip以及{0}/1.0.1.3/{1}_1.0.1.3.package.version</remarks>
        /// <remarks>下载后的更新包存储路径为：{{程序所在路径}}\NewVersion\1.0.1.3</remarks>
        /// </summary>
        string Target { get; set; }

        /// <summary>
        /// 本地版本号，用于设置该值便于在指定版本号的测试场景做更新测试
        /// </summary>
        Version LocalVersion { get; set; }

        /// <summary>
        /// 开始执行升级
        /// </summary>
        /// <returns>升级结果</returns>
        UpdateResult Start();

        /// <summary>
        /// 返回当前任务是否正在执行
        /// </summary>
        bool IsBusy { get; }
    }

}
