/*
 * Integer-coded enums for sensor readings, drawable shape kinds and display styles; every member
 * has an explicit value, so each numeric code stays fixed even if members are reordered.
 */
namespace ThemeEngine.Contr
{
    public enum SenSorTypes
    {
        CPULoad=0,
        CPUTemperature = 1,
        CPUTemperatureF = 2,
        GPULoad = 3,
        GPUTemperature = 4,
        GPUTemperatureF=5,
        FanRPM=6
    }


    public enum ShapTypes
    {
        text =0,
        pic =1,
        circle=2,
        ellipse=3
    }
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
        none  = 9
    };
}
