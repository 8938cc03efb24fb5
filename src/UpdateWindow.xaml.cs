/*
 * Drives the update. On Loaded it reads Config.ini from the executable's folder into a ToolConfig
 * and a list of FirmwareInfo, which is bound to the list box. Start runs UpdateDrive on a separate
 * thread. For each checked target not yet running or verified, that thread shows a tips file, runs
 * the target's tool, optionally compares a result file and sets UpdateStatus. The IsUpdate flag is
 * shared between the two threads: a failure or the close button clears it, and the loop stops
 * before the next target. Dialogs are marshalled to the UI thread and block the worker until they
 * are closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace USB_C_Dock_Firmware_Update_tool
{
    /// <summary>
    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        /// <summary>
        /// The executable's folder. Every relative path from the ini (tips, tools, check files) is
        /// appended to it by plain concatenation.
        /// </summary>
        string strBasePath;
        /// <summary>
        /// 要升级的固件
        /// </summary>
        List<FirmwareInfo>  listFWInfos;

        Thread thrUpdate;
        /// <summary>
        /// Set by the worker when it starts. It is cleared by a failed target or by the close
        /// button, and the loop checks it before each target.
        /// </summary>
        bool IsUpdate;//升级线程运行标识
        VMUdpdateWindow _vMUdpdateWindow;
        /// <summary>
        /// Holds whether the last message dialog was confirmed (true) or closed (false).
        /// </summary>
        bool TipsResult;
        ToolConfig tc;

        

        public UpdateWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// GetConfigInfo must run after strBasePath is set, because it builds the config path from
        /// it. It also fills tc and listFWInfos before the list box is bound.
        /// </summary>
        private void InitUpadeWindow()
        {
            strBasePath = AppDomain.CurrentDomain.BaseDirectory;
            
            GetConfigInfo();
            IsUpdate = false;
            _vMUdpdateWindow = new VMUdpdateWindow();
            this.DataContext = _vMUdpdateWindow;
            _vMUdpdateWindow.BtnStart_IsEnabled = true;
            // Clearing ItemsSource first forces the list box to rebuild from the list, since
            // List<T> raises no change notifications of its own.
            listbox_drive.ItemsSource = null;
            listbox_drive.ItemsSource = listFWInfos;
        }

        /// <summary>
        /// 从Config.ini 读取要Update的部分
        /// </summary>
        private void GetFWInfo()
        {
            // The list is created even when TargetCount is 0, so later code sees an empty list
            // rather than null.
            listFWInfos = new List<FirmwareInfo>();
            if(tc.TargetCount>0)
            {
                // Every target below starts with IsChioce true, so the select-all box starts
                // checked to match.
                cb_allCheck.IsChecked = true;
                string pathConfig = strBasePath + Utils.ConfigFileName;
                // Sections are numbered from 1. For example, TargetCount=2 reads [target1] and
                // [target2].
                for(int i=1;i<=tc.TargetCount;i++)
                {
                    string strKey = Utils.DefualtTargetSecton + i;
                    FirmwareInfo firmwareInfo = new FirmwareInfo();
                    firmwareInfo.DisplayName = Utils.ReadString(strKey, Utils.DisplayNameKey, pathConfig);
                    firmwareInfo.CheckTarget = Utils.ReadString(strKey, Utils.ResultCheckTargetKey, pathConfig);
                    firmwareInfo.Path = Utils.ReadString(strKey, Utils.TargetPathKey, pathConfig);
                    firmwareInfo.Version = Utils.ReadString(strKey, Utils.DisplayVersionKey, pathConfig);

                    firmwareInfo.Parameter = Utils.ReadString(strKey, Utils.TargetParameterKey, pathConfig);//升级参数
                    firmwareInfo.TipsBeforeStart = Utils.ReadString(strKey, Utils.TipsBeforeStartKey, pathConfig);

                    string sTime = Utils.ReadString(strKey, Utils.TiemSpanAfterExecutionKey, pathConfig);
                    // A missing value means no wait. Convert.ToInt32 throws on text that is not a
                    // number.
                    firmwareInfo.TiemSpanAfterExecution = string.IsNullOrEmpty(sTime) ? 0 : Convert.ToInt32(sTime);
                    firmwareInfo.UpdateErrorTips = Utils.ReadString(strKey, Utils.UpdateErrorTipsKey, pathConfig);
                    firmwareInfo.UpdateOKTips = Utils.ReadString(strKey, Utils.UpdateOKTipsKey, pathConfig);
                    firmwareInfo.ResultCheckContent = Utils.ReadString(strKey, Utils.ResultCheckContentKey, pathConfig);
                    firmwareInfo.UpdateToolName = Utils.ReadString(strKey, Utils.UpdateToolNameKey, pathConfig);
                    firmwareInfo.IsChioce = true;
                    firmwareInfo.UpdateStatus = 0;

                    // Sections without a DisplayName are skipped, so the list can be shorter than
                    // TargetCount.
                    if(!string.IsNullOrEmpty(firmwareInfo.DisplayName))
                    {
                        listFWInfos.Add(firmwareInfo);
                    }
                }
            }
        }
        /// <summary>
        /// 读取Config.ini内容
        /// </summary>
        private void GetConfigInfo()
        {
            string strConfigFile = strBasePath+Utils.ConfigFileName;
            // If the file is missing, tc and listFWInfos stay null and the window is closed after
            // the message.
            if(File.Exists(strConfigFile))
            {
                tc = Utils.GetToolConfig();
                GetFWInfo();
            }
            else
            {
                ShowMsg(string.Format(Utils.strNoFindFileErrorMsg, strConfigFile));
                this.Close();
            }

        }
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // The worker is not stopped at once. It finishes the current target (tool process,
            // wait and dialogs) and then leaves at the next IsUpdate check.
            if(thrUpdate!=null&&thrUpdate.IsAlive)
            {
                IsUpdate = false;
            }
            this.Close();
        }
        /// <summary>
        /// 开始按钮按下响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_start_Click(object sender, RoutedEventArgs e)
        {
            
            // Disabled before the thread starts so a second click cannot start a second worker.
            // UpdateDrive re-enables it at its end.
            _vMUdpdateWindow.BtnStart_IsEnabled = false;
            thrUpdate = new Thread(UpdateDrive);
            // The apartment state can only be set before Start.
            thrUpdate.SetApartmentState(ApartmentState.STA);
            thrUpdate.Start();
            
        }
        /// <summary>
        /// 执行升级流程
        /// </summary>
        void UpdateDrive()
        {
            // Null when Config.ini was missing at load.
            if(listFWInfos==null)
            {
                return;
            }
            IsUpdate = true;

            bool bSuccess = false;

            foreach (FirmwareInfo fw in listFWInfos)
            {
                if (!IsUpdate)
                    break;

                if(fw.IsChioce)
                {
                    // Targets already running or verified are skipped. Pressing Start again
                    // therefore retries only failed (3), unchecked-result (4) and unstarted
                    // targets.
                    if(fw.UpdateStatus !=1 && fw.UpdateStatus != 2)
                    {
                        //显示固件更新前提示信息
                        ShowTips(fw.TipsBeforeStart);

                        // Set before the tool runs so the list shows the target as in progress
                        // while the worker blocks.
                        fw.UpdateStatus = 1;
                        if (RunBat(fw))
                        {
                            //如果有校验文件，执行校验
                            if (!string.IsNullOrEmpty(fw.CheckTarget))
                            {
                                //校验升级结果
                                if (CheckUpdate(strBasePath + fw.CheckTarget, fw.ResultCheckContent))
                                {
                                    // Only a matching check file gives status 2, which is the
                                    // status the all-done test below requires.
                                    fw.UpdateStatus = 2;
                                    bSuccess = true;
                                }
                                else
                                {
                                    fw.UpdateStatus = 3;
                                    bSuccess = false;
                                    // A failure ends the loop, so later targets keep their old
                                    // status.
                                    IsUpdate = false;
                                }
                            }
                            else//没有校验直接通过
                            {
                                // Counts as success for the tips shown, but not for the all-done
                                // test below. A target without a check file keeps the window open.
                                fw.UpdateStatus = 4;
                                bSuccess = true;
                            }

                        }
                        else
                        {
                            fw.UpdateStatus = 3;
                            bSuccess = false;
                            IsUpdate = false;
                        }

                        // Shown once for each target that ran. The error tips are shown both for a
                        // failed tool run and for a failed check.
                        if (bSuccess)
                        {
                            ShowTips(fw.UpdateOKTips);
                        }
                        else
                        {
                            ShowTips(fw.UpdateErrorTips);
                        }
                    }
                }
            }
            //判断是否全部升级完成
            if (listFWInfos.Count > 0)
            {
                // Every target in the list must be at status 2, including unchecked ones. For
                // example, one unchecked target still at 0 suppresses the final tips.
                bool bCompleted = true;
                foreach (FirmwareInfo firmwareInfo in listFWInfos)
                {
                    if (firmwareInfo.UpdateStatus != 2)
                    {
                        bCompleted = false;
                        break;
                    }

                }

                if (bCompleted)
                {

                    ShowTips(tc.TipsAfterAllUpdated);
                    // The window belongs to the UI thread, so it is closed through its dispatcher
                    // and not from this worker.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Close();
                    }
                   );
                }
            }

            // Reached after success, after failure or after the loop is stopped, so Start becomes
            // available again for a retry.
            _vMUdpdateWindow.BtnStart_IsEnabled = true;
        }
        /// <summary>
        /// 显示相关提示
        /// </summary>
        /// <param name="path"></param>
        public void ShowTips(string path)
        {
            // The path is relative to the executable's folder. An empty setting, a missing file or
            // an empty file shows nothing.
            if (!string.IsNullOrEmpty(path))
            {
                string fileTips = strBasePath + path;
                if (File.Exists(fileTips))
                {
                    string msg = File.ReadAllText(fileTips);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        ShowMsg(msg);
                    }
                }
            }
        }
        /// <summary>
        /// 执行升级命令
        /// </summary>
        /// <param name="fw"></param>
        /// <returns></returns>
        bool RunBat(FirmwareInfo fw)
        {
            if(File.Exists(strBasePath + fw.Path+fw.UpdateToolName))
            {
                Process p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;

                p.StartInfo.FileName = strBasePath + fw.Path + fw.UpdateToolName;
                // The tool runs inside its own folder, so relative paths it uses resolve there.
                p.StartInfo.WorkingDirectory = strBasePath + fw.Path;
                p.StartInfo.Arguments = fw.Parameter;
                p.Start();
                // Blocks the worker with no timeout until the tool exits. Only exit code 0 counts
                // as success.
                p.WaitForExit();
                var ret = p.ExitCode == 0;
                p.Close();

                // The wait happens after every run, whether it succeeded or failed. For example, 5
                // in the ini pauses the worker for 5000 ms.
                Thread.Sleep(fw.TiemSpanAfterExecution * 1000);

                return ret;
            }
            else
            {
                // The message shows the path relative to the executable's folder.
                ShowMsg(string.Format(Utils.strNoFindFileErrorMsg, fw.Path + fw.UpdateToolName));
                return false;
            }
        }
        /// <summary>
        /// 检查升级是否成功
        /// </summary>
        /// <param name="file"></param>
        /// <param name="checkSign"></param>
        /// <returns></returns>
        bool CheckUpdate(string file,string checkSign)
        {
            if(File.Exists(file))
            {
                string strRet = File.ReadAllText(file);
                // The file's contents are trimmed and compared without regard to case, but the
                // expected text is not trimmed. For example, "OK\r\n" in the file matches "ok".
                if (string.Compare(strRet.Trim(), checkSign, true) == 0)
                {
                    return true;
                }
 
            }
            return false;
        }

        /// <summary>
        /// Setup runs on Loaded and not in the constructor, so closing the window on a missing
        /// config happens after it is loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitUpadeWindow();
        }
        /// <summary>
        /// 检查是否运行指定的进程
        /// </summary>
        /// <param name="checkName"></param>
        /// <returns></returns>
        bool CkeckUpdateFW(string checkName)
        {
            // GetProcessesByName expects the process name without its ".exe" extension. The method
            // returns true when at least one process with that name exists.
            if (string.IsNullOrEmpty(checkName))
                return false;
            else
                return Process.GetProcessesByName(checkName).Length == 0 ? false : true;

        }

        public void ShowMsg(string msg)
        {
            // Dispatcher.Invoke runs the dialog on the UI thread and blocks the caller until it is
            // closed, so the worker waits for the user.
            Application.Current.Dispatcher.Invoke(() => {

                ErrorMsgWindow msgWindow = new ErrorMsgWindow();

                msgWindow.txt_msg.Text = msg;
                msgWindow.ShowDialog();

                TipsResult = (bool)msgWindow.DialogResult;

            }

                );
        }

        /// <summary>
        /// Copies the select-all box's state to every target. Each change raises PropertyChanged,
        /// which refreshes that target's checkbox.
        /// </summary>
        private void cb_allCheck_Click(object sender, RoutedEventArgs e)
        {
            if (listFWInfos != null)
            {
                foreach (FirmwareInfo firmwareInfo in listFWInfos)
                {
                    firmwareInfo.IsChioce = (bool)(cb_allCheck.IsChecked);
                }
            }
        }
    }
}
