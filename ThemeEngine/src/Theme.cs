/*
 * Holds one display theme: its size, render and data-source settings, graph items, child themes,
 * video paths and split-screen H.264 byte slots. The sized constructor creates the graph list and
 * a blank bitmap; a theme built with the parameterless constructor gets its graph list from
 * deserialization or from the caller. SetBackImg and SetBackImgByVideoNail change only the first
 * Image or Animation item. LoadFont resolves each item's font and records the missing ones. Save
 * and Read go through Utils while holding one static lock, and Clone deep-copies the graph items
 * and child themes.
 */
using DiscInfoManage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace ThemeEngine
{
	/// <summary>
	/// 主题
	/// </summary>
	[Serializable]
    public class Theme : IDisposable, ICloneable
    {
        /// <summary>
        /// Static, so one lock is shared by every Theme: a Save on one instance blocks a Read or
        /// Save on any other until it finishes.
        /// </summary>
        private static object lockobj = new object();

        public ThemeTypes ThemeType { get; set; } = ThemeTypes.Template;
        public RenderModeTypes RenderMode { get; set; } = RenderModeTypes.D2; //渲染模式
        public ThemeModes ThemeMode { get; set; } = ThemeModes.Static;//实时数据端口模式
        public ModularTypes ModularType { get; set; }//面板类型
        public ScreenTypes ScreenType { get; set; }//屏幕类型
        public ThemeDataSourcTypes DataSourceType { get; set; }//数据来源
        public int X { get; set; } = 0;
        public int Y { get; set; } = 0;

		/// <summary>
		/// 动画设置
		/// </summary>
		public AnimationSettings AnimationSetting { get; set; }
		/// <summary>
		/// orgX and orgY are kept apart from X and Y.
		/// </summary>
		public int orgX { get; set; }
        public int orgY { get; set; }
        internal bool setColor { get; set; }
        internal Color frontColor { get; set; }//前景颜色
        internal Color backColor { get; set; }//背景颜色
        /// <summary>
        /// 是否模仿CAM主题
        /// </summary>
        internal bool isVisualTheme { get; set; }
		/// <summary>
		/// 能被删除的主题
		/// </summary>
		public bool IsRemovable { get => !isTempTheme; set => isTempTheme = !value; }
		/// <summary>
		/// 临时主题，调试客户问题主题需要
		/// </summary>
		public bool isTempTheme { get; set; }
        /// <summary>
        /// 模仿CAM的主题，AIDA
        /// </summary>
        internal bool isAidaTheme { get; set; }
        /// <summary>
        /// 是否AIDA模拟的透明模式
        /// </summary>
        internal bool isAidaTransparent { get; set; }
        /// <summary>
        /// AIDA主题加载标识
        /// </summary>
        internal string aidaLoadMark { get; set; }

        /// <summary>
        /// A public field rather than a property, so it is stored and copied along with the other
        /// instance data.
        /// </summary>
        public bool IsCreateTemplate = false;
        internal bool reload { get; set; }
        /// <summary>
        /// 主题名称
        /// </summary>
        public string name { get; set; }
        internal string Gid { get; set; }
        /// <summary>
        /// 是否横屏
        /// </summary>
        public bool isLanscape { get; set; }
        /// <summary>
        /// 宽度
        /// </summary>
        public int width { get; set; }
        /// <summary>
        /// 高度
        /// </summary>
        public int height { get; set; }

        public string themePath { get; set; }
        public Bitmap themePic { get; set; }
		/// <summary>
		/// 视频第一帧
		/// </summary>
		public Bitmap VideoPic { get; set; }
		public int VideoFrameRate { get; set; }
		public Bitmap BgImg { get; set; }//视频背景
		SplitTypes _SplitType = SplitTypes.None;
        /// <summary>
        /// The setter also rewrites the three ImgH264Bytes slots from embedded resources, so set
        /// SplitType after any manual change to those slots, or that change will be overwritten.
        /// </summary>
        public SplitTypes SplitType { get { return _SplitType; } set {
                _SplitType = value;
                // Rebuilds the three-slot list if it was nulled, for example by a deserialized
                // theme, so the index writes below cannot fail.
                if (ImgH264Bytes == null)
                {
                    ImgH264Bytes = new List<byte[]> { null, null, null };
                }
                // None clears all three slots; for any value other than None, Dual or Triple the
                // slots are left as they were.
                if (value == SplitTypes.None)
                {
                    ImgH264Bytes[0] = null;
                    ImgH264Bytes[1] = null;
                    ImgH264Bytes[2] = null;
                }
                else if (value == SplitTypes.Dual)
                {
                    // Dual fills two slots with two different resources and leaves the third null.
                    ImgH264Bytes[0] = Properties.Resources.ll_Dual1;
                    ImgH264Bytes[1] = Properties.Resources.ll_Dual2;
                    ImgH264Bytes[2] = null;
                }
                else if (value == SplitTypes.Triple)
                {
                    // Triple puts the same resource array in all three slots.
                    ImgH264Bytes[0] = Properties.Resources.ll_Triple;
                    ImgH264Bytes[1] = Properties.Resources.ll_Triple;
                    ImgH264Bytes[2] = Properties.Resources.ll_Triple;
                }
             
                    } }
        /// <summary>
        /// 目标路径
        /// </summary>
        internal string o_videoPath { get; set; }
        /// <summary>
        /// 视频名称
        /// </summary>
        internal string videoName { get; set; }
        public string videoPath { get; set; }
        public string videoPath2 { get; set; }
        public string videoPath3 { get; set; }
        public string videoPathAlpha { get; set; }
        public bool IsMerged { get; set; }
        public bool IsHide { get; set; }
        public int VideoDuration { get; set; }//时长
        /// <summary>
        /// 需要用到的字体列表
        /// </summary>
        [field: NonSerialized]
        internal List<string> needFontList { get; set; }

		/// <summary>
		/// Keyed by an int, each value a raw byte array.
		/// </summary>
		public Dictionary<int, byte[]> Frames { get; set; } = new Dictionary<int, byte[]>();

		public ObservableCollection<GraphItem> GraphList { get; set; }
        public List<Theme> ThemeList { get; set; }
        /// <summary>
        /// Always three slots, indexed 0 to 2 by the SplitType setter.
        /// </summary>
        public List<byte[]> ImgH264Bytes { get; set; } = new List<byte[]> { null, null, null };
        float _ZoomRate { get; set; } = 1;

        /// <summary>
        /// A stored zero reads back as 1, so a scale factor of zero never reaches a caller; set 0
        /// and ZoomRate returns 1.
        /// </summary>
        public float ZoomRate { get { return _ZoomRate == 0 ? 1 : _ZoomRate; } set { _ZoomRate = value; } }

        public List<String> _AcceptDataList;
        /// <summary>
        /// 是否可以接受这些数据
        /// </summary>
        public List<String> AcceptDataList { 
            get { 
                // Rebuilt on every read while the list is null or empty, so a caller who assigns
                // an empty list gets the computed default on the next read.
                if (_AcceptDataList == null || _AcceptDataList.Count == 0)
                {
                    _AcceptDataList = new List<string>();
                    // For these five panel types, name must not be null, because Contains is
                    // called on it.
                    if ( ModularType== ModularTypes.D2C2 || ModularType == ModularTypes.TextGraphic || ModularType ==  ModularTypes.TextGraphicData || ModularType ==  ModularTypes.TextGraphicGrData || ModularType == ModularTypes.GraphC2TextC2DataC1)
                    {
                            // Names with Bar, Donut or Stream get the short 14-key list; 3 keys
                            // are then added, giving 17 entries.
                            if (name.Contains("Bar") || name.Contains("Donut") || name.Contains("Stream"))
                        {
                            _AcceptDataList = new List<string>{
                    "CPUTEMP",
                    "CPUTEMP_F",
                    "CPUCLOCK",
                    "CPUCLOCK_G",
                    "CPULOAD",
                    "GPUTEMP",
                    "GPUTEMP_F",
                    "GPUCLOCK",
                    "GPUCLOCK_G",
                    "GPULOAD",
                    "HDDTEMP",
                    "HDDTEMP_F",
                    "DRVLOAD",
                    "RAMLOAD"
                };
                        }
                        else
                        {
                            // Other names in these panel types get the 31-key list, which adds
                            // power, fan, voltage, pump, case fans and network speed; with the 3
                            // appended keys that is 34 entries.
                            _AcceptDataList = new List<string>{
                    "CPUTEMP",
                    "CPUTEMP_F",
                    "CPUCLOCK",
                    "CPUCLOCK_G",
                    "CPULOAD",
                    "GPUTEMP",
                    "GPUTEMP_F",
                    "GPUCLOCK",
                    "GPUCLOCK_G",
                    "GPULOAD",
                    "HDDTEMP",
                    "HDDTEMP_F",
                    "DRVLOAD",
                    "CPUPWR",
                    "CPUFAN",
                    "CPUVOLTAGE",
                    "GPUPWR",
                    "GPUFAN",
                    "GPUVOLTAGE",
                    "PUMP",
                    "CASEFAN1",
                    "CASEFAN2",
                    "CASEFAN3",
                    "CASEFAN4",
                    "CASEFAN5",
                    "CASEFAN6",
                    "CASEFAN7",
                    "CASEFAN8",
                    "UPSPEED",
                    "DOWNDSPEED",
                    "RAMLOAD"
                };

                    }
                        _AcceptDataList.Add("RAM_GB");
                        _AcceptDataList.Add("WATERTEMPC");
                        _AcceptDataList.Add("WATERTEMPF");
                        // Returns at once, so the wireless check below is reached only for panel
                        // types outside the group above.
                        return _AcceptDataList;
                    }
                    // WireLessLcd accepts just 4 keys; any other panel type gets an empty list,
                    // which is rebuilt again on the next read.
                    if(this.ModularType==ModularTypes.WireLessLcd)
                        {
                            _AcceptDataList = new List<string>
                            {
                                "CPUTEMP", "CPULOAD", "GPUTEMP", "GPULOAD"
                            };
                        }
                }
                return _AcceptDataList;
            }
            set
            {
                _AcceptDataList = value;
            }
        }

        #region ==构造方法==
        /// <summary>
        /// 构造方法
        /// </summary>
        public Theme()
        {
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public Theme(int width, int height)
        {
            // Only this constructor creates GraphList; the parameterless one leaves it null.
            this.GraphList = new ObservableCollection<GraphItem>();//创建图形列表

            this.width = width;//设置宽
            this.height = height;//设置高
            // The bitmap is sized to the theme and released by Dispose.
            themePic = new Bitmap(width, height);//创建位图
        }
        #endregion
        public void ResetValue()
        {
            foreach (GraphItem item in this.GraphList)
            {
                // Items with no sensor data are skipped.
                if (item.m_data != null) item.m_data.ResetValue();//旧数据清零
            }
        }
        /// <summary>
        /// 检测字体情况
        /// </summary>
        public void CheckFont()
        {
            // Joins the missing font names, each followed by a comma; A and B give "A,B,".
            if (needFontList != null && needFontList.Count > 0)//判断需要的字体个数
            {
                string msg = "";
                foreach (string item in needFontList)
                {
                    msg += item + ",";
                }
            }
        }

        /// <summary>
        /// 设置图片背景
        /// </summary>
        /// <param name="backBitmap"></param>
        public void SetBackImg(Bitmap backBitmap, bool setIgnore = false, bool resetPos = false)
        {
            // Only the first item whose TypeName is Image or Animation is touched; the break after
            // each branch stops the loop there.
            foreach (GraphItem item in this.GraphList)
            {
                if (item.TypeName == "Image")
                {
                    GraphImage img = (GraphImage)(item);
                    // With setIgnore the bitmap, videoPath and position stay as they were; only
                    // the ignore flag is raised.
                    if (setIgnore)
                    {
                        img.ignoreImgVideoMode = true;
                    }
                    else
                    {
                        img.ignoreImgVideoMode = false;
                        img.SetBitmap(backBitmap);
                        // Assigning a still image clears videoPath.
                        this.videoPath = null;
                        if (resetPos)
                        {
                            img.posX = 0;
                            img.posY = 0;
                        }
                    }
                    break;
                }
                else if (item.TypeName == "Animation")
                {
                    // Same steps as the Image branch, applied to an animation item.
                    GraphAnimation img = (GraphAnimation)(item);
					if (setIgnore)
					{
						img.ignoreImgVideoMode = true;
					}
					else
					{
						img.ignoreImgVideoMode = false;
						img.SetBitmap(backBitmap);
						this.videoPath = null;
						if (resetPos)
						{
							img.posX = 0;
							img.posY = 0;
						}
					}

					break;
                }
            }
        }

        /// <summary>
        /// Like SetBackImg without options: the position is always reset to 0,0 and videoPath is
        /// kept.
        /// </summary>
        public void SetBackImgByVideoNail(Bitmap backBitmap)
        {
            foreach (GraphItem item in this.GraphList)
            {
                if (item.TypeName == "Image")
                {
                    GraphImage img = (GraphImage)(item);
                    img.SetBitmap(backBitmap);
                    // The ignore flag is set only for Image items; the Animation branch below
                    // leaves its flag unchanged.
                    img.ignoreImgVideoMode = true;
                    img.posX = 0;
                    img.posY = 0;
                    break;
                }
                else if (item.TypeName == "Animation")
                {
                    GraphAnimation img = (GraphAnimation)(item);
                    img.SetBitmap(backBitmap);
                    img.posX = 0;
                    img.posY = 0;
                    break;
                }
            }
        }

        /// <summary>
        /// 更新路径
        /// </summary>
        /// <param name="path"></param>
        public void UpdatePath(string path)
        {
            // No separator is inserted, so path must end with one: "D:\t\" plus name "Blue" gives
            // "D:\t\Blue".
            this.themePath = path + this.name;
            if (this.videoPath != null && this.videoPath.Length > 1)
            {
                // Keeps only the text after the last backslash; videoPath "C:\a\v.mp4" with path
                // "D:\t\" becomes "D:\t\v.mp4".
                string[] arr = this.videoPath.Split('\\');
                if (arr.Length > 0)
                {
                    this.videoPath = path + arr[arr.Length - 1];
                }
            }
        }

        /// <summary>
        /// 字体载入
        /// </summary>
        public void LoadFont()
        {
            // The list is rebuilt on every call, so names reported before are dropped unless they
            // are still missing.
            this.needFontList = new List<string>();//创建字体列表
            foreach (GraphItem item in this.GraphList)
            {
                if (item.fontConfig != null)
                {
                    //判断字体是不是在临时列表里(预设有哪些字体)
                    if (FontConfig.TempFonts.Families.Where(x => x.GetName(CultureInfo.GetCultureInfo("zh-CN").LCID) == item.fontConfig.name).Count() > 0)
                    {
                        item.fontConfig.font = FontConfig.TempFonts.Families.Where(x => x.GetName(CultureInfo.GetCultureInfo("zh-CN").LCID) == item.fontConfig.name).First();
                    }
                    else if (FontConfig.SystemFonts.Where(x => x.GetName(CultureInfo.GetCultureInfo("zh-CN").LCID) == item.fontConfig.name).Count() == 0) //判断字体是不是存在
                    {
                        // If GDI+ does not know the name it builds the Font with a substitute
                        // family, so a Name that differs from the requested one, both as given and
                        // as the zh-CN family name, means the font is missing.
                        using (var testFont = new Font(item.fontConfig.name, 10, FontStyle.Regular, GraphicsUnit.Pixel))//先测试是否有对应全名的字体
                        {
                            if (testFont.Name != item.fontConfig.name && (testFont.FontFamily.GetName(CultureInfo.GetCultureInfo("zh-CN").LCID) != item.fontConfig.name))
                            {
                                // A missing font is marked uninstalled and added to needFontList
                                // once, however many items use it.
                                item.fontConfig.uninstalled = true;//设置成未安装 
                                if (!this.needFontList.Contains(item.fontConfig.name)) { this.needFontList.Add(item.fontConfig.name); }//添加到缺少字体列表    
                            }
                            else
                            {
                                item.fontConfig.font = new FontFamily(item.fontConfig.name);//获取FontFamily对象
                            }
                        }
                    }
                    else
                    {
                        // Reached when an installed system family has the matching zh-CN name.
                        item.fontConfig.font = new FontFamily(item.fontConfig.name);//获取FontFamily对象
                    } //检测字体完毕
                }
            }
        }

        /// <summary>
        /// 保存deskThemes
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool Save(string path = null)
        {
            lock (lockobj)
            {
                // A null path saves back to the location set by Read or UpdatePath.
                if (path == null) { path = this.themePath; }
                return Utils.WriteInfo(path, this);
            }
        }

        /// <summary>
        /// 读取deskThemes
        /// </summary>
        /// <param name="path"></param>
        /// <param name="readfont"></param>
        /// <returns></returns>
        public static Theme Read(string path, bool readfont = true)
        {
            lock (lockobj)
            {
                // The result of Utils.ReadInfo is cast straight to Theme, so any other type throws
                // InvalidCastException.
                Theme newTheme = (Theme)Utils.ReadInfo(path);//读取
                // The path the theme was read from becomes themePath, so a later Save() with no
                // argument writes back to the same file.
                newTheme.themePath = path;//路径
                newTheme.reload = false;//设置为没加载过
                return newTheme;
            }
        }

        /// <summary>
        /// 主题的自我销毁
        /// </summary>
        public void Dispose()
        {
            // Only themePic is disposed here; VideoPic and BgImg are not touched.
            if (this.themePic != null) this.themePic.Dispose();
        }

        /// <summary>
        /// 获取当前元素使用的传感器
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public M_Data GetDataFromList(string name, string subname = null)
        {
            // Returns the first matching item's data, in list order; items without data are
            // skipped.
            foreach (GraphItem item in this.GraphList)
            {
                if (item.m_data == null)
                    continue;
                if (item.m_data.DataName == name)
                {
                    // A null subname matches any SubName; otherwise both the name and the SubName
                    // must be equal.
                    if (subname == null)
                        return item.m_data;
                    else
                    {
                        if (subname == item.m_data.SubName)
                            return item.m_data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies references, so bitmaps, Frames, ImgH264Bytes and
            // AcceptDataList stay shared with the source.
            Theme item = (Theme)this.MemberwiseClone();
            // The two lists are replaced with new ones, so adding to or removing from the clone's
            // lists does not change the source.
            item.GraphList = new ObservableCollection<GraphItem>();
            item.ThemeList = new List<Theme>();
            if (this.GraphList != null)
            {
                // Each graph item is cloned through its own Clone.
                foreach (GraphItem graph in this.GraphList)
                    item.GraphList.Add(graph.Clone());
            }
            if (this.ThemeList != null && this.ThemeList.Count > 0)
            {
                // Child themes are cloned recursively, so a whole tree of nested themes is copied.
                foreach (Theme child in this.ThemeList)
                    item.ThemeList.Add((Theme)child.Clone());
            }
            return item;
        }
	}
}
