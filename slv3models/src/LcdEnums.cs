/*
 * Declares enumerations for device kinds, display styles, sensor kinds, sensor colours and save
 * results. Every member has an explicit value, so stored or compared numbers depend on those
 * values and not on member order.
 */
namespace slv3.models
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum WinDeviceType
    {
        LCD = 0,
        RFREV = 1,
        RFSEND = 2,
        Hid = 3,
    }
    /// <summary>
    /// 样式类型
    /// </summary>
    public enum StyleTypes
    {
        Ring1 = 0,
        Ring2 = 1,
        Ring3 = 2,
        Ring4 = 3,
        Ring5 = 4,
        video = 5,
        Pic = 6,
        SENSOR_6 = 7,
        SENSOR_7 = 8,
        Clock1 = 9,
        Clock2 = 10,
        Clock3 = 11,
        Clock4 = 12,
        Clock5 = 13,
        Clock6 = 14,
        Clock7 = 15,
        /// <summary>
        /// none closes the list at 16, after the seven clock styles numbered 9 to 15.
        /// </summary>
        none = 16,
    }
    /// <summary>
    /// 传感器类型
    /// </summary>
    public enum SenSorTypes
    {
        CPULoad = 0,
        CPUTemperature = 1,
        CPUTemperatureF = 2,
        GPULoad = 3,
        GPUTemperature = 4,
        GPUTemperatureF = 5,
        FanRPM = 6,
        /// <summary>
        /// Carousel has no entry in the table in SensorInfo.GetSensor, so looking it up there
        /// throws.
        /// </summary>
        Carousel = 7,
    }
    /// <summary>
    /// 传感器颜色
    /// </summary>
    public enum SensorColors
    {
        Blue = 0,
        Green = 1,
        Purple = 2,
        Red = 3,
    }
    /// <summary>
    /// 保存状态
    /// </summary>
    public enum SaveStatus
    {
        /// <summary>
        /// Success is 4, not 0, so a SaveStatus that was never assigned reads as MISSING_ELEMENT.
        /// </summary>
        MISSING_ELEMENT = 0,
        MISSING_WIDTH_HEIGHT = 1,
        MISSING_NAME = 2,
        DUPLICATE_NAME = 3,
        SAVE_SUCCESSFUL = 4,
        SAVE_EXCEPTION = 5,
    }
}
