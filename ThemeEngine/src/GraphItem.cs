/*
 * Draws one theme element, a data readout or a text label, onto a GDI+ Graphics surface, either as
 * styled text or as pre-rendered 3D glyph bitmaps. Render builds the brush, font and StringFormat
 * from fontConfig on first use and keeps them, then draws m_data.Value with per-character spacing,
 * a gradient or several lines. Render3D picks a bitmap set from D3Cache by item type and value
 * length, and falls back to Render when no cached image applies. Both first refresh time and date
 * values through GetDateTimeData, and both hold one static lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;

namespace ThemeEngine
{
  /// <summary>
  /// Configuration is serialized, while font, format, brush and FontWidth are NonSerialized, so
  /// Render has to build them again after deserialization.
  /// </summary>
  [Serializable]
  public class GraphItem : ICloneable, IDisposable
  {
    /// <summary>
    /// Static, so every GraphItem instance shares this one lock in Render and Render3D; Render3D's
    /// fallback call to Render takes it again on the same thread, which Monitor allows.
    /// </summary>
    private static object lockobj = new object();

    public bool hide { get; set; }

    public bool useGradient { get; set; }

    public bool enabled { get; set; }

    /// <summary>
    /// Data names this item may be bound to; the constructor fills it according to TypeName.
    /// </summary>
    public List<String> AcceptDataList { get; set; }

    public string TypeName { get; set; }
    public string SubTypeName { get; set; }
    public string DisplayName { get; set; }

    public int posX { get; set; }
    public int posY { get; set; }
    public int orgPosY { get; set; }
    public bool revert { get; set; }
    public bool fahrenheit { get; set; }
    public float ZoomRate { get; set; } = 1f;

    public M_Data m_data { get; set; }
    public FontConfig fontConfig { get; set; }

    [field: NonSerialized]
    public Font font { get; set; }

    [field: NonSerialized]
    public StringFormat format { get; set; }

    [field: NonSerialized]
    public Brush brush { get; set; }

    [field: NonSerialized]
    public int FontWidth { get; set; }

    /// <summary>
    /// Vertical step in pixels between lines when Value holds several Environment.NewLine-separated
    /// lines; unlike the font objects it is serialized.
    /// </summary>
    public int LineHeight { get; set; }

    /// <summary>
    /// Set on every Render3D call; holds the label and number bitmaps that Render3D draws from.
    /// </summary>
    private D3Cache d3Cache;
    [field: NonSerialized]
    public bool ignoreImgVideoMode;

    /// <summary>
    /// Shared by all items; Render3D uses it for TIME, DATE, DAY and APM data and for 3DTime text,
    /// and date data falls back to plain Render when it is null.
    /// </summary>
    public static D3Cache Date3DCache;

    /// <summary>
    /// Only "Data" gets the list of sensor, time and misc names; any other typeName accepts just
    /// "StaticText". The start position is (200, 100).
    /// </summary>
    public GraphItem(string typeName = "Text")
    {
      TypeName = typeName;
      AcceptDataList = new List<string>();
      if (TypeName == "Data")
      {
        AcceptDataList.Add("CPUTEMP");
        AcceptDataList.Add("CPUCLOCK");
        AcceptDataList.Add("CPUCLOCK_G");
        AcceptDataList.Add("CPULOAD");
        AcceptDataList.Add("CPUPWR");
        AcceptDataList.Add("CPUFAN");
        AcceptDataList.Add("CPUVOLTAGE");
        AcceptDataList.Add("CPUMODEL");
        AcceptDataList.Add("GPUTEMP");
        AcceptDataList.Add("GPUCLOCK");
        AcceptDataList.Add("GPUCLOCK_G");
        AcceptDataList.Add("GPURAMLOAD");
        AcceptDataList.Add("GPURAM");
        AcceptDataList.Add("GPULOAD");
        AcceptDataList.Add("GPUPWR");
        AcceptDataList.Add("GPUVALIDRAM");
        AcceptDataList.Add("GPUFAN");
        AcceptDataList.Add("GPUVOLTAGE");
        AcceptDataList.Add("GPUMODEL");
        AcceptDataList.Add("RAMLOAD");
        AcceptDataList.Add("RAM");
        AcceptDataList.Add("RAMVALID");
        AcceptDataList.Add("RAMMODEL");
        AcceptDataList.Add("RAMTOTAL");
        AcceptDataList.Add("RAM_GB");
        AcceptDataList.Add("RAMVALID_GB");
        AcceptDataList.Add("RAMTOTAL_GB");
        AcceptDataList.Add("WATERPUMP");
        AcceptDataList.Add("CASEFAN1");
        AcceptDataList.Add("CASEFAN2");
        AcceptDataList.Add("DRVLOAD");
        AcceptDataList.Add("HDDTEMP");
        AcceptDataList.Add("HDDUSED");
        AcceptDataList.Add("UPSPEED");
        AcceptDataList.Add("DOWNDSPEED");
        AcceptDataList.Add("TIME");
        AcceptDataList.Add("DATE");
        AcceptDataList.Add("DAY");
        AcceptDataList.Add("APM");
        AcceptDataList.Add("Weather");
        AcceptDataList.Add("Volume");
        AcceptDataList.Add("FPS");
      }
      else
        AcceptDataList.Add("StaticText");
      posY = 100;
      posX = 200;
    }
    public void SetMData(M_Data m_Data)
    {
      m_data = m_Data;
    }
    /// <summary>
    /// rebuildItem forces a new brush, font and format even when cached ones exist; otherwise each
    /// is created only while it is null.
    /// </summary>
    public virtual void Render(Graphics g, bool isVisual = false,bool rebuildItem=false,bool CalMargin = false)
    {
      lock (lockobj)
      {
        // Value is refreshed for date and time names before anything measures or draws it.
        GetDateTimeData();
        // The solid brush uses fontConfig.color; the gradient branch further down disposes it and
        // replaces it with a LinearGradientBrush.
        if (brush == null | rebuildItem)
          brush = new SolidBrush(fontConfig.color);
        // A font built for another family name is dropped along with the resolved family, so a
        // renamed font takes effect on the next frame.
        if (fontConfig != null && font != null && fontConfig.name != font.Name)
        {
          font = null;
          fontConfig.font = null;
        }
        if (font == null | rebuildItem)
        {
          FontStyle fontStyle = FontStyle.Regular;
          if (fontConfig.isBold)
          {
            fontStyle |= FontStyle.Bold;
          }

          if (fontConfig.IsItalic)
          {
            fontStyle |= FontStyle.Italic;
          }
          var fixedFontName = fontConfig.name;
          try
          {
            // The family is resolved again only when the config has none or is flagged
            // uninstalled. A family in ThemeEngine.FontFamilyCaches is preferred over one built by
            // name, and two specific names are first swapped for a substitute family name.
            if (fontConfig.uninstalled  || fontConfig.font==null)
            {
              if (fixedFontName == "俐方体11号" || fixedFontName == "俐方體11號") fixedFontName = "Cubic 11";
              fontConfig.font = ThemeEngine.FontFamilyCaches.ContainsKey(fixedFontName) ? ThemeEngine.FontFamilyCaches[fixedFontName] : new FontFamily(fixedFontName);
            }
            font = new Font(fontConfig.font, fontConfig.size, fontStyle);
          }
          catch (Exception)
          {
            // If the configured family or font cannot be built, a fixed fallback family at the
            // same size and style is tried; if that also throws, font stays as it was.
            try
            {
              font = new Font(new FontFamily("Arial"), fontConfig.size, fontStyle);
            }
            catch (Exception)
            {
            }
          }
        }


        // A missing alignment defaults to index 0, which the character-by-character path treats as
        // left alignment.
        if (fontConfig.alignment == null)
        {
          fontConfig.alignment = new TextAlignment(0);
        }

        if (format == null | rebuildItem)
        {
          format = new StringFormat();
          // The index is cast straight to StringAlignment: 0 is Near, 1 is Center, 2 is Far.
          format.Alignment = (StringAlignment)fontConfig.alignment.index;
        }
          

        // A nonzero interval draws one character at a time with interval extra pixels between
        // characters. format is not passed here, so left, right and centered placement are
        // computed by hand from measured widths.
        if (fontConfig.interval != 0)
        {
          SizeF size;
          
          PointF p = new PointF(posX, posY);

          // Left alignment: each character starts where the previous one ended plus interval;
          // widths 10 and 12 with interval 2 and posX 100 draw at X 100 and 112.
          if (fontConfig.alignment.index == 0)
            foreach (char c in m_data.Value)
            {
              size = g.MeasureString(c.ToString(), font);
              g.DrawString(c.ToString(), font, brush, p);
              p.X += size.Width + fontConfig.interval;
            }
          else if (fontConfig.alignment.index == 2)
            for (int i = m_data.Value.Length - 1; i >= 0; i--)
            {
              // Each character ends where the one after it starts, so the text ends at posX.
              size = g.MeasureString(m_data.Value[i].ToString(), font);
              p.X -= size.Width;
              g.DrawString(m_data.Value[i].ToString(), font, brush, p);
              p.X -= fontConfig.interval;
            }
            else if (fontConfig.alignment.index == 1)
            {
              // The width adds interval after every character and then removes the last one:
              // widths 10, 12 and 8 with interval 2 give 34, so drawing starts 17 pixels left of
              // posX.
              var txtWidth = 0.0f;
              foreach (char item in m_data.Value)
              {
                txtWidth += g.MeasureString(item.ToString(), font).Width + fontConfig.interval;
              }
              txtWidth -= fontConfig.interval;
              p.X -= txtWidth / 2;
              foreach (char c in m_data.Value)
              {
                size = g.MeasureString(c.ToString(), font);
                //微软雅黑字体的数字小数点右侧有很多空白，需要狂左移动
                if (c== '.')p.X-= (float)(size.Width*0.1);
                g.DrawString(c.ToString(), font, brush, p);
                p.X += size.Width + fontConfig.interval;
              }
            }
        }
        else
        {
          // Gradient direction 0 means a solid color. Values from 1 upward map to
          // LinearGradientMode (direction - 1). The rectangle is shifted left by half the text
          // width when centered, and by the whole width when right-aligned, so it covers the drawn
          // text. The brush of the previous frame is disposed before it is replaced.
          if (fontConfig.GrDirection > 0 && !string.IsNullOrEmpty(m_data.Value))
          {
            var textSize = g.MeasureString(m_data.Value, font);
            RectangleF rect = new RectangleF(new PointF(posX, posY), textSize);
            if (format.Alignment == StringAlignment.Center) rect.X -= textSize.Width / 2;
            else if (format.Alignment == StringAlignment.Far) rect.X -= textSize.Width;
            brush?.Dispose();
            brush = new LinearGradientBrush(rect, fontConfig.color, fontConfig.GrColor, (LinearGradientMode)(fontConfig.GrDirection - 1));
          }

          var y = (float)posY;
          // Without interval, Value is split on Environment.NewLine; each line is drawn at posX
          // with format's alignment, LineHeight pixels below the previous one.
          var strArr = m_data.Value.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
          if (strArr.Length > 1)
          {
            for (int i = 0; i < strArr.Length; i++)
            {
              g.DrawString(strArr[i], font, brush, new PointF(posX, y + i * LineHeight), format);
            }
          }
          else
          {
            // When the font has been shrunk below its original size and the text is right-aligned,
            // the anchor moves 16 pixels left; in every other case the text is anchored at posX.
            if (fontConfig.size < fontConfig.orgSize)
            {
              int offset = fontConfig.alignment.index == 2 ? 16 : 0;
              g.DrawString(m_data.Value, font, brush, new PointF(posX- offset, y), format);
            }
            else
            {
              g.DrawString(m_data.Value, font, brush, new PointF(posX, y), format);
            }
          }
        }
      }
    }

    /// <summary>
    /// Text and StaticText items draw a whole-label bitmap, and Data items draw date bitmaps or
    /// per-digit number glyphs. When no suitable cache entry exists, Render(g) is used with default
    /// arguments.
    /// </summary>
    public virtual void Render3D(Graphics g, D3Cache _d3Cache ,string mName)
    {
      d3Cache = _d3Cache;
      lock (lockobj)
      {
        GetDateTimeData();
        if (TypeName == "Text" || TypeName == "StaticText")
        {
          // The label key drops spaces, turns '/' into '-' and uppercases, so "Fan 1/2" becomes
          // "FAN1-2".
          var str = m_data.Value.Replace(" ", "").Replace("/", "-").ToUpper();
          // 3DTime layouts keep '/' and look up the whole string in the static cache's
          // D3Num3BitCache without a ContainsKey check, so that string must be a key there.
          if (mName.StartsWith("3DTime"))
          {
            str = m_data.Value.Replace(" ", "").ToUpper();
            var bimgh = Date3DCache.D3Num3BitCache[str];
            g.DrawImage(bimgh, posX, posY, bimgh.Width, bimgh.Height);
          }
          else
          {
            if (d3Cache != null && d3Cache.D3TextCache.ContainsKey(str))
            {
              var bimg = d3Cache.D3TextCache[str];

              // Label bitmaps are centered horizontally on posX with their top edge at posY.
              g.DrawImage(bimg, posX - bimg.Width / 2, posY, bimg.Width, bimg.Height);
            }
            else if (str.Contains("PUMP") && d3Cache != null && d3Cache.D3TextCache.ContainsKey("PUMPLIANLI"))
            {
              // Any label containing PUMP uses a single fixed cache image, when the cache has it.
              var bimg = d3Cache.D3TextCache["PUMPLIANLI"];

              g.DrawImage(bimg, posX - bimg.Width / 2, posY, bimg.Width, bimg.Height);
            }
            else
            {
              Render(g);
            }
          }
        }
        else if (TypeName == "Data")
        {
          // Date and time values use the static Date3DCache laid out by mName; other data uses
          // digit glyphs from this item's d3Cache.
          if (m_data.DataName == "TIME" || m_data.DataName == "DATE" || m_data.DataName == "DAY" || m_data.DataName == "APM")
          {
            if (Date3DCache != null)
            {
              Draw3DDateTime(g, m_data.Value, mName);
            }
            else
            {
              Render(g);
            }
          }
          else
          {
            // Values shorter than four characters, such as "75", use the 3-digit glyph set; four
            // or more, such as "1450", use the 4-digit set.
            if (m_data.Value.Length < 4)
            {
              if (d3Cache != null && d3Cache.D3Num3BitCache.Count > 0)
              {
                Draw3DText(g, d3Cache.D3Num3BitCache, m_data.Value);
              }
              else
              {
                Render(g);
              }
            }
            else if (m_data.Value.Length >= 4)
            {
              if (d3Cache != null && d3Cache.D3Num4BitCache.Count > 0)
              {
                Draw3DText(g, d3Cache.D3Num4BitCache, m_data.Value);
              }
              else
              {
                Render(g);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Draws date and time text from the glyph images in Date3DCache.Date3DCache[name]. Each layout
    /// name has its own start offset and spacing. 3DTime3, 3DTime4, 3DTime6 and 3DTime7 ignore txt
    /// and format the current date themselves.
    /// </summary>
    private void Draw3DDateTime(Graphics g, string txt, string name)
    {

      if (name == "3DTime1" || name == "3DTime5")
      {
        // "AM" and "PM" start 16 pixels left of posX, while any other text starts 16 pixels to its
        // right.
        var x = posX - (txt == "AM" || txt == "PM" ? 16 : -16);
        for (int i = 0; i < txt.Length; i++)
        {
          var bm3 = Date3DCache.Date3DCache[name][txt[i].ToString()];
          g.DrawImage(bm3, x, posY, bm3.Width, bm3.Height);
          x += bm3.Width;
        }
      }
      else if (name == "3DTime3")
      {
        var x = posX + 20;
        txt = DateTime.Now.ToString("yyyy.MM.dd");
        for (int i = 0; i < txt.Length; i++)
        {
          var c = txt[i].ToString();
          var bm3 = Date3DCache.Date3DCache[name][c];
          g.DrawImage(bm3, x, posY, bm3.Width, bm3.Height);
          // Each step is the glyph width minus 6, so glyphs overlap, except after '1', which
          // advances by its full width.
          x += bm3.Width - (c == "1" ? 0 : 6);
        }
      }
      else if (name == "3DTime4")
      {
        var x = posX + 20;
        txt = DateTime.Now.ToString("yyyy/MM/dd");
        for (int i = 0; i < txt.Length; i++)
        {
          var c = txt[i].ToString();
          var bm3 = Date3DCache.Date3DCache[name][c];
          g.DrawImage(bm3, x, posY, bm3.Width, bm3.Height);
          x += bm3.Width - (c == "1" ? 0 : 6);
        }
      }
      else if (name == "3DTime2")
      {
        var x = posX - 15;
        for (int i = 0; i < txt.Length; i++)
        {
          var bm3 = Date3DCache.Date3DCache[name][txt[i].ToString()];
          g.DrawImage(bm3, x, posY, bm3.Width, bm3.Height);
          x += bm3.Width;
        }
      }
      else if (name == "3DTime6")
      {
        var x = posX + 20;
        var bmCache = Date3DCache.Date3DCache[name];
        // The en-US weekday abbreviation, uppercased (for example MON), is drawn only when the
        // cache has an image for it, and its height moves the year image down.
        var week = DateTime.Now.ToString("ddd", CultureInfo.GetCultureInfo("en-US")).ToUpper();
        var weekHeight = 0;
        if (bmCache.ContainsKey(week))
        {
          var bm3 = bmCache[week];
          weekHeight = bm3.Height;
          g.DrawImage(bm3, x, posY, bm3.Width, bm3.Height);
        }
        var year = DateTime.Now.ToString("yyyy");
        if (bmCache.ContainsKey(year))
        {
          var bm3 = bmCache[year];

          // The year image sits under the weekday, raised by 6 pixels; month and day then start 16
          // pixels to the right of the year.
          g.DrawImage(bm3, x, posY + weekHeight - 6, bm3.Width, bm3.Height);
          x += bm3.Width + 16;
        }
        // Every character of the month/day string, '/' included, must be a key in the cache.
        var md = DateTime.Now.ToString("MM/dd");
        for (int i = 0; i < md.Length; i++)
        {
          var c = md[i].ToString();
          var bm3 = bmCache[c];
          g.DrawImage(bm3, x, posY + 6, bm3.Width, bm3.Height);
          x += bm3.Width - (c == "1" ? 0 : 6);
        }
      }
      else if (name == "3DTime7")
      {
        // Month and day form the first row at posY + 6. A second row, 12 pixels below the last
        // glyph's height, holds the weekday right-aligned to the end of the first row and the year
        // left-aligned at x.
        var x = posX + 20;
        var xx = x;
        var bmCache = Date3DCache.Date3DCache[name];
        var md = DateTime.Now.ToString("MM/dd");
        var offsetOne = 0;
        var height = 0;
        for (int i = 0; i < md.Length; i++)
        {
          var c = md[i].ToString();
          var bm3 = bmCache[c];
          g.DrawImage(bm3, xx, posY + 6, bm3.Width, bm3.Height);
          offsetOne = c == "1" ? 0 : 6;
          xx += bm3.Width - offsetOne;
          height = bm3.Height;
        }
        var week = DateTime.Now.ToString("ddd", CultureInfo.GetCultureInfo("en-US")).ToUpper();
        if (bmCache.ContainsKey(week))
        {
          var bm3 = bmCache[week];
          g.DrawImage(bm3, xx - bm3.Width, posY + height + 12, bm3.Width, bm3.Height);
        }
        var year = DateTime.Now.ToString("yyyy");
        if (bmCache.ContainsKey(year))
        {
          var bm3 = bmCache[year];
          g.DrawImage(bm3, x, posY + height + 12, bm3.Width, bm3.Height);
        }
      }
      else
      {
        // Any other layout name places txt's glyphs edge to edge, starting 15 pixels left of posX.
        var x = posX - 15;
        for (int i = 0; i < txt.Length; i++)
        {
          var bm3 = Date3DCache.Date3DCache[name][txt[i].ToString()];
          g.DrawImage(bm3, x, posY, bm3.Width, bm3.Height);
          x += bm3.Width;
        }
      }
    }

    /// <summary>
    /// The height of the '9' glyph serves as the line height, and a '.' glyph is aligned to its
    /// bottom so a shorter dot sits low. Glyphs overlap by 6 pixels. Every character of txt must be
    /// a key in cache.
    /// </summary>
    private void Draw3DText(Graphics g, Dictionary<string, Bitmap> cache, string txt)
    {
      Bitmap bm = cache["9"];
      var cur = bm.Height;
      // Alignment index 0 starts the run at posX; any other alignment, Far included, centers it on
      // posX.
      if (fontConfig != null && fontConfig.alignment.index == 0)
      {
        var x = posX;
        for (int i = 0; i < txt.Length; i++)
        {
          bm = cache[txt[i].ToString()];
          if (txt[i].ToString() == ".")
          {
            g.DrawImage(bm, x, posY + cur - bm.Height, bm.Width, bm.Height);
          }
          else
          {
            g.DrawImage(bm, x, posY, bm.Width, bm.Height);
          }
          x += bm.Width - 6;
        }
      }
      else
      {
        // Three glyphs 40 pixels wide give (40 - 6) * 3 = 102, so with integer division the run
        // starts 51 pixels left of posX.
        var txtwidth = 0;
        for (int i = 0; i < txt.Length; i++)
        {
          bm = cache[txt[i].ToString()];
          txtwidth = txtwidth + bm.Width - 6;
        }
        var x = posX - txtwidth / 2;
        for (int i = 0; i < txt.Length; i++)
        {
          bm = cache[txt[i].ToString()];
          if (txt[i].ToString() == ".")
          {
            g.DrawImage(bm, x, posY + cur - bm.Height, bm.Width, bm.Height);
          }
          else
          {
            g.DrawImage(bm, x, posY, bm.Width, bm.Height);
          }
          x += bm.Width - 6;
        }
      }
    }
    /// <summary>
    /// Turns an anchor point into the rectangle that text of the given size covers under format's
    /// horizontal and vertical alignment; Near leaves the anchor as the top-left corner. Anchor
    /// (100, 50) with size 40x20, Center horizontally and Far vertically, gives (80, 30).
    /// </summary>
    RectangleF GetTextRectangle(float posX, float posY, SizeF textSize, StringFormat format)
    {
      RectangleF textRect = new RectangleF(posX, posY, textSize.Width, textSize.Height);

      switch (format.Alignment)
      {
        case StringAlignment.Center:
          textRect.X = posX - textSize.Width / 2;
          break;
        case StringAlignment.Far:
          textRect.X = posX - textSize.Width;
          break;
      }

      switch (format.LineAlignment)
      {
        case StringAlignment.Center:
          textRect.Y = posY - textSize.Height / 2;
          break;
        case StringAlignment.Far:
          textRect.Y = posY - textSize.Height;
          break;
      }

      return textRect;
    }
    /// <summary>
    /// Per-side float gaps, as returned by CalculateTextPadding.
    /// </summary>
    public struct PaddingF
    {
      public float Left;
      public float Top;
      public float Right;
      public float Bottom;

      public PaddingF(float left, float top, float right, float bottom)
      {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
      }
    }
    /// <summary>
    /// Both the layout box and the ink bounds are measured with the same format and an unbounded
    /// layout area, so each padding is the gap between the two on that side.
    /// </summary>
    public PaddingF CalculateTextPadding(Graphics g, string text, Font font, StringFormat format)
    {
      // 获取文本的布局尺寸
      SizeF layoutSize = g.MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), format);

      // 获取文本的实际字符边界
      RectangleF actualBounds = GetActualCharacterBounds(g, text, font, format);

      // 计算各个方向的留白大小
      float leftPadding = actualBounds.Left;
      float topPadding = actualBounds.Top;
      // A layout width of 50 with bounds starting at 3 and 40 wide leaves a right padding of 7.
      float rightPadding = layoutSize.Width - (actualBounds.Left + actualBounds.Width);
      float bottomPadding = layoutSize.Height - (actualBounds.Top + actualBounds.Height);

      return new PaddingF(leftPadding, topPadding, rightPadding, bottomPadding);
    }
    /// <summary>
    /// This sets one measurable range over the whole text on the caller's format, so that format
    /// keeps the range afterwards. The single Region is disposed once its bounds are read.
    /// </summary>
    private RectangleF GetActualCharacterBounds(Graphics g, string text, Font font, StringFormat format)
    {
      CharacterRange[] ranges = { new CharacterRange(0, text.Length) };
      format.SetMeasurableCharacterRanges(ranges);
      Region[] regions = g.MeasureCharacterRanges(text, font, new RectangleF(0, 0, float.MaxValue, float.MaxValue), format);

      using (regions[0])
        return regions[0].GetBounds(g);
    }
    /// <summary>
    /// Cell ascent and descent are converted from design units to pixels through the ratio to the
    /// em height, scaled by font.GetHeight(g).
    /// </summary>
    private float GetPreciseTopOffset(Graphics g, Font font, string text)
    {
      // 使用更精确的字符测量
      StringFormat sf = StringFormat.GenericTypographic;
      sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

      // 测量整个字符串
      SizeF textSize = g.MeasureString(text, font, PointF.Empty, sf);

      // 计算基线位置
      float lineHeight = font.GetHeight(g);
      float ascent = font.FontFamily.GetCellAscent(font.Style) / (float)font.FontFamily.GetEmHeight(font.Style) * lineHeight;
      float descent = font.FontFamily.GetCellDescent(font.Style) / (float)font.FontFamily.GetEmHeight(font.Style) * lineHeight;
      float totalHeight = ascent + descent;

      float textHeight = textSize.Height;
      // With line height 20, ascent 16, descent 4 and a text height of 18, the result is (16 - 20)
      // + (20 - 18) / 2 = -3.
      return (ascent - totalHeight) + (totalHeight - textHeight) / 2;
    }
    /// <summary>
    /// Overwrites m_data.Value from DateTime.Now for TIME, DATE, DAY and APM according to SubName;
    /// other data names keep their value. An empty SubName selects the first format of each case.
    /// </summary>
    private void GetDateTimeData()
    {
      switch (m_data.DataName)
      {
        case "TIME":
          {
            var dateTime = DateTime.Now;
            // For example, SubName "h_12" at 15:05 gives "03". An unrecognised SubName leaves the
            // TIME value unchanged.
            if (string.IsNullOrEmpty(m_data.SubName) || m_data.SubName == "h:m:s") m_data.Value = dateTime.ToString("HH:mm:ss");
            else if (m_data.SubName == "h:m") m_data.Value = dateTime.ToString("HH:mm");
            else if (m_data.SubName == "h_12") m_data.Value = dateTime.ToString("hh");
            else if (m_data.SubName == "h_24") m_data.Value = dateTime.ToString("HH");
            else if (m_data.SubName == "m") m_data.Value = dateTime.ToString("mm");
            else if (m_data.SubName == "s") m_data.Value = dateTime.ToString("ss");
          }
          break;
        case "DATE":
          // The yyyy-MM-dd value is set first, so an unrecognised SubName still ends with a full
          // date.
          m_data.Value = DateTime.Now.ToString("yyyy-MM-dd");
          if (string.IsNullOrEmpty(m_data.SubName) || m_data.SubName == "Y-M-D") m_data.Value = DateTime.Now.ToString("yyyy-MM-dd");
          else if (m_data.SubName == "Y") m_data.Value = DateTime.Now.ToString("yyyy");
          else if (m_data.SubName == "M") m_data.Value = DateTime.Now.ToString("MM");
          else if (m_data.SubName == "M_en") m_data.Value = DateTime.Now.ToString("MMM", CultureInfo.GetCultureInfo("en-US"));
          else if (m_data.SubName == "M_cn") m_data.Value = DateTime.Now.ToString("MMM", CultureInfo.GetCultureInfo("zh-CN"));
          else if (m_data.SubName == "D") m_data.Value = DateTime.Now.ToString("dd");
          break;
        case "DAY":
          // "Num_cn" takes the character at index 1 of the zh-CN abbreviation, and "Num" gives the
          // DayOfWeek number, where Sunday is 0. An unrecognised SubName leaves the value
          // unchanged.
          if (string.IsNullOrEmpty(m_data.SubName) || m_data.SubName == "Day_cn") m_data.Value = DateTime.Now.ToString("ddd", new CultureInfo("zh-CN"));
          else if (m_data.SubName == "Day_en") m_data.Value = DateTime.Now.ToString("ddd", new CultureInfo("en-us"));
          else if (m_data.SubName == "Num_cn") m_data.Value = DateTime.Now.ToString("ddd", new CultureInfo("zh-CN"))[1].ToString();
          else if (m_data.SubName == "Num") m_data.Value = ((int)DateTime.Now.DayOfWeek).ToString();
          break;
        case "APM":
          // Hours 12 to 23 give "PM", and 0 to 11 give "AM".
          if (DateTime.Now.Hour >= 12)
            m_data.Value = "PM";
          else
            m_data.Value = "AM";
          break;
      }
    }

    /// <summary>
    /// Forwards to the typed virtual Clone, so a subclass override is used through the interface as
    /// well.
    /// </summary>
    object ICloneable.Clone()
    {
      return Clone();
    }

    public virtual GraphItem Clone()
    {
      // MemberwiseClone copies references, so fontConfig and m_data are swapped for their own
      // Clone() results. Font, brush, format and the d3Cache reference stay shared with the
      // original.
      var item = (GraphItem)MemberwiseClone();
      if (fontConfig != null)
        item.fontConfig = fontConfig.Clone();
      if (item.m_data != null)
        item.m_data = m_data.Clone();
      return item;
    }

    /// <summary>
    /// A family from FontFamilyCaches is shared by every item that uses it, so it stays.
    /// </summary>
    public virtual void Dispose()
    {
      // Releases the GDI+ objects that Render built, plus the resolved family when it is not one
      // of the cached families.
      font?.Dispose();
      brush?.Dispose();
      format?.Dispose();
      if (fontConfig?.font != null && !ThemeEngine.FontFamilyCaches.ContainsValue(fontConfig.font))
        fontConfig.font.Dispose();
    }

  }

  /// <summary>
  /// Bitmap lookups for 3D rendering. D3TextCache is keyed by the normalized label. D3Num3BitCache
  /// and D3Num4BitCache are keyed by single characters, and the 3DTime path also looks up whole
  /// time strings in D3Num3BitCache. Date3DCache is keyed by layout name, then by character or
  /// word.
  /// </summary>
  [Serializable]
  public class D3Cache
  {
    public string name { get; set; }

    public Dictionary<string, Bitmap> D3TextCache { get; set; }

    public Dictionary<string, Bitmap> D3Num3BitCache { get; set; }

    public Dictionary<string, Bitmap> D3Num4BitCache { get; set; }

    public Dictionary<string, Dictionary<string, Bitmap>> Date3DCache { get; set; }

    public List<Point> HideFrames { get; set; }
  }
}
