using System;
using System.Collections.Generic;
using System.Drawing;

namespace ThemeEngine.Contr
{
    /// <summary>
    /// 样式信息: the colours and font of a sensor gauge.
    /// </summary>
    [Serializable]
    public class StyleInfo
    {
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public Color BgColor { get; set; }
        public Color MainFontColor { get; set; }
        public Color FontTopColor { get; set; }
        public Color FontBottomColor { get; set; }
        public string FontFamily { get; set; }

        public StyleInfo Clone()
        {
            return (StyleInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// 样式布局: font size (px) and top of the top, bottom and main texts on the 400x400 canvas.
    /// </summary>
    public class StyleBaseInfo
    {
        public int iTopFZ { get; set; }
        public int iTop { get; set; }
        public int iBTopFZ { get; set; }
        public int iBTop { get; set; }
        public int iMTopFZ { get; set; }
        public int iMTop { get; set; }

        /// <summary>
        /// Ring1, Ring2 and Ring5 have the inner circle free for the texts, Ring3 its lower half
        /// under the dial, Ring4 the smaller circle inside its inner track. Other styles have no
        /// texts and give null.
        /// </summary>
        public static StyleBaseInfo GetBaseInfo(StyleTypes styleType)
        {
            switch (styleType)
            {
                case StyleTypes.Ring1:
                case StyleTypes.Ring2:
                case StyleTypes.Ring5:
                    return new StyleBaseInfo { iTopFZ = 40, iTop = 90, iMTopFZ = 88, iMTop = 140, iBTopFZ = 40, iBTop = 260 };
                case StyleTypes.Ring3:
                    return new StyleBaseInfo { iTopFZ = 36, iTop = 200, iMTopFZ = 64, iMTop = 240, iBTopFZ = 36, iBTop = 325 };
                case StyleTypes.Ring4:
                    return new StyleBaseInfo { iTopFZ = 30, iTop = 120, iMTopFZ = 64, iMTop = 160, iBTopFZ = 30, iBTop = 250 };
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// 传感器: the texts and unit a gauge shows for a sensor type.
    /// </summary>
    public class SensorInfo
    {
        public string TopTxt { get; set; }
        public string BottomTxt { get; set; }
        public string MainUnit { get; set; }

        public static SensorInfo GetSensor(SenSorTypes senSorType)
        {
            Dictionary<SenSorTypes, SensorInfo> sensors = new Dictionary<SenSorTypes, SensorInfo>()
            {
                { SenSorTypes.CPULoad, new SensorInfo() { TopTxt = "CPU", BottomTxt = "LOAD", MainUnit = "%" } },
                { SenSorTypes.CPUTemperature, new SensorInfo() { TopTxt = "CPU", BottomTxt = "TEMP", MainUnit = "°C" } },
                { SenSorTypes.CPUTemperatureF, new SensorInfo() { TopTxt = "CPU", BottomTxt = "TEMP", MainUnit = "°F" } },
                { SenSorTypes.GPULoad, new SensorInfo() { TopTxt = "GPU", BottomTxt = "LOAD", MainUnit = "%" } },
                { SenSorTypes.GPUTemperature, new SensorInfo() { TopTxt = "GPU", BottomTxt = "TEMP", MainUnit = "°C" } },
                { SenSorTypes.GPUTemperatureF, new SensorInfo() { TopTxt = "GPU", BottomTxt = "TEMP", MainUnit = "°F" } },
                { SenSorTypes.FanRPM, new SensorInfo() { TopTxt = "FAN", BottomTxt = "RPM", MainUnit = "" } },
            };
            return sensors[senSorType];
        }
    }
}
