/*
 * Draws a line chart of the recent values in m_data.DataQueue, scaled so maxValue reaches the top
 * of the chart, then strokes the line, fills the area down to the bottom edge and frames it. The
 * width and height setters keep derived values in step: the queue length is width / columnWidth
 * and the pixels per unit are height / maxValue. Render takes maxValue from M_Data.MaxVals when it
 * has an entry for the data name. VisualRenderFillQueue fills the queue with a fixed wave pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ThemeEngine
{
  [Serializable]
  public class GraphLine:GraphItem
  {
    public Color LineColor { get; set; }
    public Color FillColor { get; set; }
    public Color BorderColor { get; set; }
    //折线粗细
    public int lineWidth { get; set; }

    //折线平行于背景移动的方向
    public bool rollDirection { get; set; }

    //折线图宽度
    private int _width;
    /// <summary>
    /// Setting width also sets m_data.queueLen by integer division, for example 300 / 5 = 60
    /// points, so columnWidth has to be nonzero by then.
    /// </summary>
    public int width
    {
      get
      {
        return _width;
      }
      set
      {
        _width = value;
        if (m_data != null) m_data.queueLen = _width / columnWidth;
      }
    }

    //最大值
    public float maxValue { get; set; }

    //折线图高度
    private int _height;
    /// <summary>
    /// Also recomputes coefficient; maxValue is a float, so this is float division, and a maxValue
    /// of 0 gives infinity.
    /// </summary>
    public int height
    {
      get
      {
        return _height;
      }
      set
      {
        _height = value;
        coefficient = _height / maxValue;
      }
    }
    //fameWidth
    public int borderWidth { get; set; }

    //柱宽
    public int columnWidth { get; set; }

    /// <summary>
    /// Pixels per data unit; a value v is plotted v * coefficient pixels above the bottom edge.
    /// </summary>
    private float coefficient { get; set; }


    /// <summary>
    /// The base call with "Text" sets AcceptDataList to StaticText, which is then replaced by the
    /// chart's list. columnWidth starts at 1 so the width setter always has a nonzero divisor.
    /// </summary>
    public GraphLine() : base("Text")
    {

      TypeName = "Chart";
      AcceptDataList = new List<string>();
      AcceptDataList.Add("CPUTEMP");
      AcceptDataList.Add("CPUCLOCK");
      AcceptDataList.Add("CPULOAD");
      AcceptDataList.Add("CPUPWR");
      AcceptDataList.Add("CPUFAN");
      AcceptDataList.Add("CPUVOLTAGE");
      AcceptDataList.Add("CPUMODEL");
      AcceptDataList.Add("GPUTEMP");
      AcceptDataList.Add("GPUCLOCK");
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
      AcceptDataList.Add("Volume");
      AcceptDataList.Add("FPS");

      columnWidth = 1;

    }

    public GraphLine(M_Data m_data) : this()
    {
      this.m_data = m_data;
      TypeName = "Chart";
      this.m_data.Rate = 0;
      posX = 50;
      posY = 50;
      columnWidth = 5;
      width = 300;
      height = 200;
      lineWidth = 1;
      borderWidth = 1;

      LineColor = Color.SkyBlue;
      FillColor = Color.FromArgb(40, Color.SkyBlue);
      BorderColor = Color.SkyBlue;

      maxValue = 100;
      // Recomputed because height was set above while maxValue was still 0.
      coefficient = height / maxValue;
      this.m_data.queueLen = width / columnWidth;
    }

    public void VisualRenderFillQueue()
    {
      m_data.DataQueue = new Queue<string>();
      // len + 1 values are enqueued, cycling through the wave fractions of maxValue; width 300
      // with columnWidth 5 gives 61 values.
      int len= width / columnWidth;
      double[] wave = new double[] { 0.1, 0.2, 0.2, 0.3, 0.2, 0.1, 0.1, 0.3, 0.6, 0.9, 1.0, 1.0, 1.0, 0.8, 0.6, 0.6, 0.5, 0.3, 0.3 };
      for (int i = 0; i < len+1; i++)
      {
        m_data.DataQueue.Enqueue(((maxValue *wave[i%wave.Length])).ToString());
      }
    }

    public override void Render(Graphics g, bool isVisual = false, bool rebuildItem = false, bool CalMargin = false)
    {
      g.SmoothingMode = SmoothingMode.HighQuality;
      g.InterpolationMode = InterpolationMode.HighQualityBicubic;
      g.CompositingQuality = CompositingQuality.HighQuality;
      g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

      //获取当前类型最大值
      if (M_Data.MaxVals.ContainsKey(m_data.DataName))
      {
        maxValue = M_Data.MaxVals[m_data.DataName];
        coefficient = height / maxValue;
      }


      // Queue.ToArray returns the oldest value first.
      var datas = m_data.DataQueue.ToArray();

      //点集
      GraphicsPath gp = new GraphicsPath();
      PointF[] points = new PointF[datas.Length];

      // With rollDirection the newest point sits at posX + width and older ones step left by
      // columnWidth; otherwise the newest sits at posX and older ones step right.
      if (rollDirection)
        for (int i = datas.Length - 1; i >= 0; i--)
        {
          points[datas.Length - i - 1].X = posX + width - columnWidth * i;
          // Y is measured up from the bottom edge and clamped to the top: with posY 50, height 200
          // and coefficient 2, the value 30 plots at 190, and 120 would give 10, which is clamped
          // to 50.
          points[datas.Length - i - 1].Y = posY + height - float.Parse(datas[datas.Length - i - 1]) * coefficient;
          if (points[datas.Length - i - 1].Y < posY) points[datas.Length - i - 1].Y = posY;
        }
      else
      {
        for (int i = datas.Length - 1; i >= 0; i--)
        {
          points[datas.Length - i - 1].X = posX  + columnWidth * i;
          points[datas.Length - i - 1].Y = posY + height - float.Parse(datas[datas.Length - i - 1]) * coefficient;
          if (points[datas.Length - i - 1].Y < posY) points[datas.Length - i - 1].Y = posY;
        }
      }


      // An empty queue draws nothing, not even the border.
      if (points.Count() > 0)
      {
        //连线
        gp.AddLines(points);
        if (lineWidth > 0) using (var pen = new Pen(LineColor) { Width = lineWidth }) g.DrawPath(pen, gp);

        //背景
        gp.Dispose();
        gp = new GraphicsPath();
        // The fill polygon drops from the bottom edge under the oldest point, follows the line,
        // and ends at the bottom corner on the newest side; CloseFigure joins it back along the
        // bottom.
        if (rollDirection)
        {
          gp.AddLine(new Point((int)points[0].X, posY + height), points[0]);
          gp.AddLines(points);
          gp.AddLine(points[points.Length - 1], new Point(posX + width, posY + height));
        }
        else
        {
          gp.AddLine(new Point((int)points[0].X, posY + height), points[0]);
          gp.AddLines(points);
          gp.AddLine(points[points.Length - 1], new Point(posX, posY + height));
        }
        gp.CloseFigure();
        using (var fill = new SolidBrush(FillColor)) g.FillPath(fill, gp);
        // The frame covers the whole chart area and is drawn after the fill, so it lies on top.
        if (borderWidth > 0) using (var pen = new Pen(BorderColor, borderWidth)) g.DrawRectangle(pen, posX, posY, width, height);
      }
      gp.Dispose();
    }
  }
}
