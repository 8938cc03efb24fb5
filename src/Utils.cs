/*
 * Shared helpers for reading Config.ini from the executable's folder. It holds the section and key
 * names, Win32 profile-API imports, a builder for the [Config] settings, a style loader and a
 * dialog helper. Every call reads the file again from disk, and nothing is cached. A missing file,
 * section or key reads as an empty string, so numeric settings fall back to 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.IO;

namespace USB_C_Dock_Firmware_Update_tool
{
    public static class Utils
    {
        #region sections

        /// <summary>
        /// [Config]
        /// </summary>
        public const string ConfigSection = "Config";

        /// <summary>
        /// Prefix that a 1-based index is appended to, giving section names such as "target1".
        /// </summary>
        public const string DefualtTargetSecton = "target";
        #endregion

        #region keys of [Config] Section
        /// <summary>
        /// [Config]
        /// TargetCount=2
        /// </summary>
        public const string TargetCountKey = "TargetCount";

        /// <summary>
        /// 执行升级后显示提示内容
        /// </summary>
        public const string TipsAfterAllUpdatedKey = "TipsAfterAllUpdated";
        /// <summary>
        /// [Config]
        /// AppResourcePath=style\Style.xaml
        /// </summary>
        public const string AppResourcePathKey = "AppResourcePath";
        #endregion

        /// <summary>
        /// Always joined to the executable's folder, never to the current directory.
        /// </summary>
        public const string ConfigFileName = "Config.ini";

        #region keys of [target] Section
        /// <summary>
        /// DisplayName=
        /// </summary>
        public const string DisplayNameKey = "DisplayName";
        
        /// <summary>
        /// DisplayVersion=
        /// </summary>
        public const string DisplayVersionKey = "DisplayVersion";

        /// <summary>
        /// TargetPath=
        /// </summary>
        public const string TargetPathKey = "TargetPath";

        /// <summary>
        /// 升级文件名=
        /// </summary>
        public const string UpdateToolNameKey = "UpdateToolName";

        /// <summary>
        /// 升级参数
        /// </summary>
        public const string TargetParameterKey = "TargetParameter";

        /// <summary>
        /// 升级前提示语
        /// </summary>
        public const string TipsBeforeStartKey = "TipsBeforeStart";

        /// <summary>
        /// 执行命令后等待时间
        /// </summary>
        public const string TiemSpanAfterExecutionKey = "TiemSpanAfterExecution";

        /// <summary>
        /// 校验升级是否成功
        /// </summary>
        public const string ResultCheckTargetKey = "ResultCheckTarget";

        /// <summary>
        /// 校验内容
        /// </summary>
        public const string ResultCheckContentKey = "ResultCheckContent";

        /// <summary>
        /// 升级失败后提示
        /// </summary>
        public const string UpdateErrorTipsKey = "UpdateErrorTips";

        /// <summary>
        /// 升级成功后提示
        /// </summary>
        public const string UpdateOKTipsKey = "UpdateOKTips";

        #endregion

        /// <summary>
        /// 文件不存在提示
        /// </summary>
        public const string strNoFindFileErrorMsg = "not found:{0}";

        #region Func
        /// <summary>
        /// 获取ini中section中整数值
        /// </summary>
        /// <param name="lpAppName">节点名</param>
        /// <param name="lpKeyName">key</param>
        /// <param name="nDefault">默认值</param>
        /// <param name="lpFileName">ini路径</param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName,
        int nDefault, string lpFileName);

        /// <summary>
        /// Uses the default ANSI marshalling, so values come back decoded from the system code page
        /// into the StringBuilder.
        /// </summary>
        [DllImport("kernel32")]
        static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Byte-array overload used to list section names. With a null section, Win32 fills the
        /// buffer with names that each end in a null.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Ansi)]
        static extern uint GetPrivateProfileStringA(
            string section,
            string key,
            string def,
            Byte[] retVal,
            int size,
            string filePath);

        [DllImport("kernel32.dll")]
        static extern int WritePrivateProfileString(string lpAppName, string lpKeyName,string lpString, string lpFileName);

        /// <summary>
        /// 获取升级工具配置信息
        /// </summary>
        /// <returns></returns>
        public static ToolConfig GetToolConfig()
        {
            // Only the [Config] section is read here. The [targetN] sections are read by the
            // update window.
            ToolConfig tc = new ToolConfig();
            string strBasePath = AppDomain.CurrentDomain.BaseDirectory;
            string pathFile = strBasePath + ConfigFileName;
            {
            
                string strCount = Utils.ReadString(ConfigSection, TargetCountKey, pathFile);
                // An empty value gives 0 targets. Text that is not a number throws from
                // Convert.ToInt32.
                tc.TargetCount = string.IsNullOrEmpty(strCount) ? 0 : Convert.ToInt32( strCount);

                tc.AppResourcePath = Utils.ReadString(ConfigSection, AppResourcePathKey, pathFile);

                tc.TipsAfterAllUpdated = Utils.ReadString(ConfigSection, TipsAfterAllUpdatedKey, pathFile);
            }

            return tc;

        }

        /// <summary>
        /// 读取ini文件中所有节点名
        /// </summary>
        /// <param name="iniFilename"></param>
        /// <returns></returns>
        public static List<string> ReadSections(string iniFilename)
        {
            List<string> returnstring = new List<string>();
            // Section names that do not fit in 64 KB are cut off by Win32.
            byte[] buffer = new byte[65536];
            uint bufLen = GetPrivateProfileStringA(null, null, null, buffer, buffer.Length, iniFilename);
            int j = 0;
            // Splits the buffer at each null. For example, "Config\0target1\0\0" with length 15
            // yields "Config" and "target1".
            for (int i = 0; i < bufLen; i++)
            {
                if (buffer[i] == 0)
                {
                    // Decoded with the system's default ANSI code page, to match the ANSI call.
                    returnstring.Add(Encoding.Default.GetString(buffer, j, i - j));
                    j = i + 1;
                }
            }
            return returnstring;
        }



        public static string ReadString(string section, string KeyName, string fileName)
        {
            // Values longer than the 2048-character buffer are cut off. A missing file, section or
            // key returns "", because the default is an empty string.
            StringBuilder temp = new StringBuilder(2048);
            Utils.GetPrivateProfileString(section, KeyName, "", temp, 2048, fileName);
            return temp.ToString();
        }

        /// <summary>
        /// 判断某文件是否存在
        /// </summary>
        /// <returns></returns>
        public static bool IsExistFile(string path,string fileName)
        {
            
            // The path and name are joined without a separator, so path must end with one.
            string strFile = path+fileName;
            return File.Exists(strFile);
        }

        /// <summary>
        /// 加载资源文件
        /// </summary>
        public static void LoadResource()
        {
            // Reads the config again rather than sharing the update window's copy.
            var tc = GetToolConfig();

            string appResourcePath = tc.AppResourcePath;
            if(!string.IsNullOrEmpty(appResourcePath))
            {
                string pathResouce = AppDomain.CurrentDomain.BaseDirectory + appResourcePath;
                // A missing or unset style file leaves the current styles unchanged.
                if(File.Exists(pathResouce))
                {
                    // Replaces the first merged dictionary of the application's resources. That
                    // index throws if no merged dictionary exists yet.
                    ResourceDictionary newStyle = new ResourceDictionary();
                    //设置URI参数路径
                    newStyle.Source = new Uri(pathResouce, UriKind.Absolute);
                    //设置该资源的引用方式为整个Application级别都可以引用
                    Application.Current.Resources.MergedDictionaries[0] = newStyle;
                }


            }

        }
        #endregion

        /// <summary>
        /// dispatcher thead， show error msg.    
        /// </summary>
        /// <param name="msg"></param>
        public static void ShowErrorMsg(string msg)
        {
            // Blocks the caller until the dialog is closed. Unlike UpdateWindow.ShowMsg, it
            // ignores which button was pressed.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ErrorMsgWindow errorMsgWindow = new ErrorMsgWindow();
                errorMsgWindow.txt_msg.Text = msg ;
                errorMsgWindow.ShowDialog();
            }
            );
        }
    }
}
