namespace X.CommLib.Ctrl.Settings
{
    /// <summary>
    /// 配置接口
    /// </summary>
    public interface ISetting
    {
        /// <summary>
        /// 配置是否已经变更
        /// </summary>
        bool HasModified { get; }

        /// <summary>
        /// 保存配置
        /// </summary>
        void SaveSetting();

        /// <summary>
        /// 重置配置
        /// </summary>
        void ResetSetting();

        /// <summary>
        /// 配置变更事件
        /// </summary>
        event SettingChangedEventHandler OnSettingChangedEvent;
    }
}
