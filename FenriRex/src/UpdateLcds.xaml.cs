/*
 * Runs a firmware-update window for USB LCD modules with product id 0xA018 or 0xA019. On load it
 * checks that such a module is attached and reads the target version from the first file in the
 * FW\Lcd folder beside the executable. Check Update may first stop two Windows services and kill a
 * companion process. It then scans the modules, builds one row per module comparing its reported
 * version with the target, and binds the rows to the grid. Update sends the firmware file to each
 * updatable row on a worker thread, logs progress to the list box, rescans, and offers to start
 * the services again; the scanned device list and rows are shared through fields.
 */
using slv3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace FenriRex
{
    /// <summary>
    /// UpdateLcds.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateLcds : Window
    {
        #region 多语言

        /// <summary>
        /// Message texts picked by UI language in the constructor and read by index everywhere, so
        /// both language arrays must keep the same order and length (32 entries, index 31 being the
        /// restart button label).
        /// </summary>
        private string[] msgArr;
        /// <summary>
        /// Button labels: index 0 is check, index 1 is the per-device update prefix written to the
        /// log, index 2 is update all.
        /// </summary>
        private string[] btnContentArr;
        private bool isZh = false;

        #endregion

        /// <summary>
        /// Target firmware version parsed by CheckFW from the firmware file name. It stays 0 when
        /// no file exists or the name has fewer than five underscore-separated parts; then no
        /// device version is lower, so no row becomes updatable.
        /// </summary>
        private int LCDLastedVer = 0;
        /// <summary>
        /// Full path of the firmware file that btnUpdate_Click sends to each device.
        /// </summary>
        private string LcdFWname = "";

        /// <summary>
        /// Rows from the last scan, bound to the grid and read by btnUpdate_Click; null when the
        /// scan found no module.
        /// </summary>
        private List<FlexLcdVo> CurDataLst = null;
        /// <summary>
        /// Device handles kept across scans: GetFlexLcds reuses them once filled, and
        /// Window_Closing closes them.
        /// </summary>
        private List<WinUsb> FlexLcds = new List<WinUsb>();

        public UpdateLcds()
        {
            InitializeComponent();
            //多語言判斷
            isZh = IsZh();
            // The trailing number on each entry is the index the code uses; the English array
            // below lines up entry by entry.
            string[] arrZh = new string[]
            {
                "未偵測到可更新裝置，請確認裝置已正確連接後再試一次。",//0
                "韌體更新",//1
                "進行韌體更新檢查前，需要先關閉 L-Connect。\n是否繼續？",//2
                "是",//3
                "否",//4
                "正在關閉 L-Connect…",//5
                "L-Connect 已成功關閉。\n正在掃描可更新裝置。",//6
                "確定",//7
                "所有裝置已為最新韌體版本。",//8
                "韌體更新警告",//9
                "即將開始進行韌體更新。\n更新期間請勿：\n• 拔除任何裝置\n• 關閉電腦電源\n• 關閉更新工具\n否則可能導致裝置無法正常運作。",//10
                "開始更新",//11
                "取消",//12
                "韌體更新進行中，請勿拔除裝置或關閉電源。",//13
                "韌體更新完成。",//14
                "是否立即重新啟動 L-Connect？",//15
                "韌體更新完成，但部分裝置更新失敗。",//16
                "請檢查裝置連線狀態後重新嘗試。",//17
                "重試失敗裝置",//18
                "關閉",//19
                "韌體更新失敗。\n請確認裝置連接狀態後再試一次。",//20
                "重新嘗試",//21
                "L-Connect 已成功重新啟動。",//22
                "偵測到未完成的韌體更新。\n是否進行裝置修復？",//23
                "修復裝置",//24
                "重新更新",//25
                "不支援韌體降版（Downgrade）。",//26
                "可更新",//27
                "已為最新版本",//28
                "所有韌體更新完成。",//29
                "未找到最新固件",//30
                "重启L3"//31
            };
            string[] arrEn = new string[]
            {
                "No compatible device detected. Please ensure the device is properly connected and try again.",
                "Firmware Update",
                "To check for firmware updates, L-Connect needs to be closed.\nDo you want to continue?",
                "Yes",
                "No",
                "Closing L-Connect…",
                "L-Connect has been successfully closed.\nScanning devices for available firmware updates.",
                "OK",
                "All connected devices are already running the latest firmware version.",
                "Firmware Update Warning",
                "Firmware update is about to begin.\nDuring the update process, please do not:\n• Disconnect any device\n• Power off your system\n• Close the update tool\nDoing so may cause the device to malfunction.",
                "Start Update",
                "Cancel",
                "Firmware update in progress. Please do not disconnect any device or power off the system.",
                "Firmware update completed successfully.",
                "Would you like to restart L-Connect now?",
                "Firmware update completed with errors.",
                "Please check the device connection and try again.",
                "Retry Failed",
                "Close",
                "Firmware update failed.\nPlease verify the device connection and try again.",
                "Retry",
                "L-Connect has been restarted successfully.",
                "An incomplete firmware update has been detected.\nWould you like to recover the device?",
                "Recover Device",
                "Retry Update",
                "Firmware downgrade is not supported.",
                "Update available",
                "Already up to date",
                "All Firmware update completed successfully.",
                "Unable to find the latest firmware.",
                "restart L-Connect"
            };

            string[] arrBtnZh = new string[3] { "檢查更新", "更新", "全部更新" };
            string[] arrBtnEn = new string[3] { "Check Update", "Update", "Update All" };

            // The language is chosen once here, so a culture change while the window is open has
            // no effect.
            msgArr = isZh ? arrZh : arrEn;
            btnContentArr = isZh ? arrBtnZh : arrBtnEn;

            //初始化
            btnCheckUpdate.Content = btnContentArr[0];
            // This button updates every updatable row at once, hence the update-all label rather
            // than index 1.
            btnUpdate.Content = btnContentArr[2];
            btnRebootL3.Content = msgArr[31];
        }

        public static bool IsZh()
        {
            // Names such as zh-TW or zh-CN both start with zh and select Chinese; every other
            // culture selects English.
            if (System.Globalization.CultureInfo.CurrentUICulture.Name.StartsWith("zh")) return true;
            else return false;
        }

        /// <summary>
        /// 檢查更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCheckUpdate_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears the old rows so the grid does not show stale versions while the scan runs.
            dgLst.ItemsSource = null;
            // The services only need stopping when the companion process is running; otherwise the
            // scan starts at once.
            if (hasl3())
            {
                var result = MessageBox.Show(this, msgArr[2], msgArr[1], MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    lbUpdateInfo.Items.Add(msgArr[5]);
                    Task.Run(() =>
                    {
                        // The watcher service is stopped first, and because of && the main service
                        // is only stopped if that succeeded; if either fails, no scan happens.
                        // Each stop can block for up to 20 seconds, which is why this runs on a
                        // worker task.
                        if (StopService("LConnectServiceWatcher", true) && StopService("LConnectService", true))
                        {
                            // After both services stop, any remaining process under the default
                            // name is killed and awaited; the result is ignored.
                            KillProcess();
                            this.Dispatcher.Invoke(() =>
                            {
                                lbUpdateInfo.Items.Add(msgArr[6]);
                            });
                            // ScanListAsync routes all of its UI work through the Dispatcher, so
                            // it can be started from this worker thread.
                            ScanListAsync();
                        }
                    });
                }
            }
            else
            {
                Task.Run(() =>
                {
                    ScanListAsync();
                });
            }
        }

        /// <summary>
        /// 扫描设备
        /// </summary>
        private async Task ScanListAsync()
        {
            //scan
            CheckFW();

            await Task.Delay(TimeSpan.FromMilliseconds(500));
            // GetLst does the USB queries, so when started from Task.Run this work stays off the
            // UI thread.
            List<FlexLcdVo> lst = GetLst();
            //UI提示用户
            this.Dispatcher.Invoke(() =>
            {
                dgLst.ItemsSource = null;
                dgLst.ItemsSource = lst;
                CurDataLst = lst;
                if (lst != null)
                {
                    // One updatable row is enough to enable the update button; otherwise the
                    // button is disabled and the user is offered a service restart.
                    if (lst.Any(o => o.canUpdate))
                    {
                        btnUpdate.IsEnabled = true;
                    }
                    else
                    {
                        btnUpdate.IsEnabled = false;
                        MessageBoxResult ret1 = MessageBoxResult.No;
                        // A separate task waits one second and then shows the prompt through
                        // Invoke, which blocks that task until the user answers, so ret1 holds the
                        // answer when it is read.
                        Task.Run(() =>
                        {
                            System.Threading.Thread.Sleep(1000);
                            this.Dispatcher.Invoke(() =>
                            {
                                ret1 = MessageBox.Show(this, msgArr[8] + msgArr[15], "", MessageBoxButton.YesNo);
                            });
                            if (ret1 == MessageBoxResult.Yes)
                            {
                                // With isStop false each service is started, watcher first, and
                                // the main service only if the watcher reached Running or
                                // StartPending.
                                if (StopService("LConnectServiceWatcher", false) && StopService("LConnectService", false))
                                {
                                    Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        lbUpdateInfo.Items.Add(msgArr[22]);
                                    }));
                                }
                            }
                        });
                    }
                }
                //检查完成,都可重新更新
                btnCheckUpdate.IsEnabled = true;
            });
        }

        /// <summary>
        /// 获取界面所需数据
        /// </summary>
        /// <returns></returns>
        private List<FlexLcdVo> GetLst()
        {
            // Refreshes the shared device list; the rows below hold references to these same
            // handles.
            FlexLcds = GetFlexLcds();
            if (FlexLcds != null && FlexLcds.Count > 0)
            {
                List<FlexLcdVo> lst = new List<FlexLcdVo>();

                //重新显示
                int i = 1;
                foreach (var usb in FlexLcds)
                {
                    // The version is the text after the last underscore: a Ver of "X_Y_12" gives
                    // 12, and a Ver without an underscore is parsed whole.
                    string[] splitVer = usb.Ver.Split('_');
                    int ver = int.Parse(splitVer[splitVer.Length - 1]);

                    FlexLcdVo vo = new FlexLcdVo
                    {
                        CurVersion = ver,
                        FlexWinUsb = usb
                    };
                    // Names are numbered from 1 in scan order; the second module with serial ABC
                    // becomes "Lcd2(ABC)".
                    vo.DeviceName = "Lcd" + i + "(" + usb.SN + ")";
                    vo.LastVersion = LCDLastedVer;

                    // Only a strictly lower version is updatable. Equal or higher gets the
                    // up-to-date status, so a downgrade is never offered.
                    if (ver < LCDLastedVer)
                    {
                        vo.Status = msgArr[27];
                        vo.canUpdate = true;
                    }
                    else
                    {
                        vo.Status = msgArr[28];
                        vo.canUpdate = false;
                    }

                    i++;
                    lst.Add(vo);
                }
                return lst;
            }
            return null;
        }

        /// <summary>
        /// 扫描有效LCD设备
        /// </summary>
        /// <returns></returns>
        private List<WinUsb> GetFlexLcds()
        {
            //找到的USB
            if (FlexLcds != null && FlexLcds.Count > 0)
            {
                // Once devices are cached, nothing is enumerated again and only their versions are
                // re-read, so modules attached later are not added by this path.
                for (int i = 0; i < FlexLcds.Count; i++)
                {
                    // GetTlv3Ver is given an empty callback; GetLst then reads usb.Ver from the
                    // same object.
                    FlexLcds[i].GetTlv3Ver(_ => { });
                }
                return FlexLcds;
            }
            List<WinUsb> winUsbLst = new List<WinUsb>();
            var devices = WinUsb.GetAllDeviceTest();
            //有设备
            if (devices.Count > 0)
            {
                // Keeps only the two LCD product ids, the same filter that hasDevices uses.
                var lst = devices.Where(o => o.Pid == 0XA018 || o.Pid == 0XA019).ToList();
                for (int i = 0; i < lst.Count; i++)
                {
                    WinUsb slvUsb = new WinUsb(lst[i]);
                    slvUsb.GetTlv3Ver(_ => { });
                    winUsbLst.Add(slvUsb);
                }
                return winUsbLst;
            }
            // Null when nothing is enumerated. When devices exist but none match, an empty list is
            // returned instead; GetLst treats both cases the same and returns null.
            return null;
        }

        /// <summary>
        /// 判断是否有设备连接
        /// </summary>
        /// <returns></returns>
        private bool hasDevices()
        {
            // Enumerates LibUsbDotNet's registry of attached devices; only WinUSB registry entries
            // are examined.
            foreach (var usbRegistry in UsbDevice.AllDevices)
            {
                try
                {
                    // The as-cast yields null for other registry types, which are skipped.
                    var reg = usbRegistry as LibUsbDotNet.WinUsb.WinUsbRegistry;
                    if (reg == null) continue;
                    // The same two product ids as the scan in GetFlexLcds: only the LCD modules.
                    if (reg != null && (reg.Pid == 0XA018 || reg.Pid == 0XA019)) { return true; }
                }
                catch (Exception exception)
                {
                    // A failing entry is logged and skipped so the remaining devices are still
                    // checked.
                    Console.WriteLine(exception.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no module attached, both buttons stay disabled for the life of the window;
            // nothing here rechecks.
            if (!hasDevices())
            {
                MessageBox.Show(this, msgArr[0], "", MessageBoxButton.OK, MessageBoxImage.Warning);
                btnCheckUpdate.IsEnabled = false;
                btnUpdate.IsEnabled = false;
            }
            else
            {
                CheckFW();
                // Zero means no firmware file gave a version, so no scan could mark a device
                // updatable.
                if (LCDLastedVer == 0)
                {
                    MessageBox.Show(msgArr[30], "", MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// 确认固件信息
        /// </summary> 
        private void CheckFW()
        {
            // 获取应用程序所在的目录路径
            string appDirectory = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FW", "Lcd");

            // 检查目录是否存在
            if (System.IO.Directory.Exists(appDirectory))
            {
                // 获取目录中的所有文件
                string[] files = System.IO.Directory.GetFiles(appDirectory);
                // Only the first file returned is used. For "a_b_c_d_15.bin" the lowercase name
                // splits into a, b, c, d, 15, and index 4 gives 15. LcdFWname is set even when the
                // name is too short to yield a version.
                if (files.Length != 0)
                {
                    string flname = System.IO.Path.GetFileNameWithoutExtension(files[0]);
                    string[] fl = flname.ToLower().Split('_');
                    if (fl.Length > 4)
                    {
                        LCDLastedVer = int.Parse(fl[4]);
                    }
                    LcdFWname = files[0];
                }
            }
        }

        /// <summary>
        /// 启动或关闭LinkConnect服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="isStop"></param>
        /// <returns></returns>
        private bool StopService(string serviceName, bool isStop = true)
        {
            try
            {
                // isStop true stops the service and false starts it; a missing service or a
                // WaitForStatus timeout throws and ends in the catch below.
                using (ServiceController controller = new ServiceController(serviceName))
                {
                    if (isStop)
                    {
                        // A service that is already stopped or stopping is left alone and reported
                        // as success below.
                        if (controller.Status != ServiceControllerStatus.Stopped && controller.Status != ServiceControllerStatus.StopPending)
                        {
                            // 停止服务
                            controller.Stop();

                            // 等待服务停止
                            controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                            // A second stop and wait is tried if the status still shows neither
                            // stopped nor stopping.
                            if (controller.Status != ServiceControllerStatus.Stopped && controller.Status != ServiceControllerStatus.StopPending)
                            {
                                // 停止服务
                                controller.Stop();

                                // 等待服务停止
                                controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                            }
                        }
                        // StopPending counts as success, so true does not guarantee the service
                        // has fully stopped.
                        if (controller.Status == ServiceControllerStatus.Stopped || controller.Status == ServiceControllerStatus.StopPending)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (controller.Status != ServiceControllerStatus.Running && controller.Status != ServiceControllerStatus.StartPending)
                        {
                            // 启动服务
                            controller.Start();

                            // 等待服务启动
                            controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                            // A second start and wait is tried if the status still shows neither
                            // running nor starting.
                            if (controller.Status != ServiceControllerStatus.Running && controller.Status != ServiceControllerStatus.StartPending)
                            {
                                // 启动服务
                                controller.Start();

                                // 等待服务启动
                                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));
                            }
                        }
                        // StartPending counts as success, just as StopPending does for stopping.
                        if (controller.Status == ServiceControllerStatus.Running || controller.Status == ServiceControllerStatus.StartPending)
                        {
                            return true;
                        }
                    }
                }
                // Reached when the service never got to the wanted state on either attempt.
                return false;
            }
            catch (Exception)
            {
                // The text says "Stop" even when a start failed, because both directions share
                // this handler. The caller can be a worker thread, so the message is shown on the
                // window's thread.
                Dispatcher.Invoke(() => MessageBox.Show(this, "Stop " + serviceName + " Fail!"));
                return false;
            }
        }

        /// <summary>
        /// 是否已启动LinkConnect服务
        /// </summary>
        /// <returns></returns>
        public static bool hasl3(string appName = "L-Connect-Service")
        {
            try
            {
                // The lookup is by process name without extension; any failure is reported as not
                // running, which makes the caller skip the service stop.
                var processes = System.Diagnostics.Process.GetProcessesByName(appName);
                return processes.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 启动升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Nothing starts until the user confirms the warning.
            var updateResult = MessageBox.Show(this, msgArr[10], msgArr[9], MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            if (updateResult == MessageBoxResult.OK)
            {
                // Both buttons stay disabled during the update. ScanListAsync re-enables check,
                // and re-enables update only if a rescan finds updatable rows.
                btnCheckUpdate.IsEnabled = false;
                btnUpdate.IsEnabled = false;
                // A lazy query over the rows of the last scan, enumerated on the worker thread
                // below.
                var updateLst = CurDataLst.Where(o => o.canUpdate);
                Task.Run(() =>
                {
                    bool hasSomeFailed = false;
                    // Devices are updated one at a time in row order, and a failure does not stop
                    // the rest.
                    foreach (var flexLcdVo in updateLst)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() => { lbUpdateInfo.Items.Add(btnContentArr[1] + " " + flexLcdVo.DeviceName); }));
                        // Sends the firmware file to the device path "/usr/data/update.app"; the
                        // returned bool decides the logged outcome.
                        if (flexLcdVo.FlexWinUsb.UpdateFileFlex(LcdFWname, "/usr/data/update.app"))
                        {
                            this.Dispatcher.BeginInvoke(new Action(() => { lbUpdateInfo.Items.Add(flexLcdVo.DeviceName + " " + msgArr[14]); }));
                        }
                        else
                        {
                            hasSomeFailed = true;
                            this.Dispatcher.BeginInvoke(new Action(() => { lbUpdateInfo.Items.Add(flexLcdVo.DeviceName + " " + msgArr[20]); }));
                        }
                    }
                    // hasSomeFailed is read only after the loop has finished, so it holds the
                    // final result.
                    Task.Run(() =>
                    {
                        if (hasSomeFailed)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                lbUpdateInfo.Items.Add(msgArr[16]);
                            }));
                            //添加刷新
                            System.Threading.Thread.Sleep(3000);
                            // After a failure, it waits three seconds, scans, then scans again a
                            // second later so the grid reflects the retried state.
                            ScanListAsync();
                            System.Threading.Thread.Sleep(1000);
                            ScanListAsync();
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(500);
                            this.Dispatcher.BeginInvoke(new Action(() => { lbUpdateInfo.Items.Add(msgArr[29]); }));
                            //需要重启硬件 - 延时5秒
                            System.Threading.Thread.Sleep(5000);
                            // Two scans one second apart after the restart wait refresh the grid
                            // with the new versions.
                            ScanListAsync();
                            System.Threading.Thread.Sleep(1000);
                            ScanListAsync();
                            MessageBoxResult ret1 = MessageBoxResult.No;
                            // Invoke blocks this task until the user answers, so ret1 is set
                            // before it is tested.
                            this.Dispatcher.Invoke(() =>
                            {
                                ret1 = MessageBox.Show(this, msgArr[15], "", MessageBoxButton.YesNo);
                            });
                            if (ret1 == MessageBoxResult.Yes)
                            {
                                // Starts the watcher service, then the main service only if the
                                // watcher started.
                                if (StopService("LConnectServiceWatcher", false) && StopService("LConnectService", false))
                                {
                                    Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        lbUpdateInfo.Items.Add(msgArr[22]);
                                    }));
                                }
                            }
                        }
                    });
                });
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closes every cached handle; if no scan ever ran, the list is empty and nothing is
            // closed.
            if (FlexLcds != null && FlexLcds.Count > 0)
            {
                for (int i = 0; i < FlexLcds.Count; i++)
                {
                    FlexLcds[i].CloseUSB();
                }
            }
        }

        /// <summary>
        /// 强杀进程
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static bool KillProcess(string appName = "L-Connect-Service")
        {
            try
            {
                var processes = System.Diagnostics.Process.GetProcessesByName(appName);
                foreach (var process in processes)
                {
                    // Each process is killed and awaited in turn. Any exception returns false,
                    // possibly after some processes were already killed.
                    process.Kill();
                    process.WaitForExit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region 辅助类
        /// <summary>
        /// One grid row per LCD module: canUpdate selects the rows for updating and sets the button
        /// state, and FlexWinUsb is the handle used to send the firmware.
        /// </summary>
        public class FlexLcdVo
        {
            public string DeviceName { get; set; }
            public int CurVersion { get; set; }
            public int LastVersion { get; set; }

            public string Status { get; set; }

            public bool canUpdate { get; set; }

            public WinUsbLed.FanTypes FanType { get; set; }

            public WinUsb FlexWinUsb { get; set; }
        }
        #endregion

        private void btnRebootL3_Click(object sender, RoutedEventArgs e)
        {
            // Starts both services on a worker task because each start can block on two 10-second
            // waits; the success message is logged only if both report running or starting.
            Task.Run(() =>
            {
                if (StopService("LConnectServiceWatcher", false) && StopService("LConnectService", false))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lbUpdateInfo.Items.Add(msgArr[22]);
                    }));
                }
            });
        }
    }
}
