using X.CommLib.Logs;

namespace X.CommLib.Ctrl.Settings
{
    /// <summary>
    /// 配置变更委托
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void SettingChangedEventHandler(object sender, SettingChangedEventArge e);
}
