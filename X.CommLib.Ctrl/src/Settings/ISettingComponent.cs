using System.Windows.Forms;

namespace X.CommLib.Ctrl.Settings
{
    /// <summary>
    /// 配置组件
    /// <remarks>
    /// 配置组件将采用页签的方式显示在配置UI里面
    /// </remarks>
    /// </summary>
    public interface ISettingComponent : ISetting
    {
        ///<summary>
        ///配置模块的根节点,树，List、对象字段等能够显示的都在根节点这里设置，
        ///SettingModule如果不显示树，则必须能过RootNodes.Count = 1(如只有一个实体类)来进行判断是哪种显示方式
        ///返回null则不作显示配置
        ///</summary>
        TreeNode[] RootNodes { get; }

        ///<summary>
        ///配置模块的设置面板，如：指定配置文件，编辑基本配置之类的，返回null则不作显示配置
        ///</summary>
        Control SettingPanel { get; }

        /// <summary>
        /// 初始化配置，这里初始化之后不再调用
        /// </summary>
        void Init();

        /// <summary>
        /// 每次显示UI都进行一次UI初始化
        /// </summary>
        void InitUI();
    }
}
