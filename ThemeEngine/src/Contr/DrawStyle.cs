/*
 * Renders 400×400 ring-gauge images for a sensor reading, and can pre-render a full set of frames
 * into a temp file. A style and a sensor pick a layout from GetShapeInfos. GetValImage or the Init
 * worker tasks then set the value text and the gauge angle on that layout and pass it to DrawImg.
 * DrawImg draws the shapes with WPF, converts the result to a GDI+ Bitmap and draws the text on
 * it, falling back to a font embedded as a resource. Init must run before GetValImage for the unit
 * text to appear, and once all its worker tasks finish it writes JPEG frames keyed by value to
 * TempFilePath.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brush = System.Drawing.Brush;
using Color = System.Windows.Media.Color;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Drawing.FontStyle;
using Pen = System.Windows.Media.Pen;
using Point = System.Drawing.Point;

namespace ThemeEngine.Contr
{
	/// <summary>
	/// Holds one gauge style, sensor and color set; the rendering methods read the instance fields,
	/// while every instance shares the static font collection.
	/// </summary>
	[Serializable]
	public class DrawStyle
	{
		/// <summary>
		/// Filled once by the static constructor; DrawText uses its first family whenever no other
		/// font resolves, so that index throws if the resource failed to load.
		/// </summary>
		private static readonly PrivateFontCollection privateFontCollection;

		private static readonly object lockobj;

		/// <summary>
		/// Target of WriteTempFile; null or empty, as the three-argument constructor leaves it,
		/// means frames stay only in memory.
		/// </summary>
		private string TempFilePath;

		private StyleTypes StyleType;

		private SenSorTypes SenSorType;

		private StyleInfo StyleInfo;

		/// <summary>
		/// Set only by Init from the sensor's main unit and appended after the number whenever text
		/// is drawn.
		/// </summary>
		private string UnitStr;

		/// <summary>
		/// Rebuilt on every GetValImage call, so edits made to it between calls do not carry over.
		/// </summary>
		private List<ShapeInfo> ShapeInfos;

		[DllImport("gdi32.dll")]
		private static extern nint AddFontMemResourceEx(nint pFileView, uint cjSize, nint pvResrved, [In] ref uint pNumFonts);

		/// <summary>
		/// Registers the font bytes both with GDI for the process and with the static collection;
		/// any failure is only written to debug output, which can leave the collection empty.
		/// </summary>
		private static void loadFontResource(byte[] binary)
		{
			try
			{
				if (binary == null || binary.Length == 0)
				{
					return;
				}
				// AddMemoryFont needs unmanaged memory, so the managed bytes are copied into a
				// block that is never freed: the collection reads it for as long as its fonts are
				// in use.
				var fontPtr = Marshal.AllocCoTaskMem(binary.Length);
				Marshal.Copy(binary, 0, fontPtr, binary.Length);
				var fontCount = 0u;
				// fontCount receives the number of fonts GDI installed; the value is not checked.
				AddFontMemResourceEx(fontPtr, (uint)binary.Length, IntPtr.Zero, ref fontCount);
				privateFontCollection.AddMemoryFont(fontPtr, binary.Length);
			}
			catch (Exception  e)
			{
				Debug.WriteLine(e.Message + "\n" + e.StackTrace);
			}
		}

		/// <summary>
		/// CacheOption OnLoad makes EndInit read the whole stream, so the returned image no longer
		/// needs it once the using block disposes it.
		/// </summary>
		private static BitmapImage createBitmapFromBinary(byte[] binary)
		{
			using (var memoryStream = new MemoryStream(binary))
			{
				var bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				bitmapImage.StreamSource = memoryStream;
				bitmapImage.EndInit();
				return bitmapImage;
			}
		}

		/// <summary>
		/// Runs once, before the type is first used, so the embedded font is ready for every
		/// instance.
		/// </summary>
		static DrawStyle()
		{
			privateFontCollection = new PrivateFontCollection();
			lockobj = new object();
			loadFontResource(Properties.Resources.NotoSansTC_Regular);
		}

		/// <summary>
		/// Keeps the colors exactly as given and clears nothing; frames rendered by Init are
		/// written to tempFilePath.
		/// </summary>
		public DrawStyle(StyleTypes styleType, SenSorTypes senSorType, StyleInfo styleInfo, string tempFilePath)
		{
			TempFilePath = tempFilePath;
			StyleType = styleType;
			SenSorType = senSorType;
			StyleInfo = styleInfo;
		}

		/// <summary>
		/// Leaves TempFilePath null, so Init renders frames without writing a file. For Ring1 and
		/// Ring2, HandleHSBColor rewrites the caller's StyleInfo in place, so passing the same
		/// StyleInfo to this constructor twice shifts its colors twice.
		/// </summary>
		public DrawStyle(StyleTypes styleType, SenSorTypes senSorType, StyleInfo styleInfo)
		{
			StyleType = styleType;
			SenSorType = senSorType;
			StyleInfo = styleInfo;
			AllColors.Clear();
			HandleHSBColor(StyleType, StyleInfo);
		}

		/// <summary>
		/// Renders every frame on worker tasks and reports through act on a worker thread: true
		/// after the file is written, false if any step throws. With a null StyleInfo nothing runs
		/// and act is never called. The sensor lookup runs outside the try, so a failure there
		/// reaches the caller directly.
		/// </summary>
		public void Init(Action<bool> act)
		{
			if (StyleInfo != null)
			{
				pics.Clear();
				var sensor = SensorInfo.GetSensor(SenSorType);
				UnitStr = sensor.MainUnit;
				Task.Run(delegate()
				{
					try
					{
						// Clearing forces the cached 360-color gradient to be rebuilt from the
						// current stops before any frame uses it.
						AllColors.Clear();
						var list = StartInitByThread(StyleType, SenSorType, StyleInfo);
						// WaitAll wraps task failures in an AggregateException, which lands in the
						// catch below.
						Task.WaitAll(list.ToArray());
						WriteTempFile();
						act(true);
					}
					catch (Exception)
					{
						act(false);
					}
				});
			}
		}

		/// <summary>
		/// Frame JPEG bytes keyed by value index. The dictionary is concurrent because five tasks
		/// add to it at once, and TryAdd keeps the first image when two tasks render the same
		/// boundary index.
		/// </summary>
		private ConcurrentDictionary<int, byte[]> pics = new ConcurrentDictionary<int, byte[]>();

		/// <summary>
		/// Each record goes at the end of the file, after Utils.WriteInt32 is passed the key and
		/// the byte length. Dictionary order is not sorted, so a reader needs the stored key to
		/// find a frame. FileMode.OpenOrCreate keeps any bytes already in the file ahead of the new
		/// records.
		/// </summary>
		private void WriteTempFile()
		{
			if (!string.IsNullOrEmpty(TempFilePath) && pics != null && pics.Count > 0)
			{
				using (var fileStream = new FileStream(TempFilePath, FileMode.OpenOrCreate))
				{
					foreach (var keyValuePair in pics)
					{
						var key = keyValuePair.Key;
						var value = keyValuePair.Value;
						fileStream.Seek(0L, SeekOrigin.End);
						Utils.WriteInt32(fileStream, key, value.Length);
						fileStream.Write(value, 0, value.Length);
					}
				}
			}
		}

		/// <summary>
		/// Builds a fresh layout, writes the value text into the last shape (the main value from
		/// GetFontShapeInfos) and turns val into the gauge angle for the style. Sensors not listed
		/// in the switch keep the "0" placeholder text.
		/// </summary>
		public Bitmap GetValImage(int val, FontFamily fontFamily = null)
		{
			ShapeInfos = GetShapeInfos(StyleType, SenSorType, StyleInfo);
			switch (SenSorType)
			{
				case SenSorTypes.CPULoad:
				case SenSorTypes.CPUTemperature:
				case SenSorTypes.GPULoad:
				case SenSorTypes.GPUTemperature:
					ShapeInfos[ShapeInfos.Count - 1].Text = val.ToString();
					ShapeInfos[ShapeInfos.Count - 1].UnitStr = UnitStr;
					break;
				case SenSorTypes.CPUTemperatureF:
				case SenSorTypes.GPUTemperatureF:
					// Converts Celsius to Fahrenheit, rounded up: val 50 gives 50 × 1.8 + 32 =
					// 122.
					ShapeInfos[ShapeInfos.Count - 1].Text = Math.Ceiling(val * 1.8 + 32.0).ToString();
					ShapeInfos[ShapeInfos.Count - 1].UnitStr = UnitStr;
					break;
				case SenSorTypes.FanRPM:
					// val 95 gives 1900, the top frame for fans.
					ShapeInfos[ShapeInfos.Count - 1].Text = (val * 20).ToString();
					ShapeInfos[ShapeInfos.Count - 1].UnitStr = UnitStr;
					break;
			}
			switch (StyleType)
			{
				case StyleTypes.Ring1:
				case StyleTypes.Ring2:
					// The arc starts at -90 (the top) and each step adds 3.6 degrees, so val 100
					// ends at 270, a full turn. For fans, 95 × 3.79 = 360.05, so the top frame
					// also closes the ring.
					ShapeInfos[0].EndAngle = ((SenSorType == SenSorTypes.FanRPM) ? (-90.0 + val * 3.79) : (-90.0 + val * 3.6));
					break;
				case StyleTypes.Ring3:
					// Index 2 is the clock picture; val 100 rotates it by 180 degrees, and fan val
					// 95 by 95 × 1.895 ≈ 180.
					ShapeInfos[2].PicAngle = ((SenSorType == SenSorTypes.FanRPM) ? (val * 1.895) : (val * 1.8));
					break;
				case StyleTypes.Ring4:
				{
					// Ring4's gauge sits third in its list, so it is found by shape type rather
					// than by index.
					var shapeInfo = ShapeInfos.FirstOrDefault((ShapeInfo o) => o.ShapeType == ShapTypes.circle);
					if (shapeInfo != null)
					{
						shapeInfo.EndAngle = ((SenSorType == SenSorTypes.FanRPM) ? (-90.0 + val * 3.79) : (-90.0 + val * 3.6));
					}
					break;
				}
				case StyleTypes.Ring5:
					// Index 1 is the gauge; index 0 is the filled background.
					ShapeInfos[1].EndAngle = ((SenSorType == SenSorTypes.FanRPM) ? (-90.0 + val * 3.79) : (-90.0 + val * 3.6));
					break;
			}
			return DrawImg(ShapeInfos, fontFamily);
		}

		/// <summary>
		/// Splits frames 0..picNum across five tasks, each with its own layout because Text and
		/// angles change per frame. With picNum 100 the step is 20 and task i covers 20i through
		/// 20i+20, so neighbouring tasks share one index; for fans the step is 95 / 5 = 19 and the
		/// last task ends at 95. The tasks are started here and returned for the caller to wait on.
		/// </summary>
		private List<Task> StartInitByThread(StyleTypes styleType, SenSorTypes senSorType, StyleInfo styleInfo)
		{
			var threadNum = 5;
			var picNum = 100;
			if (senSorType == SenSorTypes.FanRPM) picNum = 95;
			var tasks = new List<Task>();
			for (var m = 0; m < threadNum; m++)
			{
				// The index m is passed as the state object, so each task reads its own value
				// instead of sharing the loop variable.
				var task = new Task(obj =>
				{
					var i = (int)obj;
					var picStep = picNum / threadNum;
					var shapeInfos = GetShapeInfos(styleType, senSorType, styleInfo);
					// Frame index j stands for the sensor value, using the same mapping as
					// GetValImage.
					for (var j = picStep * i; j <= picStep * (i + 1); j++)
					{
						if (j > picNum) break;
						switch (senSorType)
						{
							case SenSorTypes.CPULoad:
							case SenSorTypes.CPUTemperature:
							case SenSorTypes.GPULoad:
							case SenSorTypes.GPUTemperature:
								shapeInfos[shapeInfos.Count - 1].Text = j.ToString();
								shapeInfos[shapeInfos.Count - 1].UnitStr = UnitStr;
								break;
							case SenSorTypes.CPUTemperatureF:
							case SenSorTypes.GPUTemperatureF:
								shapeInfos[shapeInfos.Count - 1].Text = Math.Ceiling(j * 1.8 + 32.0).ToString();
								shapeInfos[shapeInfos.Count - 1].UnitStr = UnitStr;
								break;
							case SenSorTypes.FanRPM:
								shapeInfos[shapeInfos.Count - 1].Text = (j * 20).ToString();
								shapeInfos[shapeInfos.Count - 1].UnitStr = UnitStr;
								break;
						}
						switch (styleType)
						{
							case StyleTypes.Ring1:
							case StyleTypes.Ring2:
								shapeInfos[0].EndAngle = ((senSorType == SenSorTypes.FanRPM) ? (-90.0 + j * 3.79) : (-90.0 + j * 3.6));
								break;
							case StyleTypes.Ring3:
								shapeInfos[2].PicAngle = ((senSorType == SenSorTypes.FanRPM) ? (j * 1.895) : (j * 1.8));
								break;
							case StyleTypes.Ring4:
							{
								var shapeInfo = shapeInfos.FirstOrDefault((ShapeInfo o) => o.ShapeType == ShapTypes.circle);
								if (shapeInfo != null)
								{
									shapeInfo.EndAngle = ((senSorType == SenSorTypes.FanRPM) ? (-90.0 + j * 3.79) : (-90.0 + j * 3.6));
								}
								break;
							}
							case StyleTypes.Ring5:
								shapeInfos[1].EndAngle = ((senSorType == SenSorTypes.FanRPM) ? (-90.0 + j * 3.79) : (-90.0 + j * 3.6));
								break;
						}
						// No font override is passed, so the text uses the shape's family or the
						// embedded font.
						var bitmap = DrawImg(shapeInfos);
						var memoryStream = new MemoryStream();
						// Encodes as JPEG at quality 100; the encoder lookup is repeated for each
						// frame.
						var encoderParams = new EncoderParameter(Encoder.Quality, 100L);
						var encoderParameters = new EncoderParameters(1);
						encoderParameters.Param[0] = encoderParams;
						var encoderInfo = GetEncoderInfo("image/jpeg");
						bitmap.Save(memoryStream, encoderInfo, encoderParameters);
						bitmap.Dispose();
						// The bitmap was disposed after encoding, so only the encoded bytes are
						// kept.
						pics.TryAdd(j, memoryStream.ToArray());
					}
				}, m);
				task.Start();
				tasks.Add(task);
			}
			return tasks;
		}

		/// <summary>
		/// Searches the installed GDI+ encoders by MIME type and throws ArgumentException when none
		/// matches.
		/// </summary>
		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			var imageEncoders = ImageCodecInfo.GetImageEncoders();
			for (var i = 0; i < imageEncoders.Length; i++)
			{
				if (imageEncoders[i].MimeType == mimeType)
				{
					return imageEncoders[i];
				}
			}
			throw new ArgumentException("找不到指定的 MIME 类型的编码器", "mimeType");
		}

		/// <summary>
		/// Derives Color2 and BgColor from Color1 for the two styles; other styles keep their
		/// colors untouched.
		/// </summary>
		private void HandleHSBColor(StyleTypes styleType, StyleInfo styleInfo)
		{
			if (styleType == StyleTypes.Ring1)
			{
				// Three-argument FromArgb yields full alpha, so Color2 becomes an opaque copy of
				// the original Color1.
				styleInfo.Color2 = System.Drawing.Color.FromArgb(styleInfo.Color1.R, styleInfo.Color1.G, styleInfo.Color1.B);
				var hsb = Utils.RgbToHsb(styleInfo.Color1.R, styleInfo.Color1.G, styleInfo.Color1.B);
				// Color1 becomes the hue turned by 50, with saturation lowered by 50, or set to 20
				// when saturation is 50 or less.
				styleInfo.Color1 = Utils.HsbToRgb(hsb.Item1 + 50f, (hsb.Item2 > 50f) ? (hsb.Item2 - 50f) : 20f, hsb.Item3);
				// The third argument is saturation minus 60 when saturation exceeds 60, otherwise
				// 20.
				styleInfo.BgColor = Utils.HsbToRgb(hsb.Item1, hsb.Item2, (hsb.Item2 > 60f) ? (hsb.Item2 - 60f) : 20f);
			}
			else if (styleType == StyleTypes.Ring2)
			{
				var hsb = Utils.RgbToHsb(styleInfo.Color1.R, styleInfo.Color1.G, styleInfo.Color1.B);
				// Ring2 keeps Color1 and makes Color2 with the same saturation and brightness and
				// the hue turned by 90.
				styleInfo.Color2 = Utils.HsbToRgb(hsb.Item1 + 90f, hsb.Item2, hsb.Item3);
				styleInfo.BgColor = Utils.HsbToRgb(hsb.Item1, hsb.Item2, (hsb.Item2 > 70f) ? (hsb.Item2 - 70f) : 20f);
			}
		}

		/// <summary>
		/// Copies pixels without conversion, since WPF Pbgra32 and GDI+ Format32bppPArgb both store
		/// premultiplied blue, green, red and alpha bytes. Int32Rect.Empty copies the whole source,
		/// and the cast throws if the source is not a BitmapSource.
		/// </summary>
		public static Bitmap ImageSourceToBitmap(ImageSource imageSource)
		{
			var bitmapSource = (BitmapSource)imageSource;
			var bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			var bitmapData = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			bitmapSource.CopyPixels(System.Windows.Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride, bitmapData.Stride);
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}

		/// <summary>
		/// Lists shapes in drawing order on a 400-pixel canvas, so later entries paint over earlier
		/// ones. The list always ends with the three text shapes, the last of which holds the
		/// value. A null from GetFontShapeInfos makes AddRange throw.
		/// </summary>
		private List<ShapeInfo> GetShapeInfos(StyleTypes styleType, SenSorTypes senSorType, StyleInfo styleInfo)
		{
			var list = new List<ShapeInfo>();
			switch (styleType)
			{
				case StyleTypes.Ring1:
				case StyleTypes.Ring2:
					list.Add(GetCircleInfo(styleType, styleInfo));
					break;
				case StyleTypes.Ring3:
					// Background fill; DrawEllipse centers every ellipse at 200,200, so Left and
					// Top do not move it.
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.ellipse,
						Width = 380,
						Height = 380,
						FillColor = styleInfo.BgColor,
						Left = 10,
						Top = 10
					});
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.pic,
						Width = 364,
						Height = 210,
						Pic = Properties.Resources.ring,
						Left = 18,
						Top = 18
					});
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.pic,
						Width = 400,
						Height = 400,
						Pic = Properties.Resources.clock,
						PicAngle = 0.0,
						Left = 0,
						Top = 0
					});
					break;
				// Five layers: the gauge is third, drawn over the outer ring and its picture and
				// under the inner ring and its picture.
				case StyleTypes.Ring4:
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.ellipse,
						Width = 310,
						Height = 310,
						StrokeColor = styleInfo.Color2,
						StrokeThickness = 40,
						Left = 45,
						Top = 45
					});
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.pic,
						Width = 400,
						Height = 400,
						Pic = Properties.Resources.style04Ringoutside,
						Left = 0,
						Top = 0
					});
					list.Add(GetCircleInfo(styleType, styleInfo));
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.ellipse,
						Width = 230,
						Height = 230,
						StrokeColor = styleInfo.Color2,
						StrokeThickness = 32,
						Left = 90,
						Top = 90
					});
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.pic,
						Width = 400,
						Height = 400,
						Pic = Properties.Resources.style04RingInside,
						Left = 0,
						Top = 0
					});
					break;
				case StyleTypes.Ring5:
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.ellipse,
						Width = 400,
						Height = 400,
						FillColor = styleInfo.BgColor,
						Left = 0,
						Top = 0
					});
					list.Add(GetCircleInfo(styleType, styleInfo));
					// The mask comes last among the graphics so it covers the gauge; the -4 offset
					// shifts it slightly up and left.
					list.Add(new ShapeInfo
					{
						ShapeType = ShapTypes.pic,
						Width = 400,
						Height = 400,
						Pic = Properties.Resources.style05Mask,
						Left = -4,
						Top = -4
					});
					break;
			}
			var fontShapeInfos = GetFontShapeInfos(styleType, senSorType, styleInfo);
			list.AddRange(fontShapeInfos);
			return list;
		}

		/// <summary>
		/// Builds the arc gauge with a gradient from Color1 to Color2. StartAngle equals EndAngle,
		/// so no colored slices appear until a value sets EndAngle. The defaults fit Ring1 (a 380
		/// box at 10,10, thickness 52, round ends), and the switch adjusts the other styles.
		/// </summary>
		private ShapeInfo GetCircleInfo(StyleTypes styleType, StyleInfo styleInfo)
		{
			var shapeInfo = new ShapeInfo
			{
				ShapeType = ShapTypes.circle,
				Width = 380,
				Height = 380,
				BlockNum = 0,
				DefColor = styleInfo.BgColor,
				StartAngle = -90.0,
				EndAngle = -90.0,
				Resolution = 1.0,
				StrokeThickness = 52,
				IsRound = true,
				Left = 10,
				Top = 10
			};
			var gradientStopCollection = new GradientStopCollection
			{
				new GradientStop
				{
					Offset = 0.0,
					Color = Color.FromArgb(styleInfo.Color1.A, styleInfo.Color1.R, styleInfo.Color1.G, styleInfo.Color1.B)
				},
				new GradientStop
				{
					Offset = 1.0,
					Color = Color.FromArgb(styleInfo.Color2.A, styleInfo.Color2.R, styleInfo.Color2.G, styleInfo.Color2.B)
				}
			};
			shapeInfo.GradientStops = gradientStopCollection;
			switch (styleType)
			{
				case StyleTypes.Ring2:
					// DrawSplit places 20 separators at 18-degree spacing, splitting the ring into
					// 20 blocks.
					shapeInfo.BlockNum = 20;
					shapeInfo.StrokeThickness = 32;
					shapeInfo.IsRound = false;
					break;
				case StyleTypes.Ring4:
					shapeInfo.BlockNum = 0;
					shapeInfo.Width = 352;
					shapeInfo.Height = 352;
					shapeInfo.StrokeThickness = 34;
					shapeInfo.Left = 24;
					shapeInfo.Top = 24;
					shapeInfo.IsRound = false;
					// FromArgb(0) has zero alpha, so Ring4 draws no visible background track.
					shapeInfo.DefColor = System.Drawing.Color.FromArgb(0);
					break;
				case StyleTypes.Ring5:
					shapeInfo.BlockNum = 0;
					shapeInfo.Width = 400;
					shapeInfo.Height = 400;
					shapeInfo.StrokeThickness = 83;
					shapeInfo.IsRound = false;
					shapeInfo.Left = 0;
					shapeInfo.Top = 0;
					break;
			}
			return shapeInfo;
		}

		/// <summary>
		/// Returns the top label, bottom label and main value, in that order, all centered across
		/// the 400-pixel width. Vertical positions and sizes come from the style's base info.
		/// Returns null when the style, the sensor or the StyleInfo has no data.
		/// </summary>
		private List<ShapeInfo> GetFontShapeInfos(StyleTypes styleType, SenSorTypes senSorType, StyleInfo styleInfo)
		{
			var baseInfo = StyleBaseInfo.GetBaseInfo(styleType);
			var sensor = SensorInfo.GetSensor(senSorType);
			if (styleInfo != null && sensor != null && baseInfo != null)
			{
				var list = new List<ShapeInfo>();
				var topShape = new ShapeInfo
				{
					ShapeType = ShapTypes.text,
					Text = sensor.TopTxt,
					FontSize = baseInfo.iTopFZ,
					FontFamily = styleInfo.FontFamily
				};
				topShape.IsBold = (styleType == StyleTypes.Ring3 || styleType == StyleTypes.Ring5);
				topShape.IsLeftCenter = true;
				topShape.FontColor = styleInfo.FontTopColor;
				topShape.Top = baseInfo.iTop;
				// DefColor is read only by the WPF DrawText overload; DrawImg's GDI+ pass uses
				// FontColor.
				topShape.DefColor = System.Drawing.Color.White;
				var bottomShape = new ShapeInfo
				{
					ShapeType = ShapTypes.text,
					Text = sensor.BottomTxt,
					FontSize = baseInfo.iBTopFZ,
					IsBold = (styleType == StyleTypes.Ring5),
					FontFamily = styleInfo.FontFamily,
					IsLeftCenter = true,
					FontColor = styleInfo.FontBottomColor,
					Top = baseInfo.iBTop
				};
				var mainShape = new ShapeInfo
				{
					ShapeType = ShapTypes.text,
					Text = "0" + sensor.MainUnit,
					FontSize = baseInfo.iMTopFZ,
					FontFamily = styleInfo.FontFamily,
					IsBold = true,
					IsLeftCenter = true,
					FontColor = styleInfo.MainFontColor,
					Top = baseInfo.iMTop
				};
				list.Add(topShape);
				list.Add(bottomShape);
				list.Add(mainShape);
				return list;
			}
			else return null;
		}

		/// <summary>
		/// Draws in two passes. First, pictures, circles and ellipses go through WPF into a 400×400
		/// premultiplied bitmap at 96 DPI. Then text is drawn with GDI+ on the converted Bitmap, so
		/// text always lies above the graphics. The first pass skips text and any other shape type.
		/// The caller owns the returned Bitmap.
		/// </summary>
		public Bitmap DrawImg(List<ShapeInfo> shapeInfos, FontFamily fontFamily = null)
		{
			var renderTargetBitmap = new RenderTargetBitmap(400, 400, 96.0, 96.0, PixelFormats.Pbgra32);
			var drawingVisual = new DrawingVisual();
			using (var drawingContext = drawingVisual.RenderOpen())
			{
				foreach (var item in shapeInfos)
				{
					var shapeType = item.ShapeType;
					if (shapeType != ShapTypes.pic)
					{
						if (shapeType != ShapTypes.circle)
						{
							if (shapeType == ShapTypes.ellipse)
							{
								DrawEllipse(item, drawingContext);
							}
						}
						else
						{
							DrawCircle(item, drawingContext);
						}
					}
					else
					{
						DrawPic(item, drawingContext);
					}
				}
			}
			renderTargetBitmap.Render(drawingVisual);
			var bitmap = ImageSourceToBitmap(renderTargetBitmap);
			// 96 DPI matches the WPF render, so GDI+ pixel units map one to one.
			bitmap.SetResolution(96f, 96f);
			using (var graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Pixel;
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
				graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				foreach (var item in shapeInfos)
				{
					if (item.ShapeType == ShapTypes.text)
					{
						DrawText(item, graphics, fontFamily);
					}
				}
			}
			return bitmap;
		}

		/// <summary>
		/// Font choice goes: the override, then the family cache by name, then an installed family
		/// by name, then the embedded font. FontSize is divided by 1.33333 (96/72), so a size of 48
		/// becomes a 36-point font. When centered, x = ceil((400 − width) / 2), so a 121.5-wide
		/// string starts at 140.
		/// </summary>
		public void DrawText(ShapeInfo item, Graphics g, FontFamily cachedFontFamily)
		{
			var fontFamily = privateFontCollection.Families[0];
			Font font = null;
			if (cachedFontFamily != null)
			{
				font = new Font(cachedFontFamily, (float)(item.FontSize / 1.33333), item.IsBold ? FontStyle.Bold : FontStyle.Regular);
			}
			else if (!string.IsNullOrEmpty(item.FontFamily))
			{
				if (ThemeEngine.FontFamilyCaches.ContainsKey(item.FontFamily)) font = new Font(ThemeEngine.FontFamilyCaches[item.FontFamily], (float)(item.FontSize / 1.33333), (item.IsBold ? FontStyle.Bold : FontStyle.Regular)); else
				{
					try
					{
						// Constructing a FontFamily for an unknown name throws ArgumentException,
						// which falls through to the embedded font.
						font = new Font(new FontFamily(item.FontFamily), (float)(item.FontSize / 1.33333), (item.IsBold ? FontStyle.Bold : FontStyle.Regular));
					}
					catch (Exception)
					{
						font = new Font(fontFamily, (float)(item.FontSize / 1.33333), (item.IsBold ? FontStyle.Bold : FontStyle.Regular));
					}
				}
			}
			else
			{
				font = new Font(fontFamily, (float)(item.FontSize / 1.33333), (item.IsBold ? FontStyle.Bold : FontStyle.Regular));
			}
			Brush brush = new SolidBrush(item.FontColor);
			var textSize = g.MeasureString(item.Text + item.UnitStr, font);
			var x = item.Left;
			if (item.IsLeftCenter)
			{
				x = (int)Math.Ceiling((400f - textSize.Width) / 2f);
			}
			g.DrawString(item.Text + item.UnitStr, font, brush, new Point(x, item.Top));
			font.Dispose();
			brush.Dispose();
		}

		/// <summary>
		/// This WPF variant overwrites shapeInfo.Left when centering, so the centered position
		/// stays on the shape.
		/// </summary>
		public void DrawText(ShapeInfo shapeInfo, DrawingContext dc)
		{
			var formattedText = new FormattedText(
				shapeInfo.Text
				, CultureInfo.CurrentCulture
				, System.Windows.FlowDirection.LeftToRight
				, new Typeface(shapeInfo.FontFamily)
				, shapeInfo.FontSize
				, new SolidColorBrush(Color.FromArgb(shapeInfo.DefColor.A, shapeInfo.DefColor.R, shapeInfo.DefColor.G, shapeInfo.DefColor.B)), 144.0
			);
			if (shapeInfo.IsLeftCenter)
			{
				shapeInfo.Left = (int)(Math.Ceiling(400.0 - formattedText.Width) / 2.0);
			}
			dc.DrawText(formattedText, new System.Windows.Point(shapeInfo.Left, shapeInfo.Top));
		}

		/// <summary>
		/// Every ellipse is centered at 200,200 with radii Width/2 and Height/2. A StrokeThickness
		/// of zero fills it with FillColor; any other value draws only an outline in StrokeColor.
		/// </summary>
		public void DrawEllipse(ShapeInfo shapeInfo, DrawingContext dc)
		{
			if (shapeInfo.StrokeThickness == 0)
			{
				var brush = new SolidColorBrush(Color.FromArgb(shapeInfo.FillColor.A, shapeInfo.FillColor.R, shapeInfo.FillColor.G, shapeInfo.FillColor.B));
				dc.DrawEllipse(brush, null, new System.Windows.Point(200.0, 200.0), shapeInfo.Width / 2, shapeInfo.Height / 2);
			}
			else
			{
				var colorBrush = new SolidColorBrush(Color.FromArgb(shapeInfo.StrokeColor.A, shapeInfo.StrokeColor.R, shapeInfo.StrokeColor.G, shapeInfo.StrokeColor.B));
				var pen = new System.Windows.Media.Pen(colorBrush, shapeInfo.StrokeThickness);
				dc.DrawEllipse(null, pen, new System.Windows.Point(200.0, 200.0), shapeInfo.Width / 2, shapeInfo.Height / 2);
			}
		}

		/// <summary>
		/// Rotation is about the canvas center 200,200 and is pushed only when nonzero; the same
		/// test decides the Pop, so push and pop stay paired. Each call converts the Bitmap to a
		/// new image source.
		/// </summary>
		public void DrawPic(ShapeInfo shapeInfo, DrawingContext dc)
		{
			if (shapeInfo.PicAngle != 0.0)
			{
				dc.PushTransform(new RotateTransform(shapeInfo.PicAngle, 200.0, 200.0));
			}
			dc.DrawImage(Utils.BitmapToImageSource(shapeInfo.Pic), new Rect(shapeInfo.Left, shapeInfo.Top, shapeInfo.Width, shapeInfo.Height));
			if (shapeInfo.PicAngle != 0.0)
			{
				dc.Pop();
			}
		}

		private Color GetWpfColor(System.Drawing.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);

		private static System.Drawing.Color GetDrawingColor(Color color) => System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

		/// <summary>
		/// Both ellipses sit in one path, and with the path's default alternate fill the inner one
		/// becomes a hole. That leaves a 45-pixel-wide ring shaded from red at the center toward
		/// white.
		/// </summary>
		public void DrawCircle(System.Drawing.Graphics g)
		{
			var path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddEllipse(5, 5, 390, 390);
			path.AddEllipse(50, 50, 300, 300);
			var brush = new System.Drawing.Drawing2D.PathGradientBrush(path)
			{
				CenterColor = System.Drawing.Color.Red,
				WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipY
			};
			brush.SurroundColors = new System.Drawing.Color[1]
			{
				System.Drawing.Color.White
			};
			g.FillPath(brush, path);
		}

		/// <summary>
		/// Draws an arc gauge as slices, each in its own color from the instance's 360-entry
		/// gradient, over a full background ring, then adds separators when BlockNum is set.
		/// Returns without drawing when there are no stops, the thickness is zero, or the size is
		/// zero or NaN.
		/// </summary>
		public void DrawCircle(ShapeInfo shapeInfo, DrawingContext dc)
		{
			if (shapeInfo.GradientStops == null || shapeInfo.GradientStops.Count == 0 || shapeInfo.StrokeThickness == 0) return;
			else if (double.IsNaN(shapeInfo.Width) || double.IsNaN(shapeInfo.Height) || shapeInfo.Width == 0 || shapeInfo.Height == 0) return;
			if (shapeInfo.Width < shapeInfo.StrokeThickness || shapeInfo.Height < shapeInfo.StrokeThickness)
			{
				// Clamping changes the shape's own StrokeThickness, so later draws of the same
				// shape use the clamped value.
				shapeInfo.StrokeThickness = Math.Min(shapeInfo.Width / 2, shapeInfo.Height / 2);
			}

			// With start -90, end 90 and resolution 1 this gives 180 slices. Colors are taken by
			// position, so slice k keeps the same color whatever the value.
			var segmentCount = (int)Math.Floor(Math.Abs((shapeInfo.EndAngle - shapeInfo.StartAngle) / shapeInfo.Resolution));
			var multiSegmentColorList = GetMultiSegmentColorListNew(shapeInfo.GradientStops, segmentCount);
			// WPF's y axis points down, so a rising angle runs clockwise and sweep flag 1 matches
			// it.
			int sweepFlag = shapeInfo.EndAngle > shapeInfo.StartAngle ? 1 : 0;
			var step = (sweepFlag == 1) ? shapeInfo.Resolution : -shapeInfo.Resolution;
			// The stroke's centerline is inset by half the thickness so the stroke stays inside
			// the shape box. For Ring1, (380 − 52) / 2 = 164, and 10 + 164 + 26 = 200, the canvas
			// center.
			int padding = shapeInfo.StrokeThickness / 2;
			var majorAxis = (shapeInfo.Width - shapeInfo.StrokeThickness) / 2;
			var minorAxis = (shapeInfo.Height - shapeInfo.StrokeThickness) / 2;
			// The full track is drawn first, in DefColor, so the slices cover it.
			DrawBackgroundArc(new SolidColorBrush(Color.FromArgb(shapeInfo.DefColor.A, shapeInfo.DefColor.R, shapeInfo.DefColor.G, shapeInfo.DefColor.B)), majorAxis, minorAxis, padding, shapeInfo.StrokeThickness, dc, shapeInfo);
			for (var i = 0; i < segmentCount && i < 360; i++)
			{
				// Each slice begins half a degree early, overlapping the previous slice to hide
				// the seams between them.
				var startAngle = shapeInfo.StartAngle + i * step + (step > 0 ? -.5 : .5);
				// Clamping to EndAngle keeps the last slice from overshooting when the span is not
				// a whole number of steps.
				var endAngle = step > 0 ? Math.Min(shapeInfo.StartAngle + (i + 1) * step, shapeInfo.EndAngle) : Math.Max(shapeInfo.StartAngle + (i + 1) * step, shapeInfo.EndAngle);
				var pointOnEllipse = GetPointOnEllipse(majorAxis, minorAxis, startAngle);
				var pointOnEllipse2 = GetPointOnEllipse(majorAxis, minorAxis, endAngle);
				pointOnEllipse.X += shapeInfo.Left;
				pointOnEllipse.Y += shapeInfo.Top;
				pointOnEllipse2.X += shapeInfo.Left;
				pointOnEllipse2.Y += shapeInfo.Top;
				// Arc path data uses invariant culture so decimals keep a dot in any locale.
				var geometry = Geometry.Parse("M" + (pointOnEllipse.X + majorAxis + padding).ToString(CultureInfo.InvariantCulture) + "," + (pointOnEllipse.Y + minorAxis + padding).ToString(CultureInfo.InvariantCulture) + " " + $"A{majorAxis},{minorAxis} " + $"0,0,{sweepFlag} " + (pointOnEllipse2.X + majorAxis + padding).ToString(CultureInfo.InvariantCulture) + "," + (pointOnEllipse2.Y + minorAxis + padding).ToString(CultureInfo.InvariantCulture));
				var pen = new Pen(new SolidColorBrush(GetWpfColor(multiSegmentColorList[i])), shapeInfo.StrokeThickness);
				// Past 265 degrees every slice gets flat caps. With 3.6 degrees per step, value 98
				// ends at 262.8 and keeps round ends, while 99 ends at 266.4 and gets flat ones.
				if (shapeInfo.EndAngle > 265.0)
				{
					pen.StartLineCap = PenLineCap.Flat;
					pen.EndLineCap = PenLineCap.Flat;
				}
				else
				{
					// Only the first slice gets a start cap and only the last gets an end cap, so
					// round ends show just at the two ends of the arc; with a single slice, only
					// the start cap is set.
					if (i == 0)
					{
						pen.StartLineCap = (shapeInfo.IsRound ? PenLineCap.Round : PenLineCap.Flat);
					}
					else if (i == segmentCount - 1)
					{
						pen.EndLineCap = (shapeInfo.IsRound ? PenLineCap.Round : PenLineCap.Flat);
					}
				}
				dc.DrawGeometry(null, pen, geometry);
			}
			if (shapeInfo.BlockNum > 0)
			{
				DrawSplit(shapeInfo.BlockNum, majorAxis, minorAxis, padding, shapeInfo.StrokeThickness, dc, new SolidColorBrush(Colors.Black), shapeInfo);
			}
		}

		/// <summary>
		/// Draws BlockNum thin slices, each 1.5 degrees wide, every 18 degrees from -90.75, so each
		/// one is centered on -90 + 18i and 20 blocks cover 360 degrees. They use the full stroke
		/// thickness and the given brush.
		/// </summary>
		public static void DrawSplit(int BlockNum, double majorAxis, double minorAxis, double padding, double StrokeThickness, DrawingContext drawingContext, SolidColorBrush defColor, ShapeInfo shapeInfo)
		{
			for (var i = 0; i < BlockNum; i++)
			{
				var angle = -90.75 + 18.0 * i;
				var endAngle = angle + 1.5;
				var pointOnEllipse = GetPointOnEllipse(majorAxis, minorAxis, angle);
				var pointOnEllipse2 = GetPointOnEllipse(majorAxis, minorAxis, endAngle);
				pointOnEllipse.X += shapeInfo.Left;
				pointOnEllipse.Y += shapeInfo.Top;
				pointOnEllipse2.X += shapeInfo.Left;
				pointOnEllipse2.Y += shapeInfo.Top;
				var geometry = Geometry.Parse("M" + (pointOnEllipse.X + majorAxis + padding).ToString(CultureInfo.InvariantCulture) + "," + (pointOnEllipse.Y + minorAxis + padding).ToString(CultureInfo.InvariantCulture) + " " + $"A{majorAxis},{minorAxis} " + "0,0,1 " + (pointOnEllipse2.X + majorAxis + padding).ToString(CultureInfo.InvariantCulture) + "," + (pointOnEllipse2.Y + minorAxis + padding).ToString(CultureInfo.InvariantCulture));
				var pen = new Pen(defColor, StrokeThickness);
				drawingContext.DrawGeometry(null, pen, geometry);
			}
		}

		/// <summary>
		/// Draws 359.9 degrees with the large-arc flag set, since an arc whose end point equals its
		/// start draws nothing.
		/// </summary>
		public static void DrawBackgroundArc(SolidColorBrush colorBrush, double majorAxis, double minorAxis, double padding, double StrokeThickness, DrawingContext drawingContext, ShapeInfo shapeInfo)
		{
			var startAngle = -90;
			var endAngle = 269.9;
			var pointOnEllipse = GetPointOnEllipse(majorAxis, minorAxis, startAngle);
			var pointOnEllipse2 = GetPointOnEllipse(majorAxis, minorAxis, endAngle);
			pointOnEllipse.X += shapeInfo.Left;
			pointOnEllipse.Y += shapeInfo.Top;
			pointOnEllipse2.X += shapeInfo.Left;
			pointOnEllipse2.Y += shapeInfo.Top;
			var geometry = Geometry.Parse("M" + (pointOnEllipse.X + majorAxis + padding).ToString(CultureInfo.InvariantCulture) + "," + (pointOnEllipse.Y + minorAxis + padding).ToString(CultureInfo.InvariantCulture) + " " + $"A{majorAxis},{minorAxis} " + "0,1,1 " + (pointOnEllipse2.X + majorAxis + padding).ToString(CultureInfo.InvariantCulture) + "," + (pointOnEllipse2.Y + minorAxis + padding).ToString(CultureInfo.InvariantCulture));
			var pen = new Pen(colorBrush, StrokeThickness);
			drawingContext.DrawGeometry(null, pen, geometry);
		}

		/// <summary>
		/// Returns the point, relative to the ellipse center, at the given angle in degrees, with y
		/// growing downward. Where the tangent is undefined the point is set directly, so -90 gives
		/// (0, −minorAxis), the top. Otherwise x = ab / √(b² + a²tan²θ), with the sign of cos θ,
		/// and y = x·tan θ; for a = b = 164 and θ = 0 this gives (164, 0).
		/// </summary>
		public static System.Windows.Point GetPointOnEllipse(double majorAxis, double minorAxis, double angle)
		{
			var result = new System.Windows.Point();
			if ((90.0 - angle) % 360.0 == 0.0)
			{
				result.X = 0.0;
				result.Y = minorAxis;
			}
			else if ((270.0 - angle) % 360.0 == 0.0)
			{
				result.X = 0.0;
				result.Y = 0.0 - minorAxis;
			}
			else
			{
				var radian = GetRadian(angle);
				result.X = majorAxis * minorAxis / Math.Sqrt(Math.Pow(minorAxis, 2.0) + Math.Pow(majorAxis * Math.Tan(radian), 2.0));
				result.X *= ((Math.Cos(radian) > 0.0) ? 1 : (-1));
				result.Y = result.X * Math.Tan(radian);
			}
			return result;
		}

		/// <summary>
		/// Steps each channel linearly from startColor toward endColor, truncating toward zero. For
		/// red 0 to 100 with count 4 this gives 0, 25, 50, 75; with isIncludingEndColor it divides
		/// by count − 1 and gives 0, 33, 66, 100.
		/// </summary>
		public static List<System.Drawing.Color> GetSingleSegmentColorList(System.Drawing.Color startColor, System.Drawing.Color endColor, int count, bool isIncludingEndColor = false)
		{
			var list = new List<System.Drawing.Color>();
			var deltaA = endColor.A - startColor.A;
			var deltaR = endColor.R - startColor.R;
			var deltaG = endColor.G - startColor.G;
			var deltaB = endColor.B - startColor.B;
			for (var i = 0; i < count; i++)
			{
				var color = System.Drawing.Color.FromArgb((byte)(startColor.A + (int)((double)i / (isIncludingEndColor ? (count - 1) : count) * deltaA)), (byte)(startColor.R + (int)((double)i / (isIncludingEndColor ? (count - 1) : count) * deltaR)), (byte)(startColor.G + (int)((double)i / (isIncludingEndColor ? (count - 1) : count) * deltaG)), (byte)(startColor.B + (int)((double)i / (isIncludingEndColor ? (count - 1) : count) * deltaB)));
				list.Add(color);
			}
			return list;
		}

		/// <summary>
		/// Builds the 360-color gradient once per instance and returns its first takeNum entries;
		/// new stops are ignored until AllColors is cleared. Take never pads, so asking for more
		/// than 360 returns 360.
		/// </summary>
		public List<System.Drawing.Color> GetMultiSegmentColorListNew(GradientStopCollection GradientStops, int takeNum)
		{
			if (AllColors == null || AllColors.Count == 0)
			{
				AllColors = GetMultiSegmentColorList(GradientStops, 360);
			}
			if (AllColors != null && AllColors.Count > 0)
			{
				return AllColors.Take(takeNum).ToList();
			}
			else return null;
		}

		/// <summary>
		/// Shared by all slices and all frame tasks of this instance; cleared by Init and by the
		/// three-argument constructor.
		/// </summary>
		private List<System.Drawing.Color> AllColors = new List<System.Drawing.Color>();

		/// <summary>
		/// Maps each stop's offset to an index out of totalCount and pads with the first and last
		/// color when the stops do not reach 0 or totalCount. Each gap is then filled with linear
		/// steps. Stops at 0 and 1 give one 360-color run that ends exactly on the last color.
		/// Stops at 0.25 and 0.75 give 90 of the first color, 180 blended and 90 of the last. Only
		/// the final run includes its end color, so runs do not repeat a boundary color.
		/// </summary>
		public static List<System.Drawing.Color> GetMultiSegmentColorList(GradientStopCollection gradientStopCollection, int totalCount)
		{
			var indices = new List<int>();
			var colors = new List<System.Drawing.Color>();
			IOrderedEnumerable<GradientStop> source = from a in gradientStopCollection
													  orderby a.Offset
													  select a;
			foreach (var item in source)
			{
				colors.Add(GetDrawingColor(item.Color));
				var offset = Math.Max(0.0, item.Offset);
				offset = Math.Min(1.0, item.Offset);
				indices.Add((int)(totalCount * offset));
			}
			if (indices.First() != 0)
			{
				indices.Insert(0, 0);
				colors.Insert(0, colors.First());
			}
			if (indices.Last() != totalCount)
			{
				indices.Add(totalCount);
				colors.Add(colors.Last());
			}
			var segmentColors = new List<System.Drawing.Color>();
			var i = 0;
			var count = 0;

			for (; i < indices.Count - 1; i++)
			{
				count = indices[i + 1] - indices[i];
				var singleSegmentColorList = GetSingleSegmentColorList(colors[i], colors[i + 1], count, i == indices.Count - 2);
				segmentColors.AddRange(singleSegmentColorList);
			}
			return segmentColors;
		}

		/// <summary>
		/// Converts degrees to radians: 180 becomes π.
		/// </summary>
		public static double GetRadian(double angle)
		{
			return angle / 180.0 * Math.PI;
		}
	}
}
