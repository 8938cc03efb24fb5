using System.Windows;

namespace USB_C_Dock_Firmware_Update_tool
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
    }
}
