/*
 * Holds two data shapes for wireless displays: per-fan display settings and a snapshot of system
 * sensor readings. WiredlessFansInfo stores identity bytes, theme and data-source indexes, eight
 * System.Drawing colours and a brightness. It also derives the number of colours its theme uses
 * through iColorNum. WiredlessSensorData is a flat set of doubles, and no units or ranges are
 * enforced here.
 */
using System;
using System.Drawing;

namespace slv3.models
{
    #region 灯光特效设置
    [Serializable]
    public class WiredlessFansInfo
    {
        public string MacStr { get; set; }
        public byte rx_type { get; set; }
        public byte FanIndex { get; set; }
        /// <summary>
        /// 旋转方向
        /// </summary>
        public byte FanDirection { get; set; }
        /// <summary>
        /// 特效色索引
        /// </summary>
        public int FanThemeIndex { get; set; }
        /// <summary>
        /// Stored beside FanThemeIndex, and nothing in this class keeps the two equal. Only
        /// FanThemeIndex feeds iColorNum.
        /// </summary>
        public int FanThemeIndexOrg { get; set; }
        /// <summary>
        ///  数据源
        /// </summary>
        public int FanDataSourceIndex { get; set; }
        public Color GraphColor1 { get; set; }
        public Color GraphColor2 { get; set; }
        public Color FontTitleColor { get; set; }
        public Color FontDataColor { get; set; }
        public Color FontUnitColor { get; set; }
        public Color FontTitleShadowColor { get; set; }
        public Color FontDataShadowColor { get; set; }
        public Color FontUnitShadowColor { get; set; }
        /// <summary>
        /// 特效亮度(1~64)
        /// </summary>
        public int FanBrightness { get; set; }
        /// <summary>
        /// Computed from FanThemeIndex on every read. Themes 3, 6, 8, 9 and 10 give 4; themes 13 to
        /// 18 give 0; themes 19 to 28 give 3. Themes 0, 1, 2, 4, 5, 7, 11 and 12 give 5, as does
        /// every other value, including negatives and anything above 28. For example, theme 20
        /// yields 3.
        /// </summary>
        public int iColorNum
        {
            get 
            {
                switch (FanThemeIndex)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 4:
                    case 5:
                    case 7:
                    case 11:
                    case 12:
                        return 5;
                    case 3:
                    case 6:
                    case 8:
                    case 9:
                    case 10:
                        return 4;
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                        // Themes 13 to 18 report zero colours, so a loop over iColorNum colours
                        // does nothing for them.
                        return 0;
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                        return 3;
                    // Unlisted indexes fall back to 5, so an out-of-range theme still returns a
                    // count instead of failing.
                    default:
                        return 5;
                }
            }
        }
    }



    /// <summary>
    /// Each reading is a double that stays 0 until written, so a reading of 0 cannot be told apart
    /// from one that was never set.
    /// </summary>
    public class WiredlessSensorData
    {
        /// <summary>
        /// 当前温度
        /// </summary>
        public double CpuTemperature { get; set; }
        /// <summary>
        /// 负载
        /// </summary>
        public double CpuUsage { get; set; }
        public double GpuTemperature { get; set; }
        public double GpuUsage { get; set; }
        /// <summary>
        /// 时钟
        /// </summary>
        public double CpuFrequency { get; set; }
        public double GpuFrequency { get; set; }
        public double DiskTemperature { get; set; }
        public double DiskUsage { get; set; }
        /// <summary>
        /// 总量
        /// </summary>
        public double MemoryTotal { get; set; }
        /// <summary>
        /// 内存占用量
        /// </summary>
        public double MemoryUsed { get; set; }
        public double CpuPower { get; set; }
        public double GpuPower { get; set; }
        /// <summary>
        /// 风扇转速
        /// </summary>
        public double CpuFanRpm { get; set; }
        public double GpuFanRpm { get; set; }
        /// <summary>
        /// 水泵转速
        /// </summary>
        public double PumpRpm { get; set; }
        /// <summary>
        /// 电压
        /// </summary>
        public double CpuVoltage { get; set; }
        public double GpuVoltage { get; set; }
        /// <summary>
        /// 上传网速
        /// </summary>
        public double UploadSpeed { get; set; }
        /// <summary>
        /// 下载网速
        /// </summary>
        public double DownloadSpeed { get; set; }
    }
    #endregion
}
