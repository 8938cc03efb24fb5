/*
 * Holds one firmware target read from a [targetN] section of Config.ini, together with its
 * selection and progress state. DisplayName, Version, IsChioce and UpdateStatus raise
 * PropertyChanged so the bound list box redraws them. This matters because the update loop changes
 * UpdateStatus from a worker thread. Path, CheckTarget, Parameter and the auto-properties raise no
 * notification, because they are only set while the config is loaded.
 */
using System;
using System.ComponentModel;

namespace USB_C_Dock_Firmware_Update_tool
{
    public class FirmwareInfo:INotifyPropertyChanged
    {
        bool _isChoice;
        string _displayName;
        string _path;
        string _version;
        string _checkTarget;
        /// <summary>
        /// Set by the update loop: 0 not started, 1 running, 2 verified by the check file, 3
        /// failed, 4 tool succeeded but no check was configured.
        /// </summary>
        int _updateStatus;
        string _parameter;
        public event PropertyChangedEventHandler PropertyChanged;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        /// <summary>
        /// Folder relative to the executable's folder. The tool name is appended directly, so the
        /// value needs a trailing separator.
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
                OnPropertyChanged("Version");
            }
        }
        /// <summary>
        /// When true, the update loop includes this target. The name string passed to
        /// OnPropertyChanged must match the property name exactly, or bindings to it are not
        /// refreshed.
        /// </summary>
        public bool IsChioce
        {
            get
            {
                return _isChoice;
            }
            set
            {
                _isChoice = value;
                OnPropertyChanged("IsChioce");
            }
        }
        /// <summary>
        /// Relative path of a text file that the tool writes. When empty, the result is not checked
        /// and success ends in status 4 instead of 2.
        /// </summary>
        public string CheckTarget
        {
            get
            {
                return _checkTarget;
            }
            set
            {
                _checkTarget = value;
            }
        }
        public int UpdateStatus
        {
            get
            {
                return _updateStatus;
            }
            set
            {
                _updateStatus = value;
                OnPropertyChanged("UpdateStatus");
            }
        }
        /// <summary>
        /// The null check covers the time before any binding has subscribed, when PropertyChanged
        /// has no handlers.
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
        /// <summary>
        /// Passed unchanged as the command-line arguments of the update tool.
        /// </summary>
        public string Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                _parameter = value;
            }
        }

        /// <summary>
        /// 升级软件名称
        /// </summary>
        public string UpdateToolName { get; set; }

        /// <summary>
        /// 用于校验升级是否成功
        /// </summary>
        public string ResultCheckTarget { get; set; }

        /// <summary>
        /// 校验内容
        /// </summary>
        public string ResultCheckContent { get; set; }

        /// <summary>
        /// 升级失败提示文字(Config.ini 文件中提示文件的存储路径)
        /// </summary>
        public string UpdateErrorTips { get; set; }

        /// <summary>
        /// 升级成功提示文字(Config.ini 文件中提示文件的存储路径)
        /// </summary>
        public string UpdateOKTips { get; set; }

        /// <summary>
        /// 升级执行命令后，会等待X秒
        /// </summary>
        public int TiemSpanAfterExecution { get; set; }

        /// <summary>
        /// 开始升级前提示信息
        /// </summary>
        public string TipsBeforeStart { get; set; }
    }
}
