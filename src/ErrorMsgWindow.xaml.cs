/*
 * Modal message dialog. Confirm closes it with DialogResult true and the close button with false,
 * so code that opened it with ShowDialog can tell which one was pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace USB_C_Dock_Firmware_Update_tool
{
    /// <summary>
    /// ErrorMsgWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ErrorMsgWindow : Window
    {
        public ErrorMsgWindow()
        {
            InitializeComponent();
            
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog is the value ShowDialog
            // hands back to its caller.
            this.DialogResult = true;

            this.Close();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            this.Close();
        }
        
    }
}
