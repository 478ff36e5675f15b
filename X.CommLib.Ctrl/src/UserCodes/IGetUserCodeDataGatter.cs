using X.CommLib.Logs;

namespace X.CommLib.Ctrl.UserCodes
{
    /// <summary>
    /// 获取验证码数据收集器
    /// </summary>
    public interface IGetUserCodeDataGatter : IWorkLoggingInterface
    {
        /// <summary>
        /// 获取验证码图片数据
        /// </summary>
        /// <returns></returns>
        byte[] GetUserCodeData();
    }
}
