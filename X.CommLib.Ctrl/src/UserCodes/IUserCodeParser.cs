namespace X.CommLib.Ctrl.UserCodes
{
    /// <summary>
    /// 用户识别码解析器
    /// </summary>
    public interface IUserCodeParser
    {
        /// <summary>
        /// 验证码数据收集器
        /// </summary>
        IGetUserCodeDataGatter CodeDataGatter { get; set; }

        /// <summary>
        /// 获取用户识别码
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="desc">描述</param>
        /// <param name="userCodeData">图片数据</param>
        /// <returns></returns>
        string GetUserCode(string title, string desc, byte[] userCodeData);
    }
}
