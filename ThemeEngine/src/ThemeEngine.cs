/*
 * Loads the engine's embedded fonts into both GDI and a shared PrivateFontCollection, then indexes
 * the resulting families by English name. GetModularSetting reads a theme's editable graph-item
 * settings into an UpdateSet: text fonts, the Data item, bar, chart and wireless colors, and the
 * data source. UpdateModular and UpdateModularNew write a changed UpdateSet back onto the same
 * items, matched by item type name and by the theme's ModularType. All state is static, and
 * GetFont only finds the embedded families after Init has filled FontFamilyCaches. SetModularPath
 * loads GraphItem.Date3DCache from the module folder. GetMinTheme drops cached bitmaps from a
 * theme tree to shrink its memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ThemeEngine.Contr;

namespace ThemeEngine
{
    /// <summary>
    /// Every member is static, so the class acts as one process-wide engine; the font collection
    /// and the family cache are shared by every caller.
    /// </summary>
    public class ThemeEngine
    {
        /// <summary>
        /// Becomes true only at the end of a full pass through InitFont. Init returns it, and
        /// InitFont reads it under the lock to skip a second load.
        /// </summary>
        public static bool HasInit;
        /// <summary>
        /// Guards the one-time font load so that two threads calling Init together cannot both load
        /// the resources and add families to the cache.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Holds every embedded font family. Its families point into unmanaged memory allocated in
        /// loadFontResource, so that memory must outlive any use of them.
        /// </summary>
        internal static readonly PrivateFontCollection privateFontCollection = new PrivateFontCollection();

        /// <summary>
        /// Folder given to SetModularPath; the Date3DCache.cache file is read from it.
        /// </summary>
        internal static string ModularPath;

        /// <summary>
        /// Maps a family's English (LCID 1033) name to the embedded family. GetFont looks names up
        /// here first and asks the system for a family only when the name is absent. It is filled
        /// inside InitFont's lock but read without one.
        /// </summary>
        public static Dictionary<string, FontFamily> FontFamilyCaches = new Dictionary<string, FontFamily>();

        //加载内存中的字体库文件（用于加载工程默认字体）
        [DllImport("gdi32.dll")]

        private static extern IntPtr AddFontMemResourceEx(IntPtr pFileView,
                                                  uint cjSize,
                                                  IntPtr pvResrved,
                                                  [In] ref uint pNumFonts);

        /// <summary>
        /// No instance state exists; the constructor does nothing and all work goes through the
        /// static members.
        /// </summary>
        public ThemeEngine()
        {
        }

        /// <summary>
        /// Entry point for callers. Repeated calls are cheap, because InitFont does nothing once
        /// HasInit is true, and the returned flag is true after InitFont has completed.
        /// </summary>
        public static bool Init()
        {
            // 初始化引擎
            InitFont();
            return HasInit;
        }

        /// <summary>
        /// Loads each embedded font resource, then walks the collection's families and caches each
        /// one under its English name. Everything runs inside the lock and is skipped when HasInit
        /// is already set, so the resources are registered at most once per process even with
        /// concurrent callers.
        /// </summary>
        internal static void InitFont()
        {
            lock (locker)
            {
                // Checked under the lock, so a thread that waited on the lock sees the flag set by
                // the thread that finished loading and does nothing.
                if (!ThemeEngine.HasInit)
                {
                    //加载字体资源
                    loadFontResource(Properties.Resources.AbrilFatface_Regular);
                    // Each call is independent: a resource that fails to load is only logged
                    // inside loadFontResource, and the remaining ones still load.
                    loadFontResource(Properties.Resources.agencygothicct_condensed);
                    loadFontResource(Properties.Resources.Agency_Gothic_CT_Bold);
                    loadFontResource(Properties.Resources.bakeriesmoothwide_medium);
                    loadFontResource(Properties.Resources.Caprasimo_Regular);
                    loadFontResource(Properties.Resources.hyperspacerace_bolditalic);
                    loadFontResource(Properties.Resources.NotoSansTC_Regular);
                    loadFontResource(Properties.Resources.Cubic_11_1_000_R);

                    //缓存字体
                    foreach (FontFamily font in privateFontCollection.Families)
                    {
                        // 1033 is the en-US language identifier, so keys are English family names
                        // whatever the system UI language is; GetFont's lookups use these same
                        // names.
                        string strLocalKey = font.GetName(1033);
                        // If two families report the same English name, the first one enumerated
                        // stays and later ones are skipped, instead of throwing on a duplicate
                        // key.
                        if (!FontFamilyCaches.ContainsKey(strLocalKey))
                        {
                            FontFamilyCaches.Add(strLocalKey, font);
                        }
                    }

                    // Set last, after the cache is filled, so a caller that sees true also finds
                    // the families in FontFamilyCaches.
                    ThemeEngine.HasInit = true;
                }
            }

        }

        /// <summary>
        /// Registers one font file from a byte array twice: with GDI through AddFontMemResourceEx,
        /// and with privateFontCollection through AddMemoryFont, both from the same unmanaged copy
        /// of the bytes. Errors are written to the debug output and swallowed, so InitFont
        /// continues with the next resource.
        /// </summary>
        internal static void loadFontResource(byte[] binary)
        {
            try
            {
                // 内存中的字体数据是循环引用，都在使用，不能释放；如果贸然释放会出现异常。这里只能申调用非托管代码进行加载。
                // 非托管代码分配非托管内存，并将数据转换给该内存
                IntPtr fontPtr;

                // Null or empty resources are skipped with no allocation and no error.
                if (binary != null && binary.Length != 0)
                {
                    // AllocCoTaskMem returns unmanaged memory that the garbage collector never
                    // moves, so the pointer handed to GDI and to the collection stays valid.
                    fontPtr = Marshal.AllocCoTaskMem(binary.Length);
                    Marshal.Copy(binary, 0, fontPtr, binary.Length);
                    // Receives the number of fonts GDI installed from the block; the value is not
                    // used afterwards.
                    uint dummy = 0;
                    // The returned handle is not kept, so the GDI registration lasts until the
                    // process ends; a zero handle means GDI rejected the data.
                    IntPtr ptrFontAddr = AddFontMemResourceEx(fontPtr, (uint)binary.Length, IntPtr.Zero, ref dummy);
                    if (ptrFontAddr == IntPtr.Zero)
                    {
                        // A GDI failure is only logged; AddMemoryFont below still runs for the
                        // same bytes.
                        Debug.WriteLine("AddFontMemResourceEx 调用失败。");
                    }

                    // The unmanaged copy is never freed: the collection reads it for as long as
                    // its families are in use, which is the life of the process.
                    privateFontCollection.AddMemoryFont(fontPtr, binary.Length);
                }

            }
            catch (Exception e)
            {
                // Catches failures from allocation, copying or AddMemoryFont. The message and
                // stack trace go to the debug output and that font is simply absent from the
                // collection.
                Debug.WriteLine(e.Message + "\n" + e.StackTrace);
            }
        }


        /// <summary>
        /// Stores the module folder and loads the shared Date3DCache from it at once, replacing
        /// whatever GraphItem.Date3DCache held before.
        /// </summary>
        public static void SetModularPath(string path)
        {
            ModularPath = path;

            string fileName = Path.Combine(ModularPath, "Date3DCache.cache");
            // The read result is cast directly, so ReadInfo must return a D3Cache or null; any
            // other object type throws InvalidCastException here.
            GraphItem.Date3DCache = (D3Cache)Utils.ReadInfo(fileName);
        }

        //获取用于修改的参数
        public static UpdateSet GetModularSetting(Theme modular)
        {
            // Builds an UpdateSet from the editable parts of a theme: one FontSet per text item
            // that has a font configuration, the Data item's font and color, the colors of any
            // bar, chart or wless04 graph, and, for wireless LCD themes, the sensor code and four
            // colors. UpdateModular and UpdateModularNew read these same fields back. Returns null
            // when neither the theme nor its first child has graph items.
            var updateSet = new UpdateSet();
            // Zoom is read from the theme passed in, before the swap below can replace it with a
            // child theme.
            updateSet.ZoomRate = modular.ZoomRate;//缩放率
            // A dynamic theme, or one whose own graph list is empty, is described by its first
            // child; for example, a Dynamic theme with three children reports the settings of
            // ThemeList[0] only.
            if ((modular.ThemeMode == ThemeModes.Dynamic || modular.GraphList == null || modular.GraphList.Count == 0) && modular.ThemeList != null && modular.ThemeList.Count > 0)
            {
                modular = modular.ThemeList[0];
            }

            if (modular != null && modular.GraphList != null && modular.GraphList.Count != 0)
            {
                // Text and StaticText items keep their GraphList order, and this order is the
                // position that the update methods later pair with FontSets[i].
                List<GraphItem> itemList = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                if (itemList != null && itemList.Count > 0)
                {
                    // The list is created only when at least one text item exists; otherwise
                    // FontSets stays as the UpdateSet was constructed.
                    updateSet.FontSets = new List<FontSet>();
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        GraphItem item = itemList[i];

                        var fontConfig = item.fontConfig;
                        // Items without a fontConfig get no FontSet, so the list can be shorter
                        // than the number of text items.
                        if (fontConfig != null)
                        {
                            FontSet fontSet = new FontSet();
                            // TxtStr takes the item's current text, so writing the set back
                            // unchanged keeps the same text.
                            fontSet.TxtStr = item.m_data.Value;
                            fontSet.FontFamilyName = fontConfig.name;
                            fontSet.Color1 = fontConfig.color;
                            fontSet.Color2 = fontConfig.GrColor;
                            fontSet.isBold = fontConfig.isBold;
                            fontSet.isItalic = fontConfig.IsItalic;
                            fontSet.GrDir = fontConfig.GrDirection;

                            updateSet.FontSets.Add(fontSet);
                        }
                    }

                }
                // Only the first Data item is read. Its font and colors fill the DataSource*
                // fields, and the data name stored in DataSource here may be overwritten by the
                // bar and chart blocks below.
                var mDataItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Data");
                if (mDataItem != null)
                {
                    updateSet.DataSourceColor = mDataItem.fontConfig.color;
                    updateSet.DataSourceColor2 = mDataItem.fontConfig.GrColor;
                    updateSet.DataSource = mDataItem.m_data.DataName;
                    updateSet.DataSourceFamilyName = mDataItem.fontConfig.name;
                    updateSet.isBold = mDataItem.fontConfig.isBold;
                    updateSet.isItalic = mDataItem.fontConfig.IsItalic;
                }

                // The blocks from here on run in a fixed order, and each item found overwrites
                // DataSource and DataSource2Color. With both an ArchBar and a Chart present, the
                // Chart's data name and fill color win.
                var graphArchBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "ArchBar") as GraphArchBar;
                if (graphArchBarItem != null)
                {
                    updateSet.DataSource2Color = graphArchBarItem.FrontColor;
                    // A fully transparent back or gradient color is not copied, so
                    // DataSource2Color2 or DataSource2Color3 stays as the UpdateSet was
                    // constructed.
                    if (graphArchBarItem.BackColor.A != 0)
                    {
                        updateSet.DataSource2Color2 = graphArchBarItem.BackColor;
                    }
                    if (graphArchBarItem.GradientColor.A != 0)
                    {
                        updateSet.DataSource2Color3 = graphArchBarItem.GradientColor;
                    }
                    updateSet.DataSource = graphArchBarItem.m_data.DataName;
                }

                // StatuBar is read through GraphStatuBar with the same front, back and gradient
                // mapping as ArchBar.
                var graphStatuBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "StatuBar") as GraphStatuBar;
                if (graphStatuBarItem != null)
                {
                    updateSet.DataSource2Color = graphStatuBarItem.FrontColor;
                    if (graphStatuBarItem.BackColor.A != 0)
                    {
                        updateSet.DataSource2Color2 = graphStatuBarItem.BackColor;
                    }
                    if (graphStatuBarItem.GradientColor.A != 0)
                    {
                        updateSet.DataSource2Color3 = graphStatuBarItem.GradientColor;
                    }
                    updateSet.DataSource = graphStatuBarItem.m_data.DataName;
                }

                // DynamicBar items are also cast to GraphStatuBar; an item with that type name
                // that is not a GraphStatuBar gives null and is skipped.
                var graphDBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "DynamicBar") as GraphStatuBar;
                if (graphDBarItem != null)
                {
                    updateSet.DataSource2Color = graphDBarItem.FrontColor;
                    if (graphDBarItem.BackColor.A != 0)
                    {
                        updateSet.DataSource2Color2 = graphDBarItem.BackColor;
                    }
                    if (graphDBarItem.GradientColor.A != 0)
                    {
                        updateSet.DataSource2Color3 = graphDBarItem.GradientColor;
                    }
                    updateSet.DataSource = graphDBarItem.m_data.DataName;
                }

                // For a chart, fill maps to DataSource2Color, line to DataSource2Color2 and border
                // to DataSource2Color3; UpdateModularNew writes them back from the same slots.
                var graphChartItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Chart") as GraphLine;
                if (graphChartItem != null)
                {
                    updateSet.DataSource2Color = graphChartItem.FillColor;
                    if (graphChartItem.LineColor.A != 0)
                    {
                        updateSet.DataSource2Color2 = graphChartItem.LineColor;
                    }
                    if (graphChartItem.BorderColor.A != 0)
                    {
                        updateSet.DataSource2Color3 = graphChartItem.BorderColor;
                    }
                    updateSet.DataSource = graphChartItem.m_data.DataName;
                }

                // Only the first item whose type name starts with "wless" is checked, and only a
                // wless04 item contributes: its outer arc and data colors, when they have values
                // and are not transparent.
                var wlessItem = modular.GraphList.FirstOrDefault(o => o.TypeName.StartsWith("wless"));
                if (wlessItem != null)
                {
                    if (wlessItem.TypeName == "wless04" && wlessItem is GraphSpecs.FlexWLessTheme04 wless04)
                    {
                        if (wless04.outerArcColor.HasValue && wless04.outerArcColor.Value.A != 0)
                        {
                            updateSet.DataSource2Color = wless04.outerArcColor;
                        }
                        if (wless04.dataColor.HasValue && wless04.dataColor.Value.A != 0)
                        {
                            updateSet.DataSource2Color2 = wless04.dataColor;
                        }
                        updateSet.DataSource = wless04.m_data.DataName;
                        updateSet.iColorNum = 2; // wless04有2个颜色
                    }
                }

                // For wireless LCD themes, the first graph item, when it is a GraphSensor,
                // replaces DataSource and FontSets with the sensor's own settings.
                if (modular.ModularType == ModularTypes.WireLessLcd)
                {
                    if (modular.GraphList == null || modular.GraphList.Count == 0)
                        return null;
                    GraphSensor gs = modular.GraphList[0] as GraphSensor;
                    if (gs != null)
                    {
                        // Maps sensor enum names to data codes; UpdateModular and UpdateModularNew
                        // hold the reverse map. A sensor type that is not listed, such as FanRPM,
                        // leaves DataSource as it was set above.
                        Dictionary<string, string> dic = new Dictionary<string, string>()
                        {
                            { "CPULoad", "CPULOAD"},
                            { "CPUTemperature", "CPUTEMP"},
                            { "GPULoad", "GPULOAD"},
                            { "GPUTemperature", "GPUTEMP"},
                        };
                        if (dic.ContainsKey(gs.senSorType.ToString()))
                        {
                            updateSet.DataSource = dic[gs.senSorType.ToString()];
                        }

                        // When styleInfo exists, any FontSets built above are discarded and
                        // replaced by a single entry.
                        if (gs.styleInfo != null)
                        {
                            updateSet.FontSets = new List<FontSet>();
                            var fontSet = new FontSet();
                            // The order here (Color1, main font, top font, bottom font) is the
                            // order the update methods read back as indices 0 to 3.
                            fontSet.WireLessColors = new List<Color>() { gs.styleInfo.Color1, gs.styleInfo.MainFontColor, gs.styleInfo.FontTopColor, gs.styleInfo.FontBottomColor };
                            fontSet.FontFamilyName = gs.styleInfo.FontFamily;
                            updateSet.FontSets.Add(fontSet);
                        }
                    }
                }

                return updateSet;
            }

            // Reached when, even after the swap, there is no theme or no graph item to read.
            return null;
        }





        // 修改组件
        public static Theme UpdateModular(Theme modular, UpdateSet updateSet, bool IsDesignMode = false)
        {
            // Applies an UpdateSet to a theme according to its ModularType. It returns the theme
            // that was changed, which for a dynamic theme is its first child, or null when nothing
            // could be applied. updateSet must not be null, because its ZoomRate is read first and
            // written to the theme passed in, before the swap.
            modular.ZoomRate = updateSet.ZoomRate;
            // Unlike GetModularSetting and UpdateModularNew, only the Dynamic mode switches to the
            // first child; a theme with an empty graph list and children is not redirected, and
            // the method returns null.
            if (modular.ThemeMode == ThemeModes.Dynamic && modular.ThemeList != null && modular.ThemeList.Count > 0)
            {
                modular = modular.ThemeList[0];
            }

            // FontSets?.Count != 0 lets a null FontSets list through, because null differs from 0;
            // only a non-null empty list stops the update.
            if (modular != null && modular.GraphList != null && modular.GraphList.Count != 0 && updateSet != null && updateSet.FontSets?.Count !=0)
            {
                //自定义数据模块
                if (modular.ModularType == ModularTypes.DataAndTime)
                {
                    if (updateSet.FontSets != null && updateSet.FontSets.Count > 0)
                    {
                        // In DataAndTime themes one FontSet, the first, styles every Data and Text
                        // item.
                        FontSet fontSet = updateSet.FontSets[0];

                        //修改Data模块
                        var dataGraphs = modular.GraphList.Where(o => o.TypeName == "Data");
                        if (dataGraphs != null && dataGraphs.Count() > 0)
                        {
                            foreach (var item in dataGraphs)
                            {
                                item.brush = null;
                                FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                                // Data items take family, bold and italic from the UpdateSet's
                                // data fields, but colors and gradient direction from the shared
                                // FontSet; a null family name keeps the current one.
                                if (updateSet.DataSourceFamilyName != null)
                                    fontConfig.name = updateSet.DataSourceFamilyName;
                                fontConfig.isBold = updateSet.isBold;
                                fontConfig.IsItalic = updateSet.isItalic;
                                // A color with alpha 0 means keep the current color, so a fully
                                // transparent color cannot be set through this path.
                                if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                                    fontConfig.color = fontSet.Color1;
                                if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                                    fontConfig.GrColor = fontSet.Color2;
                                // Gradient direction, bold and italic are always overwritten;
                                // there is no value that keeps the current setting.
                                fontConfig.GrDirection = fontSet.GrDir;
                            }
                        }
                        //修改Text模块
                        var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text").ToList();
                        // Only Text items are styled here; StaticText items in a DataAndTime theme
                        // keep their fonts.
                        for (int i = 0; i < txtGraphs.Count; i++)
                        {
                            GraphItem item = txtGraphs[i];
                            item.brush = null;
                            FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                            if (fontSet.FontFamilyName != null)
                                fontConfig.name = fontSet.FontFamilyName;
                            fontConfig.isBold = fontSet.isBold;
                            fontConfig.IsItalic = fontSet.isItalic;
                            if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                                fontConfig.color = fontSet.Color1;
                            if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                                fontConfig.GrColor = fontSet.Color2;
                            fontConfig.GrDirection = fontSet.GrDir;
                        }
                    }

                }

                //自定义文本模块
                if (modular.ModularType == ModularTypes.CustomText)
                {
                    //修改Text模块
                    FontSet fontSet = updateSet.FontSets?[0];
                    // Custom text themes apply the first FontSet, including its text, to every
                    // Text and StaticText item, then recompute the theme size from each item's
                    // text.
                    var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                    for (int i = 0; i < txtGraphs.Count; i++)
                    {
                        GraphItem item = txtGraphs[i];
                        item.brush = null;
                        FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                        fontConfig.isBold = fontSet.isBold;
                        fontConfig.IsItalic = fontSet.isItalic;
                        fontConfig.GrDirection = fontSet.GrDir;
                        if (fontSet.FontFamilyName != null)
                            fontConfig.name = fontSet.FontFamilyName;
                        if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                            fontConfig.color = fontSet.Color1;
                        if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                            fontConfig.GrColor = fontSet.Color2;
                        if (fontSet.TxtStr != null)
                            item.m_data.Value = fontSet.TxtStr;

                        // Called after the font and text are updated, so the measurement uses the
                        // new values. Each call rewrites the theme's width and height, so the last
                        // text item processed sets the final size.
                        UpdateCustomTextSize(modular, item);
                    }
                }

                //通用数据模块
                if (modular.ModularType == ModularTypes.General)
                {
                    //修改Text模块
                    var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                    // FontSets[i] is applied to the i-th text item and the loop stops at the
                    // shorter list, so two FontSets against three text items leave the third
                    // unchanged. A null FontSets ends the loop at once.
                    for (int i = 0; i < updateSet.FontSets?.Count && i < txtGraphs.Count; i++)
                    {
                        FontSet fontSet = updateSet.FontSets[i];
                        GraphItem item = txtGraphs[i];
                        
                        // Multi-line text has its line height measured here, before the font
                        // settings below change, so the height reflects the font the item had on
                        // entry.
                        if(item.m_data.Value.Contains("\r\n"))
                        {
                            GetTxtLineHeight(item);
                        }
                        
                        item.brush = null;
                        FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                        //修改字体
                        fontConfig.isBold = fontSet.isBold;
                        fontConfig.IsItalic = fontSet.isItalic;
                        fontConfig.GrDirection = fontSet.GrDir;

                        if (fontSet.FontFamilyName != null)
                            fontConfig.name = fontSet.FontFamilyName;
                        if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                            fontConfig.color = fontSet.Color1;
                        if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                            fontConfig.GrColor = fontSet.Color2;

                        // A null TxtStr keeps the existing text; an empty string replaces it.
                        if (fontSet.TxtStr != null)
                        {
                            item.m_data.Value = fontSet.TxtStr;
                        }
                    }

                    //修改Data模块
                    var mDataItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Data");
                    // Only the first Data item is edited. Its data name, family, bold and italic
                    // change only when DataSource is non-null; its color changes whenever
                    // DataSourceColor is not transparent.
                    if (mDataItem!=null)
                    {
                        mDataItem.brush = null;
                        if (updateSet.DataSourceColor.A != 0)
                            mDataItem.fontConfig.color = updateSet.DataSourceColor;
                        if (updateSet.DataSource != null)
                        {
                            mDataItem.m_data.DataName = updateSet.DataSource;

                            if (!string.IsNullOrEmpty(updateSet.DataSourceFamilyName))
                            {
                                mDataItem.fontConfig.name = updateSet.DataSourceFamilyName;
                            }
                            mDataItem.fontConfig.isBold = updateSet.isBold;
                            mDataItem.fontConfig.IsItalic = updateSet.isItalic;
                        }

                        //修改AchBar模块
                        var graphArchBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "ArchBar") as GraphArchBar;
                        // Bars here take their colors from DataSourceColor and DataSourceColor2,
                        // not from the DataSource2Color fields that UpdateModularNew uses, and the
                        // data name is written even when DataSource is null.
                        if (graphArchBarItem!=null)
                        {
                            if (updateSet.DataSourceColor.A != 0)
                                graphArchBarItem.FrontColor = updateSet.DataSourceColor;
                            if (updateSet.DataSourceColor2.A != 0)
                            {
                                graphArchBarItem.BackColor = updateSet.DataSourceColor2;
                            }
                            else
                            {
                                // With no back color given, the back reuses the front color with
                                // BackAlpha 60; for example, a front of opaque red gives a red
                                // back with BackAlpha 60.
                                graphArchBarItem.BackColor = updateSet.DataSourceColor;
                                graphArchBarItem.BackAlpha = 60;
                            }
                            graphArchBarItem.m_data.DataName = updateSet.DataSource;
                        }

                        //修改TxtBar模块
                        var graphStatuBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "StatuBar") as GraphStatuBar;
                        // StatuBar and DynamicBar items follow the same front, back and fallback
                        // rule as ArchBar.
                        if (graphStatuBarItem!=null)
                        {
                            if (updateSet.DataSourceColor.A != 0)
                                graphStatuBarItem.FrontColor = updateSet.DataSourceColor;
                            if (updateSet.DataSourceColor2.A != 0)
                            {
                                graphStatuBarItem.BackColor = updateSet.DataSourceColor2;
                            }
                            else
                            {
                                graphStatuBarItem.BackColor = updateSet.DataSourceColor;
                                graphStatuBarItem.BackAlpha = 60;
                            }
                            graphStatuBarItem.m_data.DataName = updateSet.DataSource;
                        }


                        //修改DBar模块 动态图
                        var graphDBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "DynamicBar") as GraphStatuBar;
                        if (graphDBarItem!=null)
                        {
                            if (updateSet.DataSourceColor.A != 0)
                                graphDBarItem.FrontColor = updateSet.DataSourceColor;
                            if (updateSet.DataSourceColor2.A != 0)
                            {
                                graphDBarItem.BackColor = updateSet.DataSourceColor2;
                            }
                            else
                            {
                                graphDBarItem.BackColor = updateSet.DataSourceColor;
                                graphDBarItem.BackAlpha = 60;
                            }
                            graphDBarItem.m_data.DataName = updateSet.DataSource;
                        }

                        //修改Chart模块
                        var graphChartItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Chart") as GraphLine;
                        // The chart's line color is set from DataSourceColor with no alpha test,
                        // so a transparent DataSourceColor is applied as it is; fill and border
                        // are left alone.
                        if (graphChartItem!=null)
                        {
                            graphChartItem.LineColor = updateSet.DataSourceColor;
                            graphChartItem.m_data.DataName = updateSet.DataSource;
                        }
                    }
                }

                //固定数据模块： FixedData
                if (modular.ModularType == ModularTypes.FixedData)
                {
                    //修改Text模块
                    var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();

                    // FixedData themes pair FontSets with text items by position, as the General
                    // branch does, but do not measure line height or change the Data item's data
                    // name or brush.
                    for (int i = 0; i < updateSet.FontSets?.Count && i < txtGraphs.Count; i++)
                    {
                        FontSet fontSet = updateSet.FontSets[i];
                        FontConfig fontConfig = txtGraphs[i].fontConfig ?? new FontConfig();

                        // 修改字体
                        fontConfig.isBold = fontSet.isBold;
                        fontConfig.IsItalic = fontSet.isItalic;
                        fontConfig.GrDirection = fontSet.GrDir;
                        txtGraphs[i].brush = null;
                        if (fontSet.FontFamilyName != null)
                            fontConfig.name = fontSet.FontFamilyName;
                        if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                            fontConfig.color = fontSet.Color1;
                        if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                            fontConfig.GrColor = fontSet.Color2;

                        if (fontSet.TxtStr != null)
                            txtGraphs[i].m_data.Value = fontSet.TxtStr;
                    }

                    var mDataItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Data");
                    if (mDataItem!=null)
                    {
                        if (updateSet.DataSourceColor.A != 0)
                            mDataItem.fontConfig.color = updateSet.DataSourceColor;
                        if (updateSet.DataSourceFamilyName != null)
                            mDataItem.fontConfig.name = updateSet.DataSourceFamilyName;
                        mDataItem.fontConfig.isBold = updateSet.isBold;
                        mDataItem.fontConfig.IsItalic = updateSet.isItalic;
                    }
                }

                // Wireless LCD themes are rebuilt rather than edited: the sensor graph list is
                // regenerated from the first FontSet's four colors, its family and the data code.
                if (modular.ModularType == ModularTypes.WireLessLcd )
                {
                    // Exactly four colors are required. Any other count, or a null FontSets,
                    // returns null with the graph list unchanged; apart from zoom, the other
                    // branches do not touch this ModularType.
                    if (updateSet.FontSets?[0].WireLessColors.Count != 4)
                        return null;

                    StyleTypes style;
                    // Only the exact name "Sensor_Ring1" selects Ring1; every other name,
                    // including null, selects Ring2.
                    if (modular.name == "Sensor_Ring1")
                    {
                        style = StyleTypes.Ring1;
                    }
                    else
                    {
                        style = StyleTypes.Ring2;
                    }

                    SenSorTypes senSorType;
                    Dictionary<string, string> dic = new Dictionary<string, string>()
                        {
                            { "CPULOAD", "CPULoad"},
                            { "CPUTEMP", "CPUTemperature"},
                            { "GPULOAD", "GPULoad"},
                            { "GPUTEMP", "GPUTemperature"},
                        };
                    // A null DataSource, as GetModularSetting gives for a fan sensor, and codes that
                    // are not in the map fall back to FanRPM.
                    if (updateSet.DataSource != null && dic.ContainsKey(updateSet.DataSource))
                    {
                        // The mapped text must be a SenSorTypes member name, because Enum.Parse
                        // throws ArgumentException for any other string.
                        senSorType = (SenSorTypes)Enum.Parse(typeof(SenSorTypes), dic[updateSet.DataSource]);
                    }
                    else
                    {
                        senSorType = SenSorTypes.FanRPM;
                    }

                    FontSet fontSet = updateSet.FontSets[0];
                    List<Color> wlColors = fontSet.WireLessColors;

                    StyleInfo info = new StyleInfo()
                    {
                        Color1 = wlColors[0],
                        MainFontColor = wlColors[1],
                        FontTopColor = wlColors[2],
                        FontBottomColor = wlColors[3],
                        FontFamily = fontSet.FontFamilyName
                    };
                    // UpdateSensorModular builds a whole 300 by 300 theme, but only its graph list
                    // is kept; this theme's own size and other fields stay as they were.
                    var sensorTheme = UpdateSensorModular(style, senSorType, info);
                    modular.GraphList = sensorTheme.GraphList;

                }

                // The returned theme is the one actually edited, so for a dynamic parent callers
                // get the child, not the object they passed in.
                return modular;
            }

            // Returned when there is no graph item to edit or FontSets is an empty list.
            return null;
        }

        /// <summary>
        /// Applies an UpdateSet like UpdateModular, with three differences. A theme with no graph
        /// items is redirected to its first child, as GetModularSetting does. The general branch
        /// also covers the text-graphic types and wless items. Bar and chart colors come from the
        /// nullable DataSource2Color fields that GetModularSetting fills. Outside design mode it
        /// also resizes the Data item for fan and pump sources.
        /// </summary>
        public static Theme UpdateModularNew(Theme modular, UpdateSet updateSet, bool IsDesignMode = false)
        {
            modular.ZoomRate = updateSet.ZoomRate;
            if ((modular.ThemeMode == ThemeModes.Dynamic || modular.GraphList == null || modular.GraphList.Count == 0) && modular.ThemeList != null && modular.ThemeList.Count > 0)
            {
                modular = modular.ThemeList[0];
            }

            if (modular != null && modular.GraphList != null && modular.GraphList.Count != 0 && updateSet != null && updateSet.FontSets?.Count != 0)
            {
                //自定义数据模块
                if (modular.ModularType == ModularTypes.DataAndTime)
                {
                    if (updateSet.FontSets != null && updateSet.FontSets.Count > 0)
                    {
                        FontSet fontSet = updateSet.FontSets[0];

                        //修改Data模块
                        var dataGraphs = modular.GraphList.Where(o => o.TypeName == "Data");
                        if (dataGraphs != null)
                        {
                            foreach (var item in dataGraphs)
                            {
                                item.brush = null;
                                FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                                if (updateSet.DataSourceFamilyName != null)
                                    fontConfig.name = updateSet.DataSourceFamilyName;
                                fontConfig.isBold = updateSet.isBold;
                                fontConfig.IsItalic = updateSet.isItalic;
                                if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                                    fontConfig.color = fontSet.Color1;
                                if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                                    fontConfig.GrColor = fontSet.Color2;
                                fontConfig.GrDirection = fontSet.GrDir;
                            }
                        }
                        //修改Text模块
                        var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text").ToList();
                        for (int i = 0; i < txtGraphs.Count; i++)
                        {
                            GraphItem item = txtGraphs[i];
                            item.brush = null;
                            FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                            if (fontSet.FontFamilyName != null)
                                fontConfig.name = fontSet.FontFamilyName;
                            fontConfig.isBold = fontSet.isBold;
                            fontConfig.IsItalic = fontSet.isItalic;
                            if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                                fontConfig.color = fontSet.Color1;
                            if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                                fontConfig.GrColor = fontSet.Color2;
                            fontConfig.GrDirection = fontSet.GrDir;
                        }
                    }

                }

                //自定义文本模块
                if (modular.ModularType == ModularTypes.CustomText)
                {
                    //修改Text模块
                    FontSet fontSet = updateSet.FontSets?[0];
                    // Same per-item styling and resizing as the custom text branch of
                    // UpdateModular.
                    var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                    for (int i = 0; i < txtGraphs.Count; i++)
                    {
                        GraphItem item = txtGraphs[i];
                        item.brush = null;
                        FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                        fontConfig.isBold = fontSet.isBold;
                        fontConfig.IsItalic = fontSet.isItalic;
                        fontConfig.GrDirection = fontSet.GrDir;
                        if (fontSet.FontFamilyName != null)
                            fontConfig.name = fontSet.FontFamilyName;
                        if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                            fontConfig.color = fontSet.Color1;
                        if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                            fontConfig.GrColor = fontSet.Color2;
                        if (fontSet.TxtStr != null)
                            item.m_data.Value = fontSet.TxtStr;

                        UpdateCustomTextSize(modular, item);
                    }
                }

                //通用数据模块
                if (modular.ModularType == ModularTypes.General | modular.ModularType == ModularTypes.TextGraphic | modular.ModularType == ModularTypes.TextGraphicData | modular.ModularType == ModularTypes.TextGraphicGrData | modular.ModularType == ModularTypes.GraphC2TextC2DataC1)
                {
                    //修改Text模块
                    var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                    // The five theme types in the condition above are joined with the
                    // non-short-circuit |, which evaluates every comparison but gives the same
                    // result as ||. Text items pair with FontSets by position and stop at the
                    // shorter list.
                    for (int i = 0; i < updateSet.FontSets?.Count && i < txtGraphs.Count; i++)
                    {
                        FontSet fontSet = updateSet.FontSets[i];
                        GraphItem item = txtGraphs[i];

                        // As in UpdateModular, the line height is measured with the font from
                        // before this update.
                        if (item.m_data.Value.Contains("\r\n"))
                        {
                            GetTxtLineHeight(item);
                        }

                        item.brush = null;
                        FontConfig fontConfig = item.fontConfig ?? new FontConfig();

                        fontConfig.isBold = fontSet.isBold;
                        fontConfig.IsItalic = fontSet.isItalic;
                        fontConfig.GrDirection = fontSet.GrDir;
                        if (fontSet.FontFamilyName != null)
                            fontConfig.name = fontSet.FontFamilyName;
                        if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                            fontConfig.color = fontSet.Color1;
                        if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                            fontConfig.GrColor = fontSet.Color2;

                        if (fontSet.TxtStr != null)
                        {
                            item.m_data.Value = fontSet.TxtStr;
                        }
                    }

                    //修改Data模块
                    var mDataItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Data");
                    // Only the first Data item is edited. Data name, size adjustment, family, bold
                    // and italic are applied only when DataSource is non-null.
                    if (mDataItem != null)
                    {
                        mDataItem.brush = null;
                        if (updateSet.DataSourceColor.A != 0)
                            mDataItem.fontConfig.color = updateSet.DataSourceColor;
                        if (updateSet.DataSource != null)
                        {
                            mDataItem.m_data.DataName = updateSet.DataSource;
                            // Design mode skips the size and position adjustment, so the layout
                            // being edited keeps its stored sizes.
                            if(!IsDesignMode)
                            {
                                //判断百分比符号是否需要调整
                                string lowerDs = updateSet.DataSource.ToLower();
                                // The match is case-insensitive on substrings, so any data code
                                // containing "fan" or "pump" in any case gets the smaller layout.
                                if (lowerDs.Contains("fan") || lowerDs.Contains("pump"))
                                {
                                    // An orgSize or orgPosY of 0 means not yet recorded. The
                                    // original values are stored only once, so switching between
                                    // fan sources repeatedly does not shrink the text again and
                                    // again.
                                    if (mDataItem.fontConfig.orgSize == 0)
                                    {
                                        mDataItem.fontConfig.orgSize = mDataItem.fontConfig.size;
                                    }
                                    if (mDataItem.orgPosY == 0)
                                    {
                                        mDataItem.orgPosY = mDataItem.posY;
                                    }
                                    // Size becomes three quarters of the original, truncated, and
                                    // the item moves down by one and a half times the size lost.
                                    // For example, original size 40 at y 100 becomes size 30 at y
                                    // 115, and size 22 becomes 16 with a shift of 9.
                                    mDataItem.fontConfig.size = (int)(mDataItem.fontConfig.orgSize * 0.75);
                                    mDataItem.posY = (int)((mDataItem.fontConfig.orgSize - mDataItem.fontConfig.size) * 1.5 + mDataItem.orgPosY);
                                    mDataItem.font = null;

                                    // 数据模块的%也需要变小了
                                    txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                                    // The second Text or StaticText item in list order is shrunk
                                    // the same way; with only one text item this step is skipped.
                                    if (txtGraphs.Count > 1)
                                    {
                                        GraphItem item = txtGraphs[1];
                                        FontConfig fontConfig = item.fontConfig;
                                        if (fontConfig.orgSize == 0)
                                        {
                                            fontConfig.orgSize = fontConfig.size;
                                        }
                                        if (item.orgPosY == 0)
                                        {
                                            item.orgPosY = item.posY;
                                        }
                                        fontConfig.size = (int)(fontConfig.orgSize * 0.75);
                                        item.posY = (int)((fontConfig.orgSize - fontConfig.size) * 1.5 + item.orgPosY);
                                        fontConfig.font = null;
                                    }
                                }
                                else
                                {
                                    // Sources other than fan and pump restore the recorded
                                    // originals; when nothing was recorded (0), the current size
                                    // and position stay.
                                    if (mDataItem.fontConfig.orgSize != 0)
                                    {
                                        mDataItem.fontConfig.size = mDataItem.fontConfig.orgSize;
                                    }
                                    if (mDataItem.orgPosY != 0)
                                    {
                                        mDataItem.posY = mDataItem.orgPosY;
                                    }
                                    mDataItem.font = null;

                                    // The same second text item is restored the way it was shrunk.
                                    txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();
                                    if (txtGraphs.Count > 1)
                                    {
                                        FontConfig fontConfig = txtGraphs[1].fontConfig;
                                        if (fontConfig.orgSize != 0)
                                        {
                                            fontConfig.size = fontConfig.orgSize;
                                        }
                                        if (txtGraphs[1].orgPosY != 0)
                                        {
                                            txtGraphs[1].posY = txtGraphs[1].orgPosY;
                                        }
                                        fontConfig.font = null;
                                    }
                                }
                            }
                            
                            // An empty or null family name keeps the current Data font.
                            if (!string.IsNullOrEmpty(updateSet.DataSourceFamilyName))
                            {
                                mDataItem.fontConfig.name = updateSet.DataSourceFamilyName;
                            }
                            mDataItem.fontConfig.isBold = updateSet.isBold;
                            mDataItem.fontConfig.IsItalic = updateSet.isItalic;
                        }

                        //修改AchBar模块
                        var graphArchBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "ArchBar") as GraphArchBar;
                        if (graphArchBarItem != null)
                        {
                            // Each bar color is applied only when the nullable field has a value
                            // with nonzero alpha, so slots that GetModularSetting did not fill
                            // keep the bar's colors; the data name is written unconditionally.
                            if (updateSet.DataSource2Color.HasValue && updateSet.DataSource2Color.Value.A != 0)
                                graphArchBarItem.FrontColor = updateSet.DataSource2Color.Value;
                            if (updateSet.DataSource2Color2.HasValue && updateSet.DataSource2Color2.Value.A != 0)
                            {
                                graphArchBarItem.BackColor = updateSet.DataSource2Color2.Value;
                            }
                            if (updateSet.DataSource2Color3.HasValue && updateSet.DataSource2Color3.Value.A != 0)
                                graphArchBarItem.GradientColor = updateSet.DataSource2Color3.Value;
                            graphArchBarItem.m_data.DataName = updateSet.DataSource;
                        }

                        //修改TxtBar模块
                        var graphStatuBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "StatuBar") as GraphStatuBar;
                        if (graphStatuBarItem != null)
                        {
                            if (updateSet.DataSource2Color.HasValue && updateSet.DataSource2Color.Value.A != 0)
                                graphStatuBarItem.FrontColor = updateSet.DataSource2Color.Value;
                            if (updateSet.DataSource2Color2.HasValue && updateSet.DataSource2Color2.Value.A != 0)
                            {
                                graphStatuBarItem.BackColor = updateSet.DataSource2Color2.Value;
                            }
                            if (updateSet.DataSource2Color3.HasValue && updateSet.DataSource2Color3.Value.A != 0)
                                graphStatuBarItem.GradientColor = updateSet.DataSource2Color3.Value;
                            graphStatuBarItem.m_data.DataName = updateSet.DataSource;
                        }


                        //修改DBar模块 动态图
                        var graphDBarItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "DynamicBar") as GraphStatuBar;
                        if (graphDBarItem != null)
                        {
                            if (updateSet.DataSource2Color.HasValue && updateSet.DataSource2Color.Value.A != 0)
                                graphDBarItem.FrontColor = updateSet.DataSource2Color.Value;
                            if (updateSet.DataSource2Color2.HasValue && updateSet.DataSource2Color2.Value.A != 0)
                            {
                                graphDBarItem.BackColor = updateSet.DataSource2Color2.Value;
                            }
                            if (updateSet.DataSource2Color3.HasValue && updateSet.DataSource2Color3.Value.A != 0)
                                graphDBarItem.GradientColor = updateSet.DataSource2Color3.Value;
                            graphDBarItem.m_data.DataName = updateSet.DataSource;
                        }

                        //修改Chart模块
                        var graphChartItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Chart") as GraphLine;
                        // Chart fill, line and border take DataSource2Color, DataSource2Color2 and
                        // DataSource2Color3, the same slots GetModularSetting filled them from.
                        if (graphChartItem != null)
                        {
                            if (updateSet.DataSource2Color.HasValue && updateSet.DataSource2Color.Value.A != 0)
                                graphChartItem.FillColor = updateSet.DataSource2Color.Value;
                            if (updateSet.DataSource2Color2.HasValue && updateSet.DataSource2Color2.Value.A != 0)
                            {
                                graphChartItem.LineColor = updateSet.DataSource2Color2.Value;
                            }
                            if (updateSet.DataSource2Color3.HasValue && updateSet.DataSource2Color3.Value.A != 0)
                                graphChartItem.BorderColor = updateSet.DataSource2Color3.Value;
                            graphChartItem.m_data.DataName = updateSet.DataSource;
                        }

                        // Only the first item whose type name starts with "wless" is handled.
                        var wlessItem = modular.GraphList.FirstOrDefault(o => o.TypeName.StartsWith("wless"));
                        if (wlessItem != null)
                        {
                            if (wlessItem.TypeName == "wless04" && wlessItem is GraphSpecs.FlexWLessTheme04 wless04)
                            {
                                if (updateSet.DataSource2Color.HasValue && updateSet.DataSource2Color.Value.A != 0)
                                {
                                    wless04.outerArcColor = updateSet.DataSource2Color.Value;
                                }
                                if (updateSet.DataSource2Color2.HasValue && updateSet.DataSource2Color2.Value.A != 0)
                                {
                                    wless04.dataColor = updateSet.DataSource2Color2.Value;
                                }
                                wless04.m_data.DataName = updateSet.DataSource;
                                // UpdateColor receives the colors after the optional changes
                                // above, so an unchanged slot passes the wless04's existing color.
                                // Both colors must already have values, since .Value is read from
                                // each.
                                wless04.UpdateColor(wless04.outerArcColor.Value, wless04.dataColor.Value);
                            }
                            // For wless05 the two colors set the left and right arrows.
                            if (wlessItem.TypeName == "wless05" && wlessItem is GraphSpecs.FlexWLessTheme05 wless05)
                            {
                                if (updateSet.DataSource2Color.HasValue && updateSet.DataSource2Color.Value.A != 0)
                                {
                                    wless05.leftArrowColor = updateSet.DataSource2Color.Value;
                                }
                                if (updateSet.DataSource2Color2.HasValue && updateSet.DataSource2Color2.Value.A != 0)
                                {
                                    wless05.rightArrowColor = updateSet.DataSource2Color2.Value;
                                }

                                wless05.m_data.DataName = updateSet.DataSource;
                                // The background, the arrow images and the animation cache are
                                // re-rendered in this order after the colors change.
                                wless05.RenderBg();
                                wless05.RenderArrowImages();
                                wless05.RenderAnimationCache();
                            }
                        }
                    }
                }

                //固定数据模块： FixedData
                if (modular.ModularType == ModularTypes.FixedData)
                {
                    //修改Text模块
                    var txtGraphs = modular.GraphList.Where(o => o.TypeName == "Text" || o.TypeName == "StaticText").ToList();

                    // Same positional pairing as in UpdateModular's FixedData branch; the Data
                    // item's data name and size are not touched here.
                    for (int i = 0; i < updateSet.FontSets?.Count && i < txtGraphs.Count; i++)
                    {
                        FontSet fontSet = updateSet.FontSets[i];
                        FontConfig fontConfig = txtGraphs[i].fontConfig ?? new FontConfig();

                        // 修改字体
                        fontConfig.isBold = fontSet.isBold;
                        fontConfig.IsItalic = fontSet.isItalic;
                        fontConfig.GrDirection = fontSet.GrDir;
                        txtGraphs[i].brush = null;
                        if (fontSet.FontFamilyName != null)
                            fontConfig.name = fontSet.FontFamilyName;
                        if (fontSet.Color1 != null && fontSet.Color1.A != 0)
                            fontConfig.color = fontSet.Color1;
                        if (fontSet.Color2 != null && fontSet.Color2.A != 0)
                            fontConfig.GrColor = fontSet.Color2;

                        if (fontSet.TxtStr != null)
                            txtGraphs[i].m_data.Value = fontSet.TxtStr;
                    }

                    var mDataItem = modular.GraphList.FirstOrDefault(o => o.TypeName == "Data");
                    if (mDataItem != null)
                    {
                        if (updateSet.DataSourceColor.A != 0)
                            mDataItem.fontConfig.color = updateSet.DataSourceColor;
                        if (updateSet.DataSourceFamilyName != null)
                            mDataItem.fontConfig.name = updateSet.DataSourceFamilyName;
                        mDataItem.fontConfig.isBold = updateSet.isBold;
                        mDataItem.fontConfig.IsItalic = updateSet.isItalic;
                    }
                }

                // Same rebuild as in UpdateModular: exactly four colors are needed, and only the
                // regenerated graph list is kept.
                if (modular.ModularType == ModularTypes.WireLessLcd)
                {
                    if (updateSet.FontSets?[0].WireLessColors.Count != 4)
                        return null;

                    StyleTypes style;
                    if (modular.name == "Sensor_Ring1")
                    {
                        style = StyleTypes.Ring1;
                    }
                    else
                    {
                        style = StyleTypes.Ring2;
                    }

                    SenSorTypes senSorType;
                    Dictionary<string, string> dic = new Dictionary<string, string>()
                        {
                            { "CPULOAD", "CPULoad"},
                            { "CPUTEMP", "CPUTemperature"},
                            { "GPULOAD", "GPULoad"},
                            { "GPUTEMP", "GPUTemperature"},
                        };
                    if (updateSet.DataSource != null && dic.ContainsKey(updateSet.DataSource))
                    {
                        senSorType = (SenSorTypes)Enum.Parse(typeof(SenSorTypes), dic[updateSet.DataSource]);
                    }
                    else
                    {
                        senSorType = SenSorTypes.FanRPM;
                    }

                    FontSet fontSet = updateSet.FontSets[0];
                    List<Color> wlColors = fontSet.WireLessColors;

                    StyleInfo info = new StyleInfo()
                    {
                        Color1 = wlColors[0],
                        MainFontColor = wlColors[1],
                        FontTopColor = wlColors[2],
                        FontBottomColor = wlColors[3],
                        FontFamily = fontSet.FontFamilyName
                    };
                    var sensorTheme = UpdateSensorModular(style, senSorType, info);
                    modular.GraphList = sensorTheme.GraphList;

                }


                return modular;
            }

            return null;
        }

        /// <summary>
        /// Measures the longest line of an item's multi-line text with the item's current font and
        /// stores that one line's height in LineHeight.
        /// </summary>
        private static void GetTxtLineHeight(GraphItem item)
        {
            Font font = GetFont(item.fontConfig);

            // The 200 by 200 bitmap only supplies a Graphics object for measuring. Its size does
            // not limit the measurement, and the 96 DPI resolution fixes the pixel result.
            var bitmap = new Bitmap(200, 200);
            bitmap.SetResolution(96, 96);
            using (var g = Graphics.FromImage(bitmap))
            {
                // Lines are split only on carriage-return line-feed pairs, and empty lines are
                // kept as empty strings.
                string[] strArr = item.m_data.Value.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                // The longest line is chosen by character count, not by measured width, and among
                // equal lengths the first wins; for the text ab, line break, xyz, it measures xyz.
                string tempString = strArr.OrderByDescending(o => o.Length).First();
                SizeF size = g.MeasureString(tempString, font);
                // The height is truncated to whole pixels, so 18.9 becomes 18.
                item.LineHeight = (int)size.Height;
            }
            // The bitmap and the Font are disposed here because GetFont creates a new Font on each
            // call; the family it came from stays in fontConfig.font.
            bitmap.Dispose();
            font?.Dispose();

        }
        /// <summary>
        /// Measures the longest line of a custom text item and resizes the whole theme around it,
        /// with 32 pixels of total margin and 6 extra pixels for each additional line.
        /// </summary>
        private static void UpdateCustomTextSize(Theme customtext, GraphItem item)
        {
            Font font = GetFont(item.fontConfig);

            var bitmap = new Bitmap(200, 200);
            bitmap.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                string[] strArr = item.m_data.Value.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string tempString = strArr.OrderByDescending(o => o.Length).First();
                SizeF size = g.MeasureString(tempString, font);

                // The line height goes to the theme's first Text or StaticText item, which is not
                // necessarily the item just measured.
                GraphItem graphTex = customtext.GraphList.FirstOrDefault(o => o.TypeName == "Text" || o.TypeName == "StaticText");
                if (graphTex != null)
                    graphTex.LineHeight = (int)size.Height;
                
                // Width and height are rounded up before the margin is added. For a longest line
                // measuring 120.3 by 18.2 in a three-line text, width is 121 + 32 = 153 and height
                // is 19 + 2 times 6 + 32 = 63.
                customtext.width = (int)Math.Ceiling(size.Width) + 32;
                customtext.height = (int)Math.Ceiling(size.Height) + (strArr.Length - 1) * 6 + 32;
            }
            bitmap.Dispose();
            font?.Dispose();
        }

        /// <summary>
        /// Builds a Font from a FontConfig. The bold and italic flags combine into the style, the
        /// family comes from the embedded cache or the system, and Arial is the fallback. It also
        /// stores the chosen family in fontConfig.font. The result may be null, and callers own and
        /// dispose it.
        /// </summary>
        private static Font GetFont(FontConfig fontConfig)
        {
            Font font = null;
            var style = FontStyle.Regular;
            // Regular is zero, so with neither flag set the style stays Regular.
            if (fontConfig.isBold)
            {
                style |= FontStyle.Bold;
            }
            if (fontConfig.IsItalic)
            {
                style |= FontStyle.Italic;
            }

            string fName = fontConfig.name;


            try
            {
                // Both spellings of this font name are mapped to "Cubic 11" before the cache
                // lookup.
                if (fName == "俐方体11号" || fName == "俐方體11號")
                    fName = "Cubic 11";


                // A name not in the cache is resolved by the system; new FontFamily throws
                // ArgumentException for a family that is not installed, which sends control to the
                // Arial fallback.
                fontConfig.font = FontFamilyCaches.ContainsKey(fName) ? FontFamilyCaches[fName] : new FontFamily(fName);
                font = new Font(fontConfig.font, fontConfig.size, style);
            }
            catch (Exception)
            {
                // If Arial also fails, the exception is swallowed and null is returned.
                try
                {
                    font = new Font(new FontFamily("Arial"), fontConfig.size, style);
                }
                catch (Exception)
                {
                }
            }
            return font;
        }

        #region 无线显示器系列
        //获取无线显示器Modular
        internal static Theme UpdateSensorModular(StyleTypes _styleType, SenSorTypes _senSorType, StyleInfo _styleInfo)
        {
            // Builds a new 300 by 300 module theme holding one GraphSensor at the origin for the
            // given style, sensor and colors, with value "0". Any exception during construction,
            // including an out-of-range sensor in GetSensorDsStr, returns null.
            try
            {
                ObservableCollection<GraphItem> graphs = new ObservableCollection<GraphItem>();
                GraphSensor item = new GraphSensor(_styleType, _senSorType, _styleInfo)
                {
                    posX = 0,
                    posY = 0,
                    m_data = new M_Data(GetSensorDsStr(_senSorType))
                };
                item.m_data.Value = "0";
                // The sensor graph's zoom is fixed at 0.75, whatever ZoomRate the UpdateSet
                // carries.
                item.ZoomRate = 0.75f;
                graphs.Add(item);
                return new Theme
                {
                    ThemeType = ThemeTypes.Modulars,
                    width = 300,
                    height = 300,
                    GraphList = graphs
                };
            }
            catch (Exception)
            {
                return null;
            }

        }

        //获取传感器显示值
        internal static string GetSensorDsStr(SenSorTypes _senSorType)
        {
            // The enum's numeric value indexes this seven-entry table, so the order of SenSorTypes
            // must match it; a value outside 0 to 6 throws IndexOutOfRangeException.
            string[] strs = { "CPULOAD", "CPUTEMP", "CPUTEMP_F", "GPULOAD", "GPUTEMP", "GPUTEMP_F", "CPUFAN" };
            return strs[(int)_senSorType];
        }

        #endregion

        //获取缩小静态图片大小的主题内存
        public static void GetMinTheme(Theme theme)
        {
            // Drops cached bitmaps from a theme, its child themes and their children, three levels
            // in all; deeper themes are not visited. A null theme is ignored.
            if (theme == null)
                return;

            // Each level passes its own template flag, so a template child clears more than a
            // non-template parent.
            ClearBitmap(theme.GraphList, theme.ThemeType == ThemeTypes.Template);
            if (theme.ThemeList != null && theme.ThemeList.Count > 0)
            {
                foreach (Theme temp in theme.ThemeList)
                {
                    ClearBitmap(temp.GraphList, temp.ThemeType == ThemeTypes.Template);
                    if (temp.ThemeList != null && temp.ThemeList.Count > 0)
                    {
                        foreach (Theme temp2 in temp.ThemeList)
                        {
                            ClearBitmap(temp2.GraphList, temp2.ThemeType == ThemeTypes.Template);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears bitmaps from the first Animation or Image item in the list. O_bitmap is always
        /// cleared, S_bitmap is cleared for animations, and the main bitmap only when the owning
        /// theme is a template. A null or empty list does nothing.
        /// </summary>
        internal static void ClearBitmap(ObservableCollection<GraphItem> graphItems, bool IsTemplate)
        {
            if(graphItems == null || graphItems.Count == 0)
                return;

            foreach (GraphItem item in graphItems)
            {
                if (item.TypeName == "Animation")
                {
                    GraphAnimation animation = item as GraphAnimation;
                    if (animation != null)
                    {
                        animation.O_bitmap = null;
                        animation.S_bitmap = null;
                        if (IsTemplate)
                            animation.bitmap = null;
                    }
                    // The loop ends at the first Animation or Image item found, so later image or
                    // animation items in the same list keep their bitmaps.
                    break;
                }
                else if (item.TypeName == "Image")
                {
                    GraphImage graphImage = item as GraphImage;
                    if (IsTemplate)
                    {
                        graphImage.bitmap = null;
                    }
                    graphImage.O_bitmap = null;
                    break;
                }
            }

        }

    }
}
