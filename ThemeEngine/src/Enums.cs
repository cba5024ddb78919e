/*
 * Enums for split layout, theme kind and mode, modular layout kinds, element data sources,
 * animation, render mode and screen; six of the eight rely on implicit numbering from zero.
 */
namespace ThemeEngine
{
    public enum SplitTypes
    {
        None = 0,
        Dual = 1,
        Triple = 2
    }
    public enum ThemeTypes
    {
        /// <summary>
        /// Without explicit values these members count up from zero in declaration order, so
        /// inserting or reordering members shifts any stored numeric code.
        /// </summary>
        Template,
        ThemeInfo,
        Modulars
    }
    public enum ThemeModes
    {
        Static,
        Dynamic
    }
    public enum ModularTypes
    {
        General,
        WireLessLcd,
        DataAndTime,
        CustomText,
        FixedData,
        ThemeInfo,
        DataAndTime3D,
        TextGraphic,
        TextGraphicData,
        Others,
        Gif,
        PngAnimation,
        TextGraphicGrData,
        GraphC2TextC2DataC1,
        D2C2
    }
    public enum ThemeDataSourcTypes //主题元素数据源
    {
        DataType = 0,
        MediaType = 1,
        ClockType = 2,
        CustomType=3
    }

    public enum AnimationTypes
    {
        None,
        Circular,
        Rotate,
        Bounce,
        Collision
    }

    public enum RenderModeTypes
    {
        D2,
        D3
    }
    public enum ScreenTypes
    {
        S1,
        S2,
        S3
    }

}
