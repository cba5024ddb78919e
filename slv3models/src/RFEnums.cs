/*
 * Defines the wireless-side enumerations: bind states, error and command codes, speed and
 * brightness levels, the effect lists for each device family, and device types and sizes. It also
 * declares a receiver record and a record for each fan attached to a receiver. The explicit
 * numbers matter. Several effect lists share names but not values, so converting between families
 * needs a mapping by name, except where two lists are numbered identically. WifiReceiver.Name is
 * the only computed member. SlvDevices has no initializer, so it is null until a list is assigned.
 */
using System;
using System.Collections.Generic;

namespace slv3.models
{
    #region 无线连接模块
    #region 枚举
    /// <summary>
    /// Values run from 0 to 6 with None at 0, so a WifiReceiver whose BindStatus was never set
    /// reports None.
    /// </summary>
    public enum BindStatusType
    {
        /// <summary>
        /// 无操作
        /// </summary>
        None = 0,
        /// <summary>
        /// 需对码
        /// </summary>
        BindLink = 1,
        /// <summary>
        /// 已经解码
        /// </summary>
        BindUnlink = 2,
        /// <summary>
        /// 有其他风机未和当前无线接收端解码
        /// </summary>
        BindOther = 3,
        /// <summary>
        /// 风机已经	断开
        /// </summary>
        Down = 4,
        /// <summary>
        /// 设备已经做好对码准备
        /// </summary>
        ReadyToBind = 5,
        /// <summary>
        /// io down机
        /// </summary>
        Other = 6,
    }
    /// <summary>
    /// 风扇灯效方向
    /// </summary>
    public enum RFEffectDirType
    {
        /// <summary>
        /// 顺时针/直接左上到右下
        /// </summary>
        CW = 0,
        /// <summary>
        /// 逆时针/直接右上到左下
        /// </summary>
        CCW = 1
    }
    /// <summary>
    /// 报错码
    /// </summary>
    public enum RFErr
    {
        /// <summary>
        /// None is 0, so a default RFErr means no error. The other codes run from 1 to 5.
        /// </summary>
        None = 0,
        FansOver = 1,
        NeonOver = 2,
        WifiControllerOver = 3,
        SomeDisConnect = 4,
        OverTime = 5
    }
    /// <summary>
    /// 控制命令
    /// </summary>
    public enum RFCmdType : byte
    {
        /// <summary>
        /// The underlying type is byte, so each command casts to exactly one byte. The Get queries
        /// occupy 0x01 to 0x03, and the Set and bind commands run from 0x11 to 0x1D without gaps.
        /// </summary>
        GetGroupNum = 0x01,
        GetRPM = 0x02,
        GetErr = 0x03,
        SetPWM = 0x11,
        SetFG = 0x12,
        SetAllRGB = 0x13,
        SetRBG = 0x14,
        SetLcdReset = 0x15,
        SetLEDirection = 0x16,
        SetSelectGroup = 0x17,
        SetUnSelectGroup = 0x18,
        //设置风扇顺序
        SetOrder = 0x19,
        //不捕获解码
        UnBind = 0x1A,
        //捕获解码
        Bind = 0x1B,
        //进入同步模式
        SetMode = 0x1C,
        //退出同步模式
        ExitSetMode = 0x1D,
    }
    /// <summary>
    /// 特效灯速度
    /// </summary>
    public enum RFLampEffectSpeedType
    {
        /// <summary>
        /// Levels count down: L1 is 7 and L5 is 3. A higher level therefore has a smaller raw
        /// number, and sorting by the cast value reverses the level order.
        /// </summary>
        L1 = 7,
        L2 = 6,
        L3 = 5,
        L4 = 4,
        L5 = 3,
    }
    public enum RFBrightnessType
    {
        /// <summary>
        /// Brightness rises in steps of 64 from 0 at L1 to 192 at L4. L5 is 255 rather than 256, so
        /// every level fits in a byte.
        /// </summary>
        L1 = 0,
        L2 = 64,
        L3 = 128,
        L4 = 192,
        L5 = 255
    }
    /// <summary>
    /// Numbering starts at 1, so 0 (the default value) matches no member. None is the last value,
    /// 35.
    /// </summary>
    public enum StrEffects
    {
        ColorTransfer = 1,
        FadeOut = 2,
        Contest = 3,
        CrossOver = 4,
        BulletStack = 5,
        Twinkle = 6,
        Parallel = 7,
        ShockWave = 8,
        Ripple = 9,
        Voice = 10,
        Drizzling = 11,
        Endless = 12,
        ShuttleRun = 13,
        River = 14,
        Hourglass = 15,
        Pioneer = 16,
        ElectricCurrent = 17,
        Transformation = 18,
        GradientRibbon = 19,
        RainbowWave = 20,
        Snooker = 21,
        Mixing = 22,
        PingPong = 23,
        Runway = 24,
        Tides = 25,
        BlowUp = 26,
        Meteor = 27,
        Stack = 28,
        Rainbow = 29,
        Wave = 30,
        StaticColor = 31,
        Breathing = 32,
        RainbowMorph = 33,
        Paint = 34,
        None = 35
    }

