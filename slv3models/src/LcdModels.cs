/*
 * Declares the plain data objects used around the display devices: device identity and placement,
 * a general operation result, a six-colour style, a sensor label table, a grouping record, a
 * parameter bundle built through one constructor, and default lighting-effect settings. Nearly
 * every member is an auto-property with no validation, so the callers own the ranges. The only
 * logic is StyleInfo.Clone, which copies the colours into a new object, and SensorInfo.GetSensor,
 * which builds a lookup table on each call and returns the entry for the requested sensor type.
 * LightEffectSet gives every effect family a starting value, so a fresh instance needs no further
 * setup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace slv3.models
{
    /// <summary>
    /// Identifies one device by Pid, Vid and SN and places it by GroupIndex and PosIndex.
    /// DeviceType LCD and Status UP are both 0, so an instance with neither assigned reports an
    /// online LCD.
    /// </summary>
    public class WinDevice
    {
        public int Pid { get; set; }
        public int Vid { get; set; }
        public string SN { get; set; }
        /// <summary>
        /// 组索引
        /// </summary>
        public int GroupIndex { get; set; }
        /// <summary>
        /// 在组中位置
        /// </summary>
        public int PosIndex { get; set; }
        /// <summary>
        ///  设备类型
        /// </summary>
        public WinDeviceType DeviceType { get; set; }
        /// <summary>
        /// 在线状态
        /// </summary>
        public USBStatus Status { get; set; }
    }
    /// <summary>
    /// The StyleType and SenSorType initializers pick Ring1 and CPULoad, which are both 0, so they
    /// equal the values the properties would hold anyway. VideoPath stays null until it is set.
    /// </summary>
    public class WinDeviceExt : WinDevice
    {
        /// <summary>
        /// 自定义视频文件路径
        /// </summary>
        public string VideoPath { get; set; }
        /// <summary>
        /// 当前样式
        /// </summary>
        public StyleTypes StyleType { get; set; } = StyleTypes.Ring1;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public SenSorTypes SenSorType { get; set; } = SenSorTypes.CPULoad;
    }
    /// <summary>
    /// Status and ErrorCode start at their 0 members, TypeErr and DeviceDown. A result returned
    /// without assigning them therefore reads as a type error, not a success. Data and Img stay
    /// null unless filled.
    /// </summary>
    public class HResult
    {
        /// <summary>
        /// 状态
        /// </summary>
        public OPStatus Status { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Msg { get; set; }
        /// <summary>
        /// 缓存ID
        /// </summary>
        public string CacheFileId { get; set; }
        /// <summary>
        /// 字节数据
        /// </summary>
        public byte[] Data { get; set; }
        /// <summary>
        /// 图片数据
        /// </summary>
        public System.Drawing.Bitmap Img { get; set; }
        /// <summary>
        /// 错误枚举
        /// </summary>
        public ErrorCodes ErrorCode { get; set; }
    }
    /// <summary>
    /// 样式信息
    /// </summary>
    public class StyleInfo : ICloneable
    {
        /// <summary>
        /// These are System.Windows.Media colours, which are value types, so assigning one copies
        /// it.
        /// </summary>
        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public Color BgColor { get; set; }
        public Color MainFontColor { get; set; }
        public Color FontTopColor { get; set; }
        public Color FontBottomColor { get; set; }
        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies the six colours into a new object. Because they are value types, the copy
            // shares nothing with the original. A reference-type property added to this class
            // would need its own copy here to keep Clone deep.
            return new StyleInfo()
            {
                Color1 = this.Color1,
                Color2 = this.Color2,
                BgColor = this.BgColor,
                MainFontColor = this.MainFontColor,
                FontTopColor = this.FontTopColor,
                FontBottomColor = this.FontBottomColor,
            };
        }
    }
    /// <summary>
    /// 传感器
    /// </summary>
    public class SensorInfo
    {
        /// <summary>
        /// 上方标语
        /// </summary>
        public string TopTxt { get; set; }
        /// <summary>
        /// 底部标语
        /// </summary>
        public string BottomTxt { get; set; }
        /// <summary>
        /// 主单位
        /// </summary>
        public string MainUnit { get; set; }
        /// <summary>
        /// Min and Max bound the displayed value. The Fahrenheit entries use 32 to 212, which is
        /// the 0 to 100 °C span converted.
        /// </summary>
        public int Min { get; set; }
        public int Max { get; set; }
        public SenSorTypes SenSorType { get; set; } = SenSorTypes.CPULoad;
        /// <summary>
        /// Each call builds a new table with new SensorInfo objects. A caller may therefore change
        /// the returned object without affecting later calls or other callers.
        /// </summary>
        public static SensorInfo GetSensor(SenSorTypes SenSorType)
        {
            Dictionary<SenSorTypes, SensorInfo> sensors = new Dictionary<SenSorTypes, SensorInfo>()
            {
                {SenSorTypes.CPULoad,new SensorInfo(){TopTxt="CPU",BottomTxt="LOAD",MainUnit="%",Min=0,Max=100,SenSorType=SenSorTypes.CPULoad } },
                {SenSorTypes.CPUTemperature,new SensorInfo(){TopTxt="CPU",BottomTxt="TEMP",MainUnit="°C",Min=0,Max=100,SenSorType=SenSorTypes.CPUTemperature } },
                {SenSorTypes.CPUTemperatureF,new SensorInfo(){TopTxt="CPU",BottomTxt="TEMP",MainUnit="°F",Min=32,Max=212,SenSorType=SenSorTypes.CPUTemperatureF } },
                {SenSorTypes.GPULoad,new SensorInfo(){TopTxt="GPU",BottomTxt="LOAD",MainUnit="%",Min=0,Max=100,SenSorType=SenSorTypes.GPULoad } },
                {SenSorTypes.GPUTemperature,new SensorInfo(){TopTxt="GPU",BottomTxt="TEMP",MainUnit="°C",Min=0,Max=100,SenSorType=SenSorTypes.GPUTemperature } },
                {SenSorTypes.GPUTemperatureF,new SensorInfo(){TopTxt="GPU",BottomTxt="TEMP",MainUnit="°F",Min=32,Max=212,SenSorType=SenSorTypes.GPUTemperatureF } },
                {SenSorTypes.FanRPM,new SensorInfo(){TopTxt="FAN",BottomTxt="RPM",MainUnit="",Min=0,Max=1900,SenSorType=SenSorTypes.FanRPM } },
            };
            // The dictionary indexer throws KeyNotFoundException for any type without an entry,
            // which includes Carousel.
            return sensors[SenSorType];
        }
    }
    /// <summary>
    /// Pairs an ordering index with a device SN. Nothing here requires the indexes or SNs to be
    /// unique.
    /// </summary>
    public class GroupingSet
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int iSort { get; set; }
        /// <summary>
        /// 设备csrID
        /// </summary>
        public string SN { get; set; }
    }
    /// <summary>
    /// Bundles sensor readings with a per-reading enable flag, display colours, and brightness,
    /// pump and rotation settings. There is no parameterless constructor, so every value must be
    /// supplied when the object is created.
    /// </summary>
    public class AioParams
    {
        public string Macstr { get; set; }
        public int CpuTemp { get; set; }
        public bool CpuTempEnable { get; set; }
        public int CpuLoad { get; set; }
        public bool CpuLoadEnable { get; set; }
        public int GpuTemp { get; set; }
        public bool  GpuTempEnable { get; set; }
        public int GpuLoad { get; set; }
        public bool  GpuLoadEnable { get; set; }
        public int FanSpeed { get; set; }
        public bool  FanSpeedEnable { get; set; }
        public bool  PumpEnable { get; set; }
        public int LoopInterval { get; set; }
        public Color StrColor { get; set; }
        public Color ValColor { get; set; }
        public Color UintColor { get; set; }
        public int LcdBrightness { get; set; }
        public int PumpSpeed { get; set; }
        public int Rotation { get; set; }

        /// <summary>
        /// Copies each argument into the property of the same name without range checks. Many
        /// neighbouring parameters share a type, such as cpuTemp and cpuLoad (both int), so swapped
        /// arguments still compile.
        /// </summary>
        public AioParams(string macstr, int cpuTemp, bool cpuTempEnable, int cpuLoad, bool cpuLoadEnable, int gpuTemp, bool gpuTempEnable, int gpuLoad, bool gpuLoadEnable, int fanSpeed, bool fanSpeedEnable, bool pumpEnable, int loopInterval, Color strColor, Color valColor, Color uintColor, int lcdBrightness, int pumpSpeed, int rotation)
        {
            Macstr = macstr;
            CpuTemp = cpuTemp;
            CpuTempEnable = cpuTempEnable;
            CpuLoad = cpuLoad;
            CpuLoadEnable = cpuLoadEnable;
            GpuTemp = gpuTemp;
            GpuTempEnable = gpuTempEnable;
            GpuLoad = gpuLoad;
            GpuLoadEnable = gpuLoadEnable;
            FanSpeed = fanSpeed;
            FanSpeedEnable = fanSpeedEnable;
            PumpEnable = pumpEnable;
            LoopInterval = loopInterval;
            StrColor = strColor;
            ValColor = valColor;
            UintColor = uintColor;
            LcdBrightness = lcdBrightness;
            PumpSpeed = pumpSpeed;
            Rotation = rotation;
        }
    }
    #region 灯光特效设置
    /// <summary>
    /// Keeps one effect property per device family. A fresh instance already has a scope, an effect
    /// for each family, six user colours, a speed, a brightness and a direction.
    /// </summary>
    public class LightEffectSet
    {
        /// <summary>
        /// 风机数量
        /// </summary>
        public byte FanNum { get; set; }
        /// <summary>
        /// 效果作用域
        /// </summary>
        public EffectScopes EffectScope { get; set; } = EffectScopes.All;
        public StrEffects StrEffect { get; set; } = StrEffects.Rainbow;
        public LC217Effects EvogEffect { get; set; } = LC217Effects.Rainbow;
        public Slv3Effects Slv3Effect { get; set; } = Slv3Effects.Rainbow;
        public Slv4Effects Slv4Effect { get; set; } = Slv4Effects.Rainbow;
        /// <summary>
        /// TLEffects has no None member, and this default is Render, value 13.
        /// </summary>
        public TLEffects TLEffect { get; set; } = TLEffects.Render;
        /// <summary>
        /// SLINFEffects.None is 34, so only this initializer makes the default None. For H2, CL and
        /// P28, None is 0 and matches the zero default anyway.
        /// </summary>
        public SLINFEffects SLINFEffect { get; set; } = SLINFEffects.None;
        public H2Effects H2Effect { get; set; } = H2Effects.None;
        public CLEffects CLEffect { get; set; } = CLEffects.None;
        public P28Effects P28Effect { get; set; } = P28Effects.None;
        public StrSingleEffects StrSingleEffect { get; set; } = StrSingleEffects.Rainbow;
        public RgbEffectTypes RgbEffectType { get; set; } = RgbEffectTypes.Rainbow;
        public UIEffects UIEffect { get; set; } = UIEffects.Rainbow;
        /// <summary>
        /// Each instance gets its own new six-colour list, so changing one instance's colours
        /// leaves every other instance alone.
        /// </summary>
        public List<Color> UserColors { get; set; } = new List<Color>()
        {
            Colors.Red,
            Colors.Green,
            Colors.Blue,
            Colors.Yellow,
            Colors.Cyan,
            Colors.Purple,
        };
        /// <summary>
        /// L3 has raw value 5, and the L5 brightness below has raw value 255.
        /// </summary>
        public RFLampEffectSpeedType SpeedType { get; set; } = RFLampEffectSpeedType.L3;
        public RFBrightnessType BrightnessType { get; set; } = RFBrightnessType.L5;
        public EffectDirections iDir { get; set; } = EffectDirections.Clockwise;
        /// <summary>
        /// 16进制表示
        /// D1:右外 ; D2 左外; D3:右内 D4 左内
        /// </summary>
        public int isINFRightAttach { get; set; } = 0;
        /// <summary>
        /// Stored as a byte, so the count cannot exceed 255. The default is 160.
        /// </summary>
        public byte ledNum { get; set; } = 160;
        public bool isAll { get; set; } = false;
        /// <summary>
        /// 风扇正反向, 左灯无效
        /// </summary>
        public bool isFlip { get; set; } = false;
    }
    #endregion
}
