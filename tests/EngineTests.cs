/*
 * Exercises the static engine end to end: font start-up, loading the 3D date cache from a folder,
 * saving and reading themes, turning a theme into an UpdateSet and applying one back, and trimming
 * bitmaps before a theme is kept. Most tests build a theme in memory, call GetModularSetting to
 * read its settings, edit the returned UpdateSet, then pass it to UpdateModular or
 * UpdateModularNew and check that the items changed in place. Engine caches, GraphItem.Date3DCache
 * and M_Data.MaxVals are static and shared across tests, so the assembly turns off parallel test
 * runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using ThemeEngine;
using ThemeEngine.GraphSpecs;
using Xunit;
using Engine = ThemeEngine.ThemeEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class EngineTests
    {
        [Fact]
        public void Init_CachesBundledFontUnderEnglishName_AndLoadsOnce()
        {
            Assert.True(Engine.Init());
            Assert.True(Engine.FontFamilyCaches.ContainsKey("Noto Sans"));
            Assert.Single(FontConfig.TempFonts.Families);
            // A second Init still returns true but must not load the bundled font again, so the
            // private collection keeps a single family.
            Assert.True(Engine.Init());
            Assert.Single(FontConfig.TempFonts.Families);
        }

        [Fact]
        public void SetModularPath_ReadsDate3DCache_AndFolderWithoutOneLeavesNull()
        {
            string dir = Items.NewDir();
            // WriteInfo serializes the cache under the file name that SetModularPath looks for in
            // the folder.
            Assert.True(Utils.WriteInfo(Path.Combine(dir, "Date3DCache.cache"), new D3Cache { name = "dates" }));
            Engine.SetModularPath(dir);
            Assert.Equal("dates", GraphItem.Date3DCache.name);

            // A folder without that file sets the shared cache to null instead of keeping the one
            // read above.
            Engine.SetModularPath(Items.NewDir());
            Assert.Null(GraphItem.Date3DCache);
        }

        [Fact]
        public void SaveThenRead_KeepsItemsFontsAndData_AtThePathRead()
        {
            // themePath starts as a different value, so the read can show that Read replaces it
            // with the path it was given.
            var theme = new Theme(100, 80) { name = "t1", ModularType = ModularTypes.General, themePath = "elsewhere", IsRemovable = true };
            theme.GraphList.Add(Items.Text("Text", "StaticText", "CPU", Color.Red));
            var chart = new GraphLine(new M_Data("CPULOAD")) { FillColor = Color.Blue };
            // Setting Value on the chart's data also queues it, which is what DataQueue is checked
            // for after the read.
            chart.m_data.Value = "42";
            theme.GraphList.Add(chart);
            string path = Path.Combine(Items.NewDir(), "t1");

            Assert.True(theme.Save(path));
            Theme read = Theme.Read(path);

            Assert.Equal(path, read.themePath);
            Assert.Equal("t1", read.name);
            Assert.True(read.IsRemovable);
            Assert.Equal(new[] { "Text", "Chart" }, read.GraphList.Select(o => o.TypeName));
            Assert.Equal(Items.Sans, read.GraphList[0].fontConfig.name);
            Assert.Equal(Color.Red.ToArgb(), read.GraphList[0].fontConfig.color.ToArgb());
            Assert.Equal("CPU", read.GraphList[0].m_data.Value);
            var readChart = Assert.IsType<GraphLine>(read.GraphList[1]);
            Assert.Equal(Color.Blue.ToArgb(), readChart.FillColor.ToArgb());
            Assert.Equal(new[] { "42" }, readChart.m_data.DataQueue);
            // Saving under a folder that does not exist reports failure with false rather than
            // throwing.
            Assert.False(theme.Save(Path.Combine(path, "no-such-folder", "t2")));
        }

        /// <summary>
        /// Builds the 300 by 300 General panel the update tests share: a "CPU" label, a "%" label
        /// at size 20, a CPUTEMP data item at size 40 with posY 100, then the item under test. The
        /// data item is therefore always GraphList[2].
        /// </summary>
        private static Theme GeneralPanel(GraphItem extra)
        {
            var theme = new Theme(300, 300) { ModularType = ModularTypes.General };
            theme.GraphList.Add(Items.Text("Text", "StaticText", "CPU", Color.White));
            theme.GraphList.Add(Items.Text("StaticText", "StaticText", "%", Color.White, 20));
            var data = Items.Text("Data", "CPUTEMP", "45", Color.White, 40);
            data.posY = 100;
            theme.GraphList.Add(data);
            theme.GraphList.Add(extra);
            return theme;
        }

        [Fact]
        public void GetModularSettingThenUpdateModularNew_AppliesColoursAndSource_AndFanSourceShrinksData()
        {
            var bar = new GraphArchBar { FrontColor = Color.Red, m_data = new M_Data("CPUTEMP") };
            Theme theme = GeneralPanel(bar);
            var chart = new GraphLine(new M_Data("CPUTEMP"));
            theme.GraphList.Add(chart);

            // Only the two label items become FontSets, in list order; the data item supplies
            // DataSource instead.
            UpdateSet set = Engine.GetModularSetting(theme);
            Assert.Equal(new[] { "CPU", "%" }, set.FontSets.Select(o => o.TxtStr));
            Assert.Equal("CPUTEMP", set.DataSource);
            // DataSource2Color is expected as SkyBlue with alpha 40, not the bar's own red
            // FrontColor.
            Assert.Equal(Color.FromArgb(40, Color.SkyBlue), set.DataSource2Color);

            set.FontSets[0].Color1 = Color.Orange;
            set.DataSourceColor = Color.Lime;
            set.DataSource2Color = Color.Blue;
            set.DataSource2Color2 = Color.Yellow;
            // Switching to the fan source triggers the layout change checked below, on top of the
            // colour and source updates.
            set.DataSource = "CPUFAN";
            Assert.Same(theme, Engine.UpdateModularNew(theme, set));

            GraphItem data = theme.GraphList[2];
            Assert.Equal(Color.Orange, theme.GraphList[0].fontConfig.color);
            Assert.Equal(Color.Lime, data.fontConfig.color);
            Assert.Equal("CPUFAN", data.m_data.DataName);
            // DataSource2Color feeds the bar's FrontColor and the chart's FillColor;
            // DataSource2Color2 feeds their BackColor and LineColor.
            Assert.Equal(new[] { Color.Blue, Color.Yellow }, new[] { bar.FrontColor, bar.BackColor });
            Assert.Equal(new[] { Color.Blue, Color.Yellow }, new[] { chart.FillColor, chart.LineColor });
            Assert.Equal("CPUFAN", bar.m_data.DataName);
            Assert.Equal("CPUFAN", chart.m_data.DataName);
            // With a fan source both font sizes drop to three quarters, 40 to 30 and 20 to 15, and
            // the data item moves down 15, from posY 100 to 115.
            Assert.Equal(30, data.fontConfig.size);
            Assert.Equal(115, data.posY);
            Assert.Equal(15, theme.GraphList[1].fontConfig.size);

            // Going back to a non-fan source restores 40, 100 and 20 exactly, so the shrink is
            // undone and not compounded on repeated calls.
            set.DataSource = "GPULOAD";
            Engine.UpdateModularNew(theme, set);
            Assert.Equal(40, data.fontConfig.size);
            Assert.Equal(100, data.posY);
            Assert.Equal(20, theme.GraphList[1].fontConfig.size);
        }

        [Fact]
        public void UpdateModular_ThemeWithoutTextItemsStillTakesDataColour()
        {
            // The theme holds only a data item and no label items, yet both update methods must
            // still apply the data colour.
            var theme = new Theme(300, 300) { ModularType = ModularTypes.General };
            GraphItem data = Items.Text("Data", "CPUTEMP", "45", Color.White);
            theme.GraphList.Add(data);
            UpdateSet set = Engine.GetModularSetting(theme);

            set.DataSourceColor = Color.Lime;
            Assert.Same(theme, Engine.UpdateModular(theme, set));
            Assert.Equal(Color.Lime, data.fontConfig.color);
            set.DataSourceColor = Color.Red;
            Assert.Same(theme, Engine.UpdateModularNew(theme, set));
            Assert.Equal(Color.Red, data.fontConfig.color);
        }

        [Fact]
        public void UpdateModular_CustomTextResizesThemeToItsText()
        {
            // The theme starts at 10 by 10 so the resize is plain to see.
            var theme = new Theme(10, 10) { ModularType = ModularTypes.CustomText };
            theme.GraphList.Add(Items.Text("Text", "StaticText", "x", Color.White, 30));
            var set = new UpdateSet { FontSets = new List<FontSet> { new FontSet { TxtStr = "Hello\r\nWorld!!", FontFamilyName = Items.Sans, Color1 = Color.Red } } };

            Engine.UpdateModular(theme, set);

            // The expected size is measured here with the same family at size 30. Width is the
            // width of "World!!" plus 32, and height is one line's height plus 6 plus 32. For
            // example, a 120.3 by 46.1 measure gives 121 + 32 = 153 wide and 47 + 6 + 32 = 85
            // high.
            SizeF size;
            using (var bitmap = new Bitmap(200, 200))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(new FontFamily(Items.Sans), 30))
                size = g.MeasureString("World!!", font);
            Assert.Equal("Hello\r\nWorld!!", theme.GraphList[0].m_data.Value);
            Assert.Equal(Color.Red, theme.GraphList[0].fontConfig.color);
            Assert.Equal((int)System.Math.Ceiling(size.Width) + 32, theme.width);
            Assert.Equal((int)System.Math.Ceiling(size.Height) + 6 + 32, theme.height);
        }

        [Fact]
        public void UpdateModular_WireLessLcdRebuildsSensorFromSourceAndColours()
        {
            // The test expects the "Ring1" ending of the name to become StyleTypes.Ring1.
            var theme = new Theme(300, 300) { ModularType = ModularTypes.WireLessLcd, name = "Sensor_Ring1" };
            // A plain GraphItem sits in the list so the test can show that the update replaces the
            // whole list with one GraphSensor.
            theme.GraphList.Add(new GraphItem());
            var colours = new List<Color> { Color.Red, Color.Lime, Color.Blue, Color.Yellow };
            // The first FontSet carries exactly four colours; the three-colour case at the end is
            // rejected.
            var set = new UpdateSet { DataSource = "GPUTEMP", FontSets = new List<FontSet> { new FontSet { WireLessColors = colours, FontFamilyName = "Noto Sans" } } };

            Engine.UpdateModular(theme, set);

            var sensor = Assert.IsType<GraphSensor>(Assert.Single(theme.GraphList));
            Assert.Equal(ThemeEngine.Contr.StyleTypes.Ring1, sensor.styleType);
            Assert.Equal(ThemeEngine.Contr.SenSorTypes.GPUTemperature, sensor.senSorType);
            Assert.Equal("GPUTEMP", sensor.m_data.DataName);
            // Reading the setting back must return the same source, colours and font, so a
            // get-then-update round trip loses nothing.
            UpdateSet read = Engine.GetModularSetting(theme);
            Assert.Equal("GPUTEMP", read.DataSource);
            Assert.Equal(colours, read.FontSets[0].WireLessColors);
            Assert.Equal("Noto Sans", read.FontSets[0].FontFamilyName);

            set.DataSource = "CPUFAN";
            Engine.UpdateModular(theme, set);
            Assert.Equal(ThemeEngine.Contr.SenSorTypes.FanRPM, ((GraphSensor)theme.GraphList[0]).senSorType);
            Assert.Equal("CPUFAN", theme.GraphList[0].m_data.DataName);
            // Feeding the theme's own setting back through either method keeps FanRPM.
            Assert.Same(theme, Engine.UpdateModular(theme, Engine.GetModularSetting(theme)));
            Assert.Same(theme, Engine.UpdateModularNew(theme, Engine.GetModularSetting(theme)));
            Assert.Equal(ThemeEngine.Contr.SenSorTypes.FanRPM, ((GraphSensor)theme.GraphList[0]).senSorType);

            set.FontSets[0].WireLessColors = colours.Take(3).ToList();
            // With only three colours, UpdateModular returns null instead of the theme.
            Assert.Null(Engine.UpdateModular(theme, set));
        }

        [Fact]
        public void UpdateModularNew_RecoloursWless04AndWless05()
        {
            var wless04 = new FlexWLessTheme04 { posX = 0, posY = 0, m_data = new M_Data("CPULOAD") { Value = "50" } };
            // Both colours start white, so any red or blue found after the update came from the
            // UpdateSet.
            wless04.UpdateColor(Color.White, Color.White);
            Theme theme = GeneralPanel(wless04);
            // One empty FontSet is enough. The point is that DataSource2Color goes to the outer
            // arc or left arrow, and DataSource2Color2 goes to the data colour or right arrow.
            var set = new UpdateSet { FontSets = new List<FontSet> { new FontSet() }, DataSource = "CPULOAD", DataSource2Color = Color.Red, DataSource2Color2 = Color.Blue };

            Engine.UpdateModularNew(theme, set);

            Assert.Equal(Color.Red, wless04.outerArcColor);
            Assert.Equal(Color.Blue, wless04.dataColor);
            using (Bitmap bitmap = Items.White(300, 300))
            {
                using (var g = Graphics.FromImage(bitmap)) wless04.Render(g);
                // With Value 50, the middle row is expected red at x 289 and still white at x 10.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(289, 150).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(10, 150).ToArgb());
                Assert.True(Items.Has(bitmap, Color.Blue));
            }

            var wless05 = new FlexWLessTheme05 { posX = 0, posY = 0, m_data = new M_Data("CPULOAD") };
            theme = GeneralPanel(wless05);
            Engine.UpdateModularNew(theme, set);

            Assert.Equal(Color.Red, wless05.leftArrowColor);
            Assert.Equal(Color.Blue, wless05.rightArrowColor);
            using (Bitmap bitmap = Items.White(300, 300))
            {
                using (var g = Graphics.FromImage(bitmap)) wless05.Render(g);
                // The left arrow is expected red left of centre, the right arrow blue right of it,
                // and black near the top.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(135, 150).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(165, 150).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(150, 40).ToArgb());
            }
        }

        /// <summary>
        /// Builds a theme of the given type holding one item and the given child themes, so
        /// GetMinTheme's walk can be checked at several depths.
        /// </summary>
        private static Theme WithImage(ThemeTypes type, GraphItem item, params Theme[] children)
        {
            return new Theme { ThemeType = type, GraphList = new ObservableCollection<GraphItem> { item }, ThemeList = children.ToList() };
        }

        [Fact]
        public void GetMinTheme_TemplatesDropSourceBitmap_EachThemeByItsOwnType()
        {
            // Each image gets both a working bitmap and an O_bitmap, so the test can tell which of
            // the two is dropped.
            GraphImage Image() { var image = new GraphImage(); image.SetBitmap(new Bitmap(2, 2)); image.O_bitmap = new Bitmap(1, 1); return image; }
            var animation = new GraphAnimation { bitmap = new Bitmap(2, 2), O_bitmap = new Bitmap(1, 1), S_bitmap = new Bitmap(1, 1) };
            GraphImage top = Image(), child = Image(), templateGrandchild = Image(), infoGrandchild = Image();
            // The types alternate: a Template top holds a ThemeInfo child with a Template
            // grandchild, and a Template child holding an animation with a ThemeInfo grandchild.
            Theme theme = WithImage(ThemeTypes.Template, top,
                WithImage(ThemeTypes.ThemeInfo, child, WithImage(ThemeTypes.Template, templateGrandchild)),
                WithImage(ThemeTypes.Template, animation, WithImage(ThemeTypes.ThemeInfo, infoGrandchild)));

            Engine.GetMinTheme(theme);

            // Only items in Template themes lose bitmap, judged by each theme's own type and not
            // its parent's. O_bitmap is dropped everywhere, and the animation also loses S_bitmap.
            Assert.Null(top.bitmap);
            Assert.NotNull(child.bitmap);
            Assert.Null(templateGrandchild.bitmap);
            Assert.NotNull(infoGrandchild.bitmap);
            Assert.Null(animation.bitmap);
            Assert.All(new[] { top, child, templateGrandchild, infoGrandchild }, o => Assert.Null(o.O_bitmap));
            Assert.Null(animation.O_bitmap);
            Assert.Null(animation.S_bitmap);
        }
    }
}