    /// <summary>
    /// These six names appear in the same order as StrEffects 29 to 34, so each value here equals
    /// the StrEffects value minus 28. For example, Rainbow is 1 here and 29 there.
    /// </summary>
    public enum StrSingleEffects
    {
        Rainbow = 1,
        Wave = 2,
        StaticColor = 3,
        Breathing = 4,
        RainbowMorph = 5,
        Paint = 6,
    }
    /// <summary>
    /// 效果作用域
    /// </summary>
    public enum EffectScopes
    {
        /// <summary>
        /// Scopes run consecutively from 0x00 to 0x0C. LightEffectSet defaults to All, which is
        /// 0x02.
        /// </summary>
        Outer = 0x00,//外圈
        Inner = 0x01,//内圈
        All = 0x02,//全部 
        DOWM = 0x03,//下半部 
        UP = 0x04,//上半部 
        TLAll = 0x05,
        Center = 0x06,//凤凰中心
        H2 = 0x07,//H2灯条
        CL_Outer = 0x08,//利维坦外圈
        CL_Center = 0x09,//利维坦中心
        CL_All = 0x0A,//利维坦全部
        Front = 0x0B,//正面
        Behind = 0x0C,//反面
    }
    /// <summary>
    /// Slv3Effects and Slv4Effects list the same 26 names with the same values, so a cast from one
    /// to the other keeps the effect. For example, Stack is 13 in both.
    /// </summary>
    public enum Slv3Effects
    {
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,//静态
        Breathing = 4,
        Runway = 5,//流水
        Meteor = 6,
        ColorCycle = 7,
        Staggered = 8,
        Tide = 9,
        Mixing = 10,
        Render = 11,
        PingPong = 12,
        Stack = 13,//叠层
        Ripple = 14,
        Collide = 15,
        Reflect = 16,
        ElectricCurrent = 17,
        Endless = 18,
        River = 19,
        Duel = 20,
        Hourglass = 21,
        Pioneer = 22,
        ShuttleRun = 23,
        GradientRibbon = 24,
        Twinkle = 25,
        None = 26
    }
    public enum Slv4Effects
    {
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,//静态
        Breathing = 4,
        Runway = 5,//流水
        Meteor = 6,
        ColorCycle = 7,
        Staggered = 8,
        Tide = 9,
        Mixing = 10,
        Render = 11,
        PingPong = 12,
        Stack = 13,//叠层
        Ripple = 14,
        Collide = 15,
        Reflect = 16,
        ElectricCurrent = 17,
        Endless = 18,
        River = 19,
        Duel = 20,
        Hourglass = 21,
        Pioneer = 22,
        ShuttleRun = 23,
        GradientRibbon = 24,
        Twinkle = 25,
        None = 26
    }
    /// <summary>
    /// Shares many names with Slv3Effects but not their numbers. Render is 13 here and 11 there, so
    /// values must be mapped by name. This list has no None member.
    /// </summary>
    public enum TLEffects
    {
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,//静态
        Breathing = 4,
        Runway = 5,//流水
        Meteor = 6,
        ColorCycle = 7,
        Staggered = 8,
        Tide = 9,
        Mixing = 10,
        Voice = 11,
        Door = 12,
        Render = 13,
        Ripple = 14,
        Reflect = 15,
        TailChasing = 16,
        Paint = 17,
        PingPong = 18,
        Stack = 19,
        CoverCycle = 20,
        Wave = 21,
        Racing = 22,
        Lottery = 23,
        Intertwine = 24,
        MeteorShower = 25,
        Collide = 26,
        ElectricCurrent = 27,
        Kaleidoscope = 28,
        Twinkle = 29
    }
    /// <summary>
    /// Starts at 0 with Rainbow and ends with None at 34.
    /// </summary>
    public enum SLINFEffects
    {
        Rainbow = 0,
        RainbowMorph = 1,
        StaticColor = 2,
        Breathing = 3,
        Runway = 4,//流水
        Meteor = 5,
        Twinkle = 6,
        Taichi = 7,
        ColorCycle = 8,
        MopUp = 9,
        MeteorRainbow = 10,
        ColorfulMeteor = 11,
        Lottery = 12,
        Warning = 13,
        Voice = 14,
        Mixing = 15,
        Tide = 16,
        Scan = 17,
        DoubleMeteor = 18,
        MeteorContest = 19,
        MeteorMix = 20,
        ReturnArc = 21,
        DoubleArc = 22,
        Door = 23,
        HeartBeat = 24,
        HeartBeatRunway = 25,
        Disco = 26,
        ElectricCurrent = 27,
        Reflect = 28,
        GradientRibbon = 29,
        Wing = 30,
        Drumming = 31,
        Boomerang = 32,
        CandyBox = 33,
        None = 34
    }
    /// <summary>
    /// None is 0 here, so an H2Effects value that was never assigned already means None.
    /// </summary>
    public enum H2Effects
    {
        None = 0,
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,
        Breathing = 4,
        Runway = 5,
        Meteor = 6,
        Taichi = 7,
        Twinkle = 8,
        Voice = 9,
        Pump = 10,
        Bounce = 11
    }
    /// <summary>
    /// Holds the same names as SLINFEffects except None, each shifted up by one because None takes
    /// 0 here. Rainbow is 0 there and 1 here; CandyBox is 33 there and 34 here.
    /// </summary>
    public enum CLEffects
    {
        None = 0,
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,
        Breathing = 4,
        Runway = 5,
        Meteor = 6,
        Twinkle = 7,
        Taichi = 8,
        ColorCycle = 9,
        MopUp = 10,
        MeteorRainbow = 11,
        ColorfulMeteor = 12,
        Lottery = 13,
        Warning = 14,
        Voice = 15,
        Mixing = 16,
        Tide = 17,
        Scan = 18,
        DoubleMeteor = 19,
        MeteorContest = 20,
        MeteorMix = 21,
        ReturnArc = 22,
        DoubleArc = 23,
        Door = 24,
        HeartBeat = 25,
        HeartBeatRunway = 26,
        Disco = 27,
        ElectricCurrent = 28,
        Reflect = 29,
        GradientRibbon = 30,
        Wing = 31,
        Drumming = 32,
        Boomerang = 33,
        CandyBox = 34
    }
    /// <summary>
    /// Identical to CLEffects member for member, so a cast between the two keeps the effect.
    /// </summary>
    public enum P28Effects
    {
        None = 0,
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,
        Breathing = 4,
        Runway = 5,
        Meteor = 6,
        Twinkle = 7,
        Taichi = 8,
        ColorCycle = 9,
        MopUp = 10,
        MeteorRainbow = 11,
        ColorfulMeteor = 12,
        Lottery = 13,
        Warning = 14,
        Voice = 15,
        Mixing = 16,
        Tide = 17,
        Scan = 18,
        DoubleMeteor = 19,
        MeteorContest = 20,
        MeteorMix = 21,
        ReturnArc = 22,
        DoubleArc = 23,
        Door = 24,
        HeartBeat = 25,
        HeartBeatRunway = 26,
        Disco = 27,
        ElectricCurrent = 28,
        Reflect = 29,
        GradientRibbon = 30,
        Wing = 31,
        Drumming = 32,
        Boomerang = 33,
        CandyBox = 34
    }
    /// <summary>
    /// Runs without gaps from 0x0 to 0x12, which gives 19 effects, and the zero default is Rainbow.
    /// </summary>
    public enum RgbEffectTypes
    {
        Rainbow = 0x0,
        Wave = 0x01,
        StaticColor = 0x02,
        Breathing = 0x03,
        RainbowMorph = 0x04,
        Paint = 0x05,
        Runway = 0x06,
        Tides = 0x07,
        BlowUp = 0x08,
        Meteor = 0x09,
        Snooker = 0x0A,
        Mixing = 0x0B,
        PingPong = 0x0C,
        BulletStack = 0x0D,
        Twinkle = 0x0E,
        River = 0x0F,
        Hourglass = 0x10,
        ElectricCurrent = 0x11,
        RainbowWave = 0x12
    }
    /// <summary>
    /// Runs from 1 to 30 with no member at 0, so the default value matches no name. LightEffectSet
    /// starts it at Rainbow, which is 1.
    /// </summary>
    public enum UIEffects
    {
        Rainbow = 1,
        RainbowMorph = 2,
        StaticColor = 3,
        Breathing = 4,
        Runway = 5,
        Meteor = 6,
        Stack = 7,
        Twinkle = 8,
        ColorCycle = 9,
        CoverCycle = 10,
        Wave = 11,
        MeteorShower = 12,
        Tide = 13,
        ElectricCurrent = 14,
        MopUp = 15,
        Disco = 16,
        Mixing = 17,
        Paint = 18,
        Snooker = 19,
        Volume = 20,
        BlowUp = 21,
        Warning = 22,
        Hourglass = 23,
        Caterpillar = 24,
        Lollipop = 25,
        Echo = 26,
        Heartbeat = 27,
        Warnning = 28,
        SeaFlow = 29,
        Ripple = 30,
    }
    /// <summary>
    /// Unlike most lists here, StaticColor is 0, not Rainbow. LightEffectSet's EvogEffect uses this
    /// type and starts at Rainbow, which is 1.
    /// </summary>
    public enum LC217Effects
    {
        StaticColor = 0,
        Rainbow = 1,
        RainbowMorph = 2,
        Breathing = 3,
        Runway = 4,
        Meteor = 5,
        ColorCycle = 6,
        CoverCycle = 7,
        Wave = 8,
        MeteorShower = 9,
        Twinkle = 10,
        Taichi = 11,
        Warning = 12,
        Mixing = 13,
        Tide = 14,
        DoubleMeteor = 15,
        MeteorContest = 16,
        ReturnArc = 17,
        HeartBeat = 18,
        HeartBeatRunway = 19,
        Disco = 20,
        CandyBox = 21
    }
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum DevTypes
    {
        /// <summary>
        /// Values are explicit and sparse, so they cannot serve as array indexes. ALL is 0, and
        /// WifiReceiver.Name reports it as Unknown.
        /// </summary>
        ALL = 0,
        Strimer = 1,
        WaterBlock = 10,
        WaterBlock2 = 11,
        SLV3Fan = 20,
        TLV2Fan = 28,
        SLINF = 36,
        RL120 = 40,
        CLV1 = 41,
        SLINFV3 = 43,
        SLINFV3WiredLcd = 44,
        SLINFV3Wired = 45,
        TLV3 = 51,
        TLV3Wired = 52,
        SLV4 = 59,
        P28V2 = 63,
        P28V2Wired = 64,
        LC217 = 65,
        V150 = 66,
        Led88 = 88,
        HS2=89,
        GA2=90,
        OpenRgbDev=99,
        MSI=100,
        CorsairDram=101,

		CLV2 = 126,
    }
    /// <summary>
    /// 设备尺寸
    /// </summary>
    public enum DevSizes
    {
        /// <summary>
        /// S120 is 0, so a size that was never set reads as S120.
        /// </summary>
        S120 = 0,
        S140 = 1
    }
    #endregion


