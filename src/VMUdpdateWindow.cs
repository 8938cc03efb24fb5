/*
 * View model set as UpdateWindow's DataContext. Every set of BtnStart_IsEnabled raises
 * PropertyChanged, even when the value is unchanged, so the bound Start button follows the
 * worker's progress.
 */
using System.ComponentModel;

namespace USB_C_Dock_Firmware_Update_tool
{
    internal class VMUdpdateWindow: INotifyPropertyChanged
    {
        bool _btnStart_IsEnabled;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check covers the time before the window binds, when no handler is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            //进入该方法的参数propertyName一般被赋予一个对象类的属性名
            if (null != PropertyChanged)
            {
                //通知绑定对象该属性已更改
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        public bool BtnStart_IsEnabled
        {
            get
            {
                return _btnStart_IsEnabled;
            }
            set
            {
                _btnStart_IsEnabled = value;
                OnPropertyChanged("BtnStart_IsEnabled");
            }
        }

    }
}
