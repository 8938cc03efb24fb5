/*
 * Start window. It applies the style dictionary named in Config.ini when it is built, and on Next
 * it opens UpdateWindow and closes itself. It also offers a static helper that appends text to a
 * log file.
 */
using System.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace USB_C_Dock_Firmware_Update_tool
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private string _currentLan = string.Empty;

        public MainWindow()
        {
            
            InitializeComponent();
            // Runs after InitializeComponent, so this window's own resources already exist when
            // the application's first merged dictionary is swapped.
            Utils.LoadResource();
            
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
             
            UpdateWindow updateWindow = new UpdateWindow();
            updateWindow.Show();

            this.Close();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// FileMode.Append creates the file if it is missing and writes at its end. The text is
        /// encoded in the system's default ANSI code page, and no newline is added.
        /// </summary>
        public static void LogWrite(string logname, string strs)
        {
            FileStream fs = new FileStream(logname, FileMode.Append, FileAccess.Write);
            byte[] data = System.Text.Encoding.Default.GetBytes(strs);
            //加写日志文件
            fs.Write(data, 0, data.Length);
            fs.Flush();
            fs.Close();
        }
    }
}
