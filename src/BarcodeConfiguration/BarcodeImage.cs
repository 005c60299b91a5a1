/*
 * Builds a barcode image from a BarcodeOptions instance and draws it onto a GDI+ surface or into
 * an encoded image stream. The constructor wraps the barcode text, gets an encoder from
 * EncoderFactory and runs Generate once; the result decides whether DrawBarcode paints the symbol
 * or only a placeholder message. DrawBarcode measures the three texts, applies any rotation, then
 * places border, bearer bars, symbol and texts from one shared stack of offsets: border, margin,
 * padding, quiet zone, top text and barcode text. EAN and UPC encoders take a separate path for
 * image width and digit placement, which is driven by the encoder's segment list and add-on
 * setting.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using RenlaLia.Web;
using BarcodeDesign;
using BarcodeRendering;
using Barcodes.Ean8;
using EncoderFactories;
using Geometry;
using Metrics;
using SymbolModel;

namespace BarcodeConfiguration
{
	
	/// <summary>
	/// Every layout value is read from Options on each call, so changing Options after construction
	/// moves the drawing. The encoder and the valid flag, however, are fixed by the constructor.
	/// </summary>
	internal class BarcodeImage
	{
		// Private fields
		BarcodeRenderer mEncoder;

		/// <summary>
		/// Size in pixels of the placeholder bitmap that RenderImage uses when Generate failed.
		/// </summary>
		public float DefaultWidth
		{
			get { return 192; }
		}

		public float DefaultHeight
		{
			get { return 96; }
		}

		/// <summary>
		/// Set before the encoder is created and never replaced afterwards; its result text is the
		/// string that is measured and drawn under or over the bars.
		/// </summary>
		public CodeSequence BarcodeData { get; private set; }

		public double ModuleCount
		{
			get { return mEncoder.UnitCount(); }
		}

		/// <summary>
		/// Sums symbol and decoration widths in layout units. RenderImage does not use it and sizes
		/// the bitmap from Options.Width instead.
		/// </summary>
		public double ImageWidth
		{
			get { return GetImageWidth(); }
		}

		public BarcodeOptions Options { get; private set; }

		public bool IsBarcodeValid { get; set; }

		/// <summary>
		/// EAN and UPC symbologies take their width from module count times XDimension plus the
		/// add-on-aware side widths. Every other symbology uses the encoder's own TotalWidth.
		/// </summary>
		double GetImageWidth()
		{
			switch (Options.Symbology)
			{
				case Symbology.UpcA:
				case Symbology.UpcE:
				case Symbology.Ean13:
				case Symbology.Ean8:
					return GetEanImageWidth();
				default:
					return GetStandardImageWidth();
			}
		}

		double GetStandardImageWidth()
		{
			// Example: TotalWidth 100, border 1, margins 5+5, padding 2+2, quiet zones 10+10 and
			// rectangle bearer bars 3 give 100+2+10+4+20+6 = 142. The bearer term is zero unless
			// the symbology is Interleaved 2 of 5 with Rectangle bars.
			return mEncoder.TotalWidth() + Options.BorderWidth.Value * 2 + Options.Margin.Left.Value + Options.Margin.Right.Value
				+ Options.Padding.Left.Value + Options.Padding.Right.Value
				+ Options.QuietZone.Left.Value + Options.QuietZone.Right.Value
				+ InterleavedBearerBarsHeight * 2;
		}

		double GetEanImageWidth()
		{
			// The cast throws if the factory returned a non-EAN encoder for one of these four
			// symbologies. The quiet zones are not added separately here, because LeftAddonWidth
			// and RightAddonWidth already take the larger of each quiet zone and the digit
			// overhang.
			double symbolWidth = ((EanUpcBarcodeBase)mEncoder).UnitCount() * Options.XDimension.Value;
			return symbolWidth + Options.BorderWidth.Value * 2 + Options.Margin.Left.Value + Options.Margin.Right.Value
				+ Options.Padding.Left.Value + Options.Padding.Right.Value
				+ LeftAddonWidth() + RightAddonWidth();
		}
		
		#region "Constructor"
		/// <summary>
		/// Options must be complete before this call, since MakeBarcode reads Barcode and Symbology
		/// at once.
		/// </summary>
		public BarcodeImage(BarcodeOptions options)
		{
			Options = options;
			MakeBarcode();
		}

		private void MakeBarcode()
		{
			// Valid chars and bars encoded in instructions
			BarcodeData = new CodeSequence(Options.Barcode);

			// BarcodeData is assigned before this call, and the factory receives this instance, so
			// BarcodeData is already set whenever the encoder reads it through that reference.
			mEncoder = EncoderFactory.CreateEncoder(Options.Symbology, this);
			// Generate decides whether the real barcode is drawn. When it returns false,
			// DrawBarcode paints only the placeholder text.
			IsBarcodeValid = mEncoder.Generate();
		}
		#endregion

		// Render barcode image into a memory stream
		#region "public MemoryStream RenderImage"
		public MemoryStream RenderImage()
		{
			// The format is resolved before any drawing, so an unsupported format throws before a
			// bitmap is allocated.
			ImageFormat imageFormat = GetImageFormat();

			float imageWidth;
			float imageHeight;

			// A valid barcode uses its own dimensions
			if (IsBarcodeValid)
			{
				// Fractional option sizes are truncated by the int cast when the bitmap is
				// created, so 150.9 becomes 150 pixels.
				imageWidth = (float)Options.Width.Value;
				imageHeight = (float)Options.Height.Value;
			}
			// The placeholder uses the default sizes
			else
			{
				imageWidth = DefaultWidth;
				imageHeight = DefaultHeight;
			}


			// Position is set back to 0 once the image is written, so callers read it from the
			// start.
			MemoryStream ms = new MemoryStream();

			// Bitmap and Graphics are disposed here, but the MemoryStream is not; it belongs to
			// the caller.
			using (Bitmap image = new Bitmap((int)imageWidth, (int)imageHeight))
			using (Graphics g = Graphics.FromImage(image))
			{
				DrawBarcode(g);

				image.Save(ms, imageFormat);
			}
			// Without this reset the stream would sit at its end, and a reader would get zero
			// bytes.
			ms.Position = 0;

			return ms;
		}
		#endregion

		#region "private of barcode"
		/// <summary>
		/// Maps the option enum to a GDI+ format. Only Gif, Jpeg and Png are handled, and any other
		/// value reaches the throw below.
		/// </summary>
		private System.Drawing.Imaging.ImageFormat GetImageFormat()
		{
			switch (Options.ImageFileFormat)
			{
				case ImageFileFormat.Gif:
					return System.Drawing.Imaging.ImageFormat.Gif;
				case ImageFileFormat.Jpeg:
					return System.Drawing.Imaging.ImageFormat.Jpeg;
				case ImageFileFormat.Png:
					return System.Drawing.Imaging.ImageFormat.Png;
			}

			throw new Exception("Image file format not valid");
		}

		/// <summary>
		/// Can be called with any Graphics, for example a control's paint surface, as well as from
		/// RenderImage. It clears the whole surface first.
		/// </summary>
		public void DrawBarcode(Graphics g)
		{
			if (!IsBarcodeValid)
			{
				PaintNoBarcode(g);
				return;
			}

			float imageWidth;
			float imageHeight;
			SizeF barcodeSize;
			float rotateDegreesF;
			float translateTransformX;
			float translateTransformY;

			// These are the unrotated bitmap dimensions. barcodeSize below is the drawing space
			// after rotation, which is why width and height swap for 90 and 270 degrees.
			imageWidth = (float)Options.Width.Value;
			imageHeight = (float)Options.Height.Value;

			// determine rotation then allow Translate and Rotate on Graphics
			switch (Options.Rotate)
			{
				// For 90 degrees, GDI+ rotates each drawn point first and then shifts it. A point
				// (x, y) becomes (imageWidth − y, x), so a drawing imageHeight wide and imageWidth
				// tall lands exactly inside the bitmap.
				case RotateDegrees.Rotate90:
					barcodeSize = new SizeF(imageHeight, imageWidth);
					rotateDegreesF = 90;
					translateTransformX = imageWidth;
					translateTransformY = 0;
					break;
				case RotateDegrees.Rotate180:
					barcodeSize = new SizeF(imageWidth, imageHeight);
					rotateDegreesF = 180;
					translateTransformX = imageWidth;
					translateTransformY = imageHeight;
					break;
				case RotateDegrees.Rotate270:
					barcodeSize = new SizeF(imageHeight, imageWidth);
					rotateDegreesF = 270;
					translateTransformX = 0;
					translateTransformY = imageHeight;
					break;
				default:
					barcodeSize = new SizeF(imageWidth, imageHeight);
					rotateDegreesF = 0;
					translateTransformX = 0;
					translateTransformY = 0;
					break;
			}

			// With no rotation the transform is left untouched, so any transform the caller
			// already set on g stays in force.
			if (rotateDegreesF > 0)
			{
				g.TranslateTransform(translateTransformX, translateTransformY);
				g.RotateTransform(rotateDegreesF);
			}

			float borderWidth = (float)Options.BorderWidth.Value;

			// A null or empty top or bottom text measures as zero, so it adds no height to any of
			// the offsets below.
			SizeF topTextSize = MeasureTextSize(g, Options.TopText, Options.TopTextFont);
			// The symbol size comes from the encoder's TotalWidth and the configured bar height,
			// not from the image size. All text positions are computed relative to it.
			SizeF barcodeSymbolSize = new SizeF((float)mEncoder.TotalWidth(), (float)Options.BarcodeHeight.Value);
			// A hidden barcode text counts as zero height, which lets the symbol and the bottom
			// text move up into its space.
			SizeF barcodeTextSize = Options.BarcodeTextVisible ? MeasureTextSize(g, BarcodeData.GetResultText(), Options.BarcodeTextFont) : new SizeF(0, 0);
			SizeF bottomTextSize = MeasureTextSize(g, Options.BottomText, Options.BottomTextFont);

			// Prepare to draw barcode
			g.Clear(Options.BackColor);
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

			//Draw Border
			if (borderWidth > 0)
			{
				// barcodeSize carries the swapped dimensions when rotated, so the border follows
				// the rotated drawing space.
				DrawBorder(g, barcodeSize, borderWidth);
			}

			// Bearer bars are drawn before the symbol, so the bars of the symbol paint over them
			// where the two overlap.
			DrawBearerBars(g, borderWidth, topTextSize, barcodeTextSize, barcodeSymbolSize);

			//Draw Barcode

			var barcodePosition = GetBarcodePosition(borderWidth, topTextSize, barcodeTextSize);
			// The encoder draws at the computed top-left corner in the barcode colour. The
			// symbol's width comes from the encoder itself.
			mEncoder.Draw(g, Options.BarcodeColor, barcodePosition);

			// Top text
			if (!string.IsNullOrEmpty(Options.TopText))
			{
				PointF topTextPosition = GetTopTextPosition(borderWidth, topTextSize, barcodeSymbolSize);
				DrawTopText(g, topTextPosition);
			}

			PointF barcodeTextPosition;
			if (Options.BarcodeTextVisible)
			{
				// For EAN and UPC encoders only the Y of this position is used; the X of each
				// digit is worked out from the encoder's segments.
				barcodeTextPosition = GetBarcodeTextPosition(borderWidth, topTextSize, barcodeSymbolSize, barcodeTextSize);
				DrawBarcodeText(g, barcodeTextPosition, barcodePosition);
			}

			// Bottom text
			if (!string.IsNullOrEmpty(Options.BottomText))
			{
				// The bottom text Y adds up every band above it, including the quiet zones, so it
				// is the same whether the barcode text is above or below the symbol.
				PointF bottomTextPosition = GetBottomTextPosition(borderWidth, topTextSize, barcodeSymbolSize, barcodeTextSize, bottomTextSize);
				DrawBottomText(g, bottomTextPosition);

			}

			// The watermark is drawn last, so it sits on top of everything else.
			DrawTrial(g, imageWidth);
		}

		/// <summary>
		/// Paints a band of half-transparent black (alpha 120) at y = 6, centred on imageWidth. The
		/// fixed label is written in white, centred inside the band.
		/// </summary>
		private void DrawTrial(Graphics g, float imageWidth)
		{

			StringFormat s = new StringFormat();
			s.LineAlignment = StringAlignment.Center;
			s.Alignment = StringAlignment.Center;
			using (Brush b = new SolidBrush(Color.FromArgb(120, Color.Black)))
			using (Font f = new Font(FontFamily.GenericSansSerif, 12f))
			{
				SizeF t = g.MeasureString("TRIAL VERSION", f);

				// Example: a 192-wide image and a 110-wide label give x = 41.
				float x = (imageWidth - t.Width) / 2;

				RectangleF r = new RectangleF(x, 6, t.Width, t.Height);
				g.FillRectangle(b, r);
				g.DrawString("TRIAL VERSION", f, Brushes.White, r, s);
			}
		}

		/// <summary>
		/// Ignores every colour, font and size option and writes a fixed two-line message at the
		/// origin on a white background.
		/// </summary>
		private void PaintNoBarcode(Graphics g)
		{
			// Prepare to draw barcode
			g.Clear(Color.White);
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

			using (Font barcodeFont = new Font(FontFamily.GenericSansSerif, 10f))
				g.DrawString("No barcode\r\neBarcode.Barcode = ", barcodeFont, Brushes.Black, 0, 0);
		}

		#region "Calculated properties"
		/// <summary>
		/// Thickness of the top and bottom bearer bars: the configured width for any bearer style
		/// other than None, and only for Interleaved 2 of 5. It is added to vertical offsets, twice
		/// where both bars lie above the point.
		/// </summary>
		double InterleavedBearerBarsWidth
		{
			get
			{
				if (Options.Symbology == Symbology.Interleaved2Of5
					&& Options.Interleaved2Of5Options.BearerBars != Interleaved2Of5BearerBars.None)
					return Options.Interleaved2Of5Options.BearerBarsWidth.Value;
				else
					return 0;
			}
		}
		/// <summary>
		/// Thickness of the side bearer bars, nonzero only for the Rectangle style. It is added to
		/// horizontal offsets, so the symbol and texts shift right past the left bar.
		/// </summary>
		double InterleavedBearerBarsHeight
		{
			get
			{
				if (Options.Symbology == Symbology.Interleaved2Of5
					&& Options.Interleaved2Of5Options.BearerBars == Interleaved2Of5BearerBars.Rectangle)
					return Options.Interleaved2Of5Options.BearerBarsWidth.Value;
				else
					return 0;
			}
		}

		/// <summary>
		/// For EAN and UPC symbologies, the encoder's offset is subtracted from every Y below the
		/// symbol, which pulls the barcode text and bottom text up by that amount. Other
		/// symbologies use zero.
		/// </summary>
		double TruncatedBarOffset
		{
			get
			{
				switch (Options.Symbology)
				{
					case Symbology.UpcA:
					case Symbology.UpcE:
					case Symbology.Ean13:
					case Symbology.Ean8:
						return ((EanUpcBarcodeBase)mEncoder).GetTruncatedBarOffset();
					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// X is measured from the symbol's left edge, so Center uses (symbol width − text width) /
		/// 2. A 120-wide symbol and 60-wide text give an offset of 30. An alignment value outside
		/// the three cases returns (0, 0).
		/// </summary>
		PointF GetTopTextPosition(float borderWidth, SizeF topTextSize, SizeF barcodeSymbolSize)
		{
			float addonWidth = LeftAddonWidth();
			float interleavedBearerBarsHeight = (float)InterleavedBearerBarsHeight;

			PointF topTextPosition = new PointF();

			switch (Options.TopTextAlignment)
			{
				case HorizontalAlignment.Left:
					topTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value;
					topTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + interleavedBearerBarsHeight;
					break;
				case HorizontalAlignment.Center:
					topTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value;
					// A text wider than the symbol gets a negative centring term and extends to
					// the left of the symbol.
					topTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + (barcodeSymbolSize.Width - topTextSize.Width) / 2.0f + interleavedBearerBarsHeight + 0;
					break;
				case HorizontalAlignment.Right:
					topTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value;
					topTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + barcodeSymbolSize.Width - topTextSize.Width + interleavedBearerBarsHeight + 0;
					break;
			}

			return topTextPosition;
		}

		/// <summary>
		/// Same horizontal rules as the top text. The Y is the total height of every band above:
		/// border, margin, padding, both quiet zones, top text, symbol, barcode text and two bearer
		/// bars.
		/// </summary>
		PointF GetBottomTextPosition(float borderWidth, SizeF topTextSize, SizeF barcodeSymbolSize, SizeF barcodeTextSize, SizeF bottomTextSize)
		{
			// This read casts the encoder for the EAN and UPC symbologies, so the encoder must
			// match Options.Symbology.
			float truncatedBarOffset = (float)this.TruncatedBarOffset;
			float addonWidth = this.LeftAddonWidth();
			float interleavedBearerBarsWidth = (float)this.InterleavedBearerBarsWidth;
			float interleavedBearerBarsHeight = (float)this.InterleavedBearerBarsHeight;
			PointF bottomTextPosition = new PointF();

			switch (Options.BottomTextAlignment)
			{
				case HorizontalAlignment.Left:
					bottomTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + (float)Options.QuietZone.Bottom.Value + topTextSize.Height + barcodeSymbolSize.Height + barcodeTextSize.Height + interleavedBearerBarsWidth * 2 - truncatedBarOffset;
					bottomTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + interleavedBearerBarsHeight + 0;
					break;
				case HorizontalAlignment.Center:
					bottomTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + (float)Options.QuietZone.Bottom.Value + topTextSize.Height + barcodeSymbolSize.Height + barcodeTextSize.Height + interleavedBearerBarsWidth * 2 - truncatedBarOffset;
					bottomTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + (barcodeSymbolSize.Width - bottomTextSize.Width) / 2 + interleavedBearerBarsHeight + 0;
					break;
				case HorizontalAlignment.Right:
					bottomTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + (float)Options.QuietZone.Bottom.Value + topTextSize.Height + barcodeSymbolSize.Height + barcodeTextSize.Height + interleavedBearerBarsWidth * 2 - truncatedBarOffset;
					bottomTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + barcodeSymbolSize.Width - bottomTextSize.Width + interleavedBearerBarsHeight + 0;
					break;
			}

			return bottomTextPosition;
		}

		/// <summary>
		/// The bottom variants place the text just under the symbol and its bottom bearer bar. The
		/// top variants place it directly under the top text, above the top quiet zone. X starts
		/// after the left quiet zone rather than after LeftAddonWidth.
		/// </summary>
		PointF GetBarcodeTextPosition(float borderWidth, SizeF topTextSize, SizeF barcodeSymbolSize, SizeF barcodeTextSize)
		{
			float truncatedBarOffset = (float)this.TruncatedBarOffset;
			float interleavedBearerBarsWidth = (float)this.InterleavedBearerBarsWidth;
			float interleavedBearerBarsHeight = (float)this.InterleavedBearerBarsHeight;

			PointF barcodeTextPosition = new PointF();

			switch (Options.BarcodeTextPosition)
			{
				case BarcodeTextPosition.BottomLeft:
					// Example with no bearer bars or truncation: border 1, margin 5, padding 2,
					// quiet top 10, top text 14, quiet bottom 10 and bar height 50 give Y = 92.
					barcodeTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + topTextSize.Height + (interleavedBearerBarsWidth * 2) + (float)Options.QuietZone.Bottom.Value + barcodeSymbolSize.Height - truncatedBarOffset;
					barcodeTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + (float)Options.QuietZone.Left.Value + interleavedBearerBarsHeight;

					break;
				case BarcodeTextPosition.BottomCenter:
					barcodeTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + (float)Options.QuietZone.Bottom.Value + barcodeSymbolSize.Height + topTextSize.Height + (interleavedBearerBarsWidth * 2) - truncatedBarOffset;
					barcodeTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + (float)Options.QuietZone.Left.Value + (barcodeSymbolSize.Width - barcodeTextSize.Width) / 2 + interleavedBearerBarsHeight;
					break;
				case BarcodeTextPosition.BottomRight:
					barcodeTextPosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + (float)Options.QuietZone.Bottom.Value + barcodeSymbolSize.Height + topTextSize.Height + (interleavedBearerBarsWidth * 2) - truncatedBarOffset;
					barcodeTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + (float)Options.QuietZone.Left.Value + barcodeSymbolSize.Width - barcodeTextSize.Width + interleavedBearerBarsHeight;
					break;
				case BarcodeTextPosition.TopLeft:
					// No quiet zone is added here, because in the top layouts GetBarcodePosition
					// puts the top quiet zone below this text.
					barcodeTextPosition.Y = borderWidth + topTextSize.Height + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value;
					barcodeTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + (float)Options.QuietZone.Left.Value + interleavedBearerBarsHeight;
					break;
				case BarcodeTextPosition.TopCenter:
					barcodeTextPosition.Y = borderWidth + topTextSize.Height + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value;
					barcodeTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + (float)Options.QuietZone.Left.Value + (barcodeSymbolSize.Width - barcodeTextSize.Width) / 2 + interleavedBearerBarsHeight;
					break;
				case BarcodeTextPosition.TopRight:
					barcodeTextPosition.Y = borderWidth + topTextSize.Height + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value;
					barcodeTextPosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + (float)Options.QuietZone.Left.Value + barcodeSymbolSize.Width - barcodeTextSize.Width + interleavedBearerBarsHeight;
					break;
			}

			return barcodeTextPosition;
		}

		/// <summary>
		/// Horizontal room for the digits printed outside the bars on EAN-13 and UPC symbols: one
		/// measured digit plus the encoder's quiet margin modules times XDimension, minus 2. It is
		/// zero for EAN-8 and for non-EAN encoders.
		/// </summary>
		float AddonSizeAdder
		{
			get
			{
				float AddOnWidth = 0;
				// Each read measures a digit on a new 1000×1000 bitmap, so the value is recomputed
				// every time it is used.
				if ((mEncoder is EanUpcBarcodeBase) && Options.Symbology != Symbology.Ean8)
				{
					float quietMarginWidth = (float)(((EanUpcBarcodeBase)mEncoder).GetQuietMargin() * Options.XDimension.Value);
					// Example: a measured digit of 9 and a quiet margin of 9 modules at XDimension
					// 1 give 9 + 9 − 2 = 16.
					AddOnWidth = MeasureTextSize(Options.BarcodeTextFont).Width + quietMarginWidth - 2;
				}
				return AddOnWidth;
			}

		}

		/// <summary>
		/// The top-left corner of the symbol. Top text layouts push it down by the barcode text
		/// height. The X skips the wider of the left quiet zone and the digit overhang, plus any
		/// side bearer bar.
		/// </summary>
		PointF GetBarcodePosition(float borderWidth, SizeF topTextSize, SizeF barcodeTextSize)
		{
			float interleavedBearerBarsWidth = (float)this.InterleavedBearerBarsWidth;
			float interleavedBearerBarsHeight = (float)this.InterleavedBearerBarsHeight;
			float addonWidth = this.LeftAddonWidth();

			PointF barcodePosition = new PointF();

			switch (Options.BarcodeTextPosition)
			{
				case BarcodeTextPosition.TopLeft:
				case BarcodeTextPosition.TopCenter:
				case BarcodeTextPosition.TopRight:
					// interleavedBearerBarsWidth is added once here, so the symbol starts just
					// below the top bearer bar drawn by DrawBearerBars.
					barcodePosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + topTextSize.Height + barcodeTextSize.Height + interleavedBearerBarsWidth;
					barcodePosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + interleavedBearerBarsHeight + 0;
					break;
				case BarcodeTextPosition.BottomLeft:
				case BarcodeTextPosition.BottomCenter:
				case BarcodeTextPosition.BottomRight:
					barcodePosition.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + topTextSize.Height + interleavedBearerBarsWidth;
					barcodePosition.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + addonWidth + interleavedBearerBarsHeight + 0;
					break;
			}

			return barcodePosition;
		}

		#endregion

		/// <summary>
		/// A pen is centred on its path, so insetting the corners by half the pen width keeps the
		/// stroke inside the margin box. The fifth point repeats the first corner so DrawLines
		/// closes the outline.
		/// </summary>
		private void DrawBorder(Graphics g, SizeF barcodeSize, float borderWidth)
		{
			float borderDivHalf = (borderWidth / 2.0F);
			PointF topLeft = new PointF((float)Options.Margin.Left.Value, (float)Options.Margin.Top.Value + borderDivHalf);
			PointF topRight = new PointF(barcodeSize.Width - (float)Options.Margin.Right.Value - borderDivHalf, (float)Options.Margin.Top.Value + borderDivHalf);
			PointF bottomRight = new PointF(barcodeSize.Width - (float)Options.Margin.Right.Value - borderDivHalf, barcodeSize.Height - (float)Options.Margin.Bottom.Value - borderDivHalf);
			PointF bottomLeft = new PointF(borderDivHalf + (float)Options.Margin.Left.Value, barcodeSize.Height - (float)Options.Margin.Bottom.Value - borderDivHalf);
			PointF topLeftAgain = new PointF(borderDivHalf + (float)Options.Margin.Left.Value, borderDivHalf + (float)Options.Margin.Top.Value);

			PointF[] points ={topLeft, topRight, bottomRight, bottomLeft, topLeftAgain};

			using (Pen borderPen = new Pen(Options.BorderColor, borderWidth))
			{
				// The dash style is applied to the whole outline, so the corners follow the
				// pattern too.
				borderPen.DashStyle = Options.BorderDashStyle;
				g.DrawLines(borderPen, points);
			}
		}

		/// <summary>
		/// The bars are placed at the same Y as the top of the symbol's band. The top bar ends
		/// where GetBarcodePosition begins the symbol, and the bottom bar starts right after the
		/// symbol's height.
		/// </summary>
		private void DrawBearerBars(Graphics g, float borderWidth, SizeF topTextSize, SizeF barcodeTextSize, SizeF barcodeSymbolSize)
		{
			//bearers bars not needed when the BearerBars property is set to None and there isn't bearer bars size
			if (Options.Interleaved2Of5Options.BearerBars == Interleaved2Of5BearerBars.None && Options.Interleaved2Of5Options.BearerBarsWidth.Value <= 0D)
				return;

			// Both values are zero for any symbology other than Interleaved 2 of 5, so the
			// rectangles below are then drawn with zero size.
			float interleavedBearerBarsWidth = (float)this.InterleavedBearerBarsWidth;
			float interleavedBearerBarsHeight = (float)this.InterleavedBearerBarsHeight;

			//determine the position
			PointF position = new PointF();

			switch (Options.BarcodeTextPosition)
			{
				case BarcodeTextPosition.TopLeft:
				case BarcodeTextPosition.TopCenter:
				case BarcodeTextPosition.TopRight:
					// This X already includes the side bar thickness, so the left side bar drawn
					// at X − thickness starts right after the padding.
					position.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + topTextSize.Height + barcodeTextSize.Height;
					position.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + interleavedBearerBarsHeight;
					break;
				case BarcodeTextPosition.BottomLeft:
				case BarcodeTextPosition.BottomCenter:
				case BarcodeTextPosition.BottomRight:
					position.Y = borderWidth + (float)Options.Margin.Top.Value + (float)Options.Padding.Top.Value + (float)Options.QuietZone.Top.Value + topTextSize.Height;
					position.X = borderWidth + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value + interleavedBearerBarsHeight;
					break;
			}

			//top
			Brush brush = new SolidBrush(Options.BarcodeColor);
			try
			{
				// The horizontal bars span the symbol and both quiet zones, so they frame the
				// quiet zones as well as the bars.
				g.FillRectangle(brush, position.X, //x
					position.Y, //y
					(barcodeSymbolSize.Width + (float)Options.QuietZone.Left.Value + (float)Options.QuietZone.Right.Value), //width
					interleavedBearerBarsWidth);//height

				//bottom
				g.FillRectangle(brush,
					position.X, //x
					position.Y + barcodeSymbolSize.Height + interleavedBearerBarsWidth, //y
					(barcodeSymbolSize.Width + (float)Options.QuietZone.Left.Value + (float)Options.QuietZone.Right.Value), //width
					interleavedBearerBarsWidth);//height

				// Side bars run the full height of the symbol plus both horizontal bars, so they
				// close the corners of the rectangle.
				if (Options.Interleaved2Of5Options.BearerBars == Interleaved2Of5BearerBars.Rectangle)
				{
					//left side
					g.FillRectangle(brush,
							position.X - interleavedBearerBarsHeight, //x
							position.Y, //y
							interleavedBearerBarsHeight, //width
							barcodeSymbolSize.Height + interleavedBearerBarsWidth * 2);//height

					//right side
					g.FillRectangle(brush,
							position.X + barcodeSymbolSize.Width + (float)Options.QuietZone.Left.Value + (float)Options.QuietZone.Right.Value, //x
							position.Y, //y
							interleavedBearerBarsHeight, //width
							barcodeSymbolSize.Height + interleavedBearerBarsWidth * 2);//height
				}
			}
			finally
			{
				// Disposing in finally releases the brush even if a fill throws.
				brush.Dispose();
			}
		}
		#endregion

		#region "Draw text"
		/// <summary>
		/// Draws at the point from GetTopTextPosition, which is the text's top-left corner.
		/// </summary>
		void DrawTopText(Graphics g, PointF topTextPosition)
		{
			using (Brush topTextBrush = new SolidBrush(Options.TopTextColor))
				g.DrawString(Options.TopText, Options.TopTextFont, topTextBrush, topTextPosition);
		}

		/// <summary>
		/// The symbol's left edge must clear both the quiet zone and the digit overhang, so the
		/// larger of the two is used. Example: quiet zone 10 and AddonSizeAdder 16 give 16.
		/// </summary>
		float LeftAddonWidth()
		{
			return Math.Max((float)Options.QuietZone.Left.Value, AddonSizeAdder);
		}

		/// <summary>
		/// This mirrors LeftAddonWidth for the right quiet zone. It is used only in the EAN image
		/// width.
		/// </summary>
		float RightAddonWidth()
		{
			return Math.Max((float)Options.QuietZone.Right.Value, AddonSizeAdder);
		}

		/// <summary>
		/// EAN and UPC text is spread digit by digit along the bars. Every other encoder draws the
		/// whole result text as one string at the computed position.
		/// </summary>
		void DrawBarcodeText(Graphics g, PointF barcodeTextPosition, PointF barCodePosition)
		{
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			if (mEncoder is EanUpcBarcodeBase)
			{
				float barWidth = 0;
				float AddOnWidth = AddonSizeAdder;

				// The left offset works out to the symbol's left X minus AddonSizeAdder in both
				// branches, when the side bearer offset is zero. With quiet zone 20 and adder 16
				// it is 4 plus border, margin and padding. With quiet zone 10 it is 0 plus those,
				// since the symbol then starts at 16.
				float x1 = (float)Options.QuietZone.Left.Value;
				if (x1 > AddOnWidth)
				{
					barWidth = x1 - AddOnWidth;
				}

				barWidth += (float)Options.BorderWidth.Value + (float)Options.Margin.Left.Value + (float)Options.Padding.Left.Value;

				DrawSideBarText(g, barWidth, barcodeTextPosition.Y, barCodePosition);
			}
			else
			{
				using (Brush barcodeTextBrush = new SolidBrush(Options.BarcodeTextColor))
					g.DrawString(BarcodeData.GetResultText(), Options.BarcodeTextFont, barcodeTextBrush, barcodeTextPosition.X, barcodeTextPosition.Y);
			}
		}

		/// <summary>
		/// Converts the font's cell ascent to pixels: points per design unit times ascent, then
		/// DpiY / 72. Example: 10 pt, em height 2048 and ascent 1854 give about 9.05 pt, or 12.07
		/// px at 96 dpi.
		/// </summary>
		float GetBarcodeTextHeight(Graphics g, Font font)
		{
			// we're calculating the height from the baseline (starting point) to the top of the font
			float height = ((float)font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style)) * font.FontFamily.GetCellAscent(font.Style);
			return ((g.DpiY / 72) * height);
		}

		/// <summary>
		/// Raises the draw point by the rounded ascent, so the point passed in is treated as the
		/// text baseline. GenericTypographic drops the default padding around glyphs.
		/// </summary>
		void DrawString(string text, Graphics g, Font font, Brush brush, PointF pointToDrawAt)
		{
			var textHeight = GetBarcodeTextHeight(g, font);
			g.DrawString(text, font, brush, new PointF(pointToDrawAt.X, pointToDrawAt.Y - (int)(textHeight + 0.5F)), StringFormat.GenericTypographic);
		}

		/// <summary>
		/// The encoder must implement IAddOnBarcode, because addOn is used without a null check.
		/// Main digits are placed in module units from each segment's start and end, then scaled by
		/// XDimension and shifted by LeftBarSize.
		/// </summary>
		void DrawSideBarText(Graphics g, float LeftBarSize, float PositionY, PointF position)
		{
			IAddOnBarcode addOn = mEncoder as IAddOnBarcode;

			//Draw the barcode string text
			Font textFont = Options.BarcodeTextFont;
			using (Brush barcodeTextBrush = new SolidBrush(this.Options.BarcodeTextColor))
			using (Font smallFont = new Font(textFont.FontFamily, textFont.Size * 0.8F, textFont.Style))
			{
				// The ascent is added to PositionY and then subtracted again in DrawString. The
				// net effect puts the top of the digits' ascent at PositionY.
				float textHeight = GetBarcodeTextHeight(g, textFont);

				// Digit widths come from measuring a single "0", so every character is placed as
				// if it had that width.
				SizeF digitSize = MeasureTextSize(textFont);
				SizeF smallDigitSize = MeasureTextSize(smallFont);

				int y = 0;
				// XDimension converts module positions into drawing units, for both the main
				// segments and the add-on.
				double barCodeX = Options.XDimension.Value;

				// Each element takes m.CharacterCount characters from BarcodeData's text in order. The
				// shared index y keeps running into the add-on loop, so the add-on digits must
				// follow the main digits in the text.
				foreach (BarSegment m in addOn.GetElements())
				{
					SizeF segmentDigitSize;
					Font segmentFont;
					// A segment marked 'S' uses a font at 80% of the barcode text size. Any other
					// mark uses the full font.
					if (m.FontSize == 'S')
					{
						segmentDigitSize = smallDigitSize;
						segmentFont = smallFont;
					}
					else
					{
						segmentDigitSize = digitSize;
						segmentFont = textFont;
					}
					double characterWidth = 0;
					// For multi-digit segments the span left after one digit is split evenly
					// across the gaps. Example: modules 3 to 45 at XDimension 1 with 6 digits of
					// width 9 give (42 − 9) / 5 = 6.6.
					if (m.CharacterCount > 1)
					{
						characterWidth = (m.EndModule - m.StartModule) * barCodeX;
						//find the character size per barcode spacing
						characterWidth = ((characterWidth - digitSize.Width) / (m.CharacterCount - 1));
					}

					// Stops early if the result text has fewer characters than the segments ask
					// for, so a short text leaves the later positions blank.
					for (int k = 0; k < m.CharacterCount && y < BarcodeData.GetResultText().Length; k++)
					{
						char c = BarcodeData.GetResultText()[y++];
						string s = c.ToString();

						double charSpaceBarcode = (m.EndModule - m.StartModule);
						// Without that spread, characters are placed at equal fractions of the
						// span, at (k+1)/(CharacterCount+1).
						double txtPos = (m.StartModule + ((charSpaceBarcode) / (m.CharacterCount + 1) * (k + 1))) * barCodeX;
						// Continuing the example, the small font has the same 9 width, so digit k
						// sits at 3 + 4.5 + 6.6·k.
						if (characterWidth > 0)
							txtPos = m.StartModule * barCodeX + segmentDigitSize.Width / 2 + characterWidth * k;

						// With segments present, 'R' keeps the position, 'L' adds one digit width
						// and 'C' adds half. The fallback centres the digit by moving left half a
						// width.
						if (addOn.GetElementCount() > 0)
						{
							// Anchor sets the horizontal anchor of the digit. Any value other
							// than R, L or C throws.
							switch (m.Anchor)
							{
								case 'R':
									break;
								case 'L':
									txtPos += segmentDigitSize.Width;
									break;
								case 'C':
									txtPos += segmentDigitSize.Width / 2;
									break;
								default:
									throw new InvalidEnumArgumentException();
							}
						}
						else
						{
							txtPos -= (segmentDigitSize.Width / 2);
						}
						// The added 0.5 is a fixed horizontal nudge, applied to main digits only;
						// add-on digits get none.
						PointF pos = new PointF((float)txtPos + LeftBarSize + 0.5F, textHeight + PositionY);

						DrawString(s, g, segmentFont, barcodeTextBrush, pos);
					}
				}

				//EAN-8 has no add-on
				if (mEncoder is Ean8Barcode)
				{
					return;
				}
				else
				{
					//Draw Add-On String under the EAN bar code
					int i = 0;
					// Add-on digits start at the encoder's module width and span 14 modules for
					// two digits or 41 for five. Any other setting leaves i at 0, so the loop
					// below draws nothing.
					double barCodeWidth = addOn.GetModuleWidth();
					double endBarWidth = 0;

					//Find end of bar code width
					switch (((EanUpcBarcodeBase)mEncoder).GetAddOn())
					{
						case AddOnOptions.Add2:
							endBarWidth = barCodeWidth + 14;
							i = 2;
							break;
						case AddOnOptions.Add5:
							endBarWidth = barCodeWidth + 41;
							i = 5;
							break;
					}

					//find add-on character spacing
					float textWidth = digitSize.Width - 3;
					double characterWidth = ((endBarWidth - barCodeWidth) * barCodeX - textWidth) / (i - 1);

					//Loop through add on barcode character positions
					for (var j = 0; j < i && y < BarcodeData.GetResultText().Length; j++)
					{
						double addOnSpan = endBarWidth - barCodeWidth;
						// This equal-fraction fallback is replaced whenever the spread spacing is
						// positive.
						double charPos = (barCodeWidth + addOnSpan / (i + 1) * (j + 1)) * barCodeX;
						if (characterWidth > 0)
							charPos = barCodeWidth * barCodeX + textWidth / 2 + characterWidth * j;

						// The shift of textWidth / 1.7 (about 3.5 for a 6-wide digit) moves every
						// add-on digit right.
						charPos = charPos + textWidth / 1.7;

						//drawing the barcode character data
						PointF pos = new PointF((float)charPos + LeftBarSize, position.Y + textHeight);
						// The Y comes from the symbol's top plus the ascent, so the add-on digits
						// sit at the top of the symbol band rather than at the barcode text line.
						// They always use the full-size font and continue the shared index y.
						DrawString(BarcodeData.GetResultText()[y++].ToString(), g, Options.BarcodeTextFont, barcodeTextBrush, pos);
					}
				}
			}
		}

		/// <summary>
		/// Draws at the point from GetBottomTextPosition, which is already lifted by any truncated
		/// bar offset.
		/// </summary>
		void DrawBottomText(Graphics g, PointF bottomTextPosition)
		{
			using (Brush bottomTextBrush = new SolidBrush(Options.BottomTextColor))
				g.DrawString(Options.BottomText, Options.BottomTextFont, bottomTextBrush, bottomTextPosition);
		}
		#endregion

		/// <summary>
		/// Returns the right and bottom of the measured region plus 1, so any offset from the
		/// origin is part of the size. Null or empty text gives zero size, which callers depend on
		/// for hidden texts.
		/// </summary>
		SizeF MeasureTextSize(Graphics g, string text, Font f)
		{
			if (string.IsNullOrEmpty(text))
			{
				return new SizeF(0, 0);
			}

			StringFormat c = new StringFormat();

			//Set Ranges
			RectangleF r = new RectangleF(0, 0, 1000, 1000);
			// One range covers the whole string, so region[0] holds the bounds of all of it.
			CharacterRange[] ranges = new CharacterRange[1];
			ranges[0] = new CharacterRange(0, text.Length);

			Region[] region = new Region[1];
			c.SetMeasurableCharacterRanges(ranges);
			// The 1000×1000 layout box wraps longer lines, which makes the returned height grow
			// with each wrapped line.
			region = g.MeasureCharacterRanges(text, f, r, c);


			r = region[0].GetBounds(g);

			return new SizeF(r.Right + 1.0f, r.Bottom + 1.0f);
		}

		/// <summary>
		/// Measures one "0" on a throwaway bitmap with the same text hint that drawing uses, so the
		/// result does not depend on the caller's Graphics. It serves as the digit cell for EAN and
		/// UPC layout.
		/// </summary>
		SizeF MeasureTextSize(Font font)
		{
			using (Bitmap fakeImage = new Bitmap(1000, 1000))
			using (Graphics g = Graphics.FromImage(fakeImage))
			{
				g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

				StringFormat stringFormat = new StringFormat();

				//Set Ranges
				RectangleF rect = new RectangleF(0, 0, 100, 100);
				CharacterRange[] ranges ={new CharacterRange(0, "0".Length)};

				stringFormat.SetMeasurableCharacterRanges(ranges);

				var regions = g.MeasureCharacterRanges("0", font, rect, stringFormat);

				rect = regions[0].GetBounds(g);

				// Adds 2 to the width as spacing between digits. The height is the bare bounds
				// height.
				return new SizeF(rect.Width + 2, rect.Height + 0);
			}
		}
	}
}
