/*
 * Placeholder IUserCodeParser whose GetUserCode always throws NotImplementedException, so any
 * caller that reaches it fails instead of getting a code; CodeDataGatter can be set but is never
 * read here.
 */
using System;

namespace X.CommLib.Ctrl.UserCodes
{
    /// <summary>
    /// 未实现的识别码转换器
    /// </summary>
    public class NotImplementedUserCodeParser : IUserCodeParser
    {

        /// <summary>
        /// Factory that returns a new instance on every call, typed as the interface.
        /// </summary>
        public static IUserCodeParser CreateParser()
        {
            return new NotImplementedUserCodeParser();
        }

        /// <summary>
        /// 获取识别码数据的实现对象
        /// </summary>
        public IGetUserCodeDataGatter CodeDataGatter { get; set; }

        /// <summary>
        /// 通过识别码原始数据获取识别码信息
        /// </summary>
        /// <param name="title">数据引用者标题</param>
        /// <param name="desc">数据引用者描述</param>
        /// <param name="userCodeData">用户识别码原始数据</param>
        /// <returns>用户识别码</returns>
        public string GetUserCode(string title, string desc, byte[] userCodeData)
        {
            throw new NotImplementedException("没有实现识别码的处理");
        }
    }
}
