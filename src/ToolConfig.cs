using System.Windows;

namespace USB_C_Dock_Firmware_Update_tool
{
    /// <summary>
    /// Values from the [Config] section of Config.ini. TargetCount is 0 when its key is missing or
    /// empty.
    /// </summary>
    public class ToolConfig
    {
        /// <summary>
        /// 总共有几个部分要升级
        /// </summary>
        public int TargetCount { set; get; }

        /// <summary>
        /// 资源文件存放路径
        /// </summary>
        public string AppResourcePath { set; get; }


        /// <summary>
        /// 成功升级所有固件后显示提示
        /// </summary>
        public string TipsAfterAllUpdated { set; get; }
    }
}
