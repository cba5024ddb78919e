/*
 * Builds a 300x300 theme for one sensor from the command line: three static labels, a large data
 * text and a line chart, all fed from the same data source. The readings set both items' values,
 * then the panel is drawn to a PNG. Next, the settings are read back, only DataSourceColor is
 * changed to orange, and they are applied before a second PNG is drawn. Last, the theme is saved,
 * read back from the file, and its items are listed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using slv3.models;
using ThemeEngine;
using Engine = ThemeEngine.ThemeEngine;

namespace Example
{
    // Example.exe out-dir sensor reading...: draws a sensor panel, recolours its data, saves it and reads it back.
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Engine.Init();
            SensorInfo sensor = SensorInfo.GetSensor((SenSorTypes)Enum.Parse(typeof(SenSorTypes), args[1]));
            string[] sources = { "CPULOAD", "CPUTEMP", "CPUTEMP_F", "GPULOAD", "GPUTEMP", "GPUTEMP_F", "CPUFAN" };
            // The sensor type's numeric value indexes this array, so its order must follow the
            // order of the SenSorTypes values.
            string source = sources[(int)sensor.SenSorType];
            Theme theme = new Theme(300, 300) { name = args[1], ModularType = ModularTypes.General, ThemeType = ThemeTypes.Modulars };
            theme.GraphList.Add(Text("Text", "StaticText", sensor.TopTxt, 150, 20, 24));
            theme.GraphList.Add(Text("StaticText", "StaticText", sensor.MainUnit, 240, 90, 20));
            theme.GraphList.Add(Text("Text", "StaticText", sensor.BottomTxt, 150, 150, 24));
            GraphItem data = Text("Data", source, "", 150, 70, 48);
            theme.GraphList.Add(data);
            GraphLine chart = new GraphLine(new M_Data(source)) { posX = 50, posY = 200, width = 200, maxValue = sensor.Max, height = 80 };
            theme.GraphList.Add(chart);
            // Readings start at args[2]. With none, the data text keeps the empty value that Text
            // gave it.
            for (int i = 2; i < args.Length; i++)
            {
                // Each reading also joins the item's DataQueue history, so the last one given
                // becomes the current value.
                data.m_data.Value = args[i];
                chart.m_data.Value = args[i];
            }
            Render(theme, Path.Combine(args[0], "panel.png"));
            UpdateSet set = Engine.GetModularSetting(theme);
            set.DataSourceColor = Color.Orange;
            Engine.UpdateModularNew(theme, set);
            Render(theme, Path.Combine(args[0], "panel-orange.png"));
            string path = Path.Combine(args[0], "panel.theme");
            theme.Save(path);
            Theme read = Theme.Read(path);
            Console.WriteLine("{0}: {1} {2}x{3}", read.themePath, read.name, read.width, read.height);
            foreach (GraphItem item in read.GraphList)
                Console.WriteLine("  {0} {1} \"{2}\" {3}", item.TypeName, item.m_data.DataName, item.m_data.Value, item.fontConfig?.color.Name);
        }

        private static GraphItem Text(string typeName, string dataName, string value, int x, int y, float size)
        {
            // Alignment index 1 centres the text.
            FontConfig font = new FontConfig { name = FontFamily.GenericSansSerif.Name, color = Color.White, size = size, alignment = new TextAlignment(1) };
            return new GraphItem(typeName) { posX = x, posY = y, fontConfig = font, m_data = new M_Data(dataName) { Value = value } };
        }

        private static void Render(Theme theme, string path)
        {
            using (Graphics g = Graphics.FromImage(theme.themePic))
            {
                // Clearing first stops the second render from drawing over the first picture.
                g.Clear(Color.Black);
                foreach (GraphItem item in theme.GraphList) item.Render(g);
            }
            theme.themePic.Save(path, ImageFormat.Png);
        }
    }
}