    /// <summary>
    /// 无线接收端
    /// </summary>
    public class WifiReceiver
    {
        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// devsize
        /// </summary>
        public int DevSize { get; set; }
        /// <summary>
        /// Computed on every read. RecType ALL gives Unknown. Otherwise BindLcd is checked before
        /// the type, so a Strimer receiver bound to an LCD is still named as LCD. With Index 2:
        /// BindLcd true gives SLV3_LCD_G2, a Strimer without an LCD gives SLV3_Strimer_G2, and any
        /// other type gives SLV3_G2.
        /// </summary>
        public string Name
        {
            get
            {
                if (RecType == DevTypes.ALL)
                {
                    return "Unknown";
                }
                else
                {
                    if (BindLcd) return string.Format("SLV3_LCD_G{0}", Index);
                    else if (RecType == DevTypes.Strimer) return string.Format("SLV3_Strimer_G{0}", Index);
                    else return string.Format("SLV3_G{0}", Index);
                }
            }
        }
        /// <summary>
        /// Not derived from the other members; it holds whatever status was last assigned.
        /// </summary>
        public BindStatusType BindStatus { get; set; }
        /// <summary>
        /// 原始类型代码
        /// </summary>
        public int RecTypeCode { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public DevTypes RecType { get; set; }
        /// <summary>
        /// 是否反转
        /// </summary>
        public bool IsReverse { get; set; }
        /// <summary>
        /// 是否绑定了小屏
        /// </summary>
        public bool BindLcd { get; set; }
        /// <summary>
        /// 已连接设备
        /// </summary>
        public List<SlvDevice> SlvDevices { get; set; }
    }

    /// <summary>
    /// 记录风扇
    /// </summary>
    public class SlvDevice
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 转速
        /// </summary>
        public int RPM { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public DevTypes DevType { get; set; }
    }
    #endregion
}
