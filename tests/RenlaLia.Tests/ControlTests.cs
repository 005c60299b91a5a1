/*
 * Exercises RenlaLiaControl across symbologies: drawing on a caller's Graphics, rendering to a
 * stream, layout, rotation and sizing options, and the text around the bars. It also covers the
 * type converters of the option classes and view state across a postback. Rendered results are
 * checked by decoding with Scan or by sampling pixels. The culture tests change
 * Thread.CurrentThread.CurrentCulture and restore it in finally, so later code on the thread sees
 * its old culture. PostbackControl exposes the protected ASP.NET members so a test can call them
 * in the order a page uses them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.UI.WebControls;
using RenlaLia.Web;
using Xunit;
using ZXing;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace RenlaLia.Tests
{
    public class ControlTests
    {
        [Fact]
        public void DrawOnGraphicsDrawsTheCurrentBarcode()
        {
            var control = new RenlaLiaControl { Barcode = "ABC", Symbology = Symbology.Code39 };

            using (var image = new Bitmap(300, 150))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // DrawOnGraphics paints onto the caller's Graphics directly, with no file or
                // stream in between; the bitmap is then decoded as it stands.
                control.DrawOnGraphics(graphics);

                Assert.Equal("ABC", Scan.Decode(image, BarcodeFormat.CODE_39));
            }
        }

        [Fact]
        public void RenderImageReturnsTheImageFromItsStart()
        {
            var control = new RenlaLiaControl { Barcode = "INLINE", ImageFileFormat = ImageFileFormat.Png };

            // The stream is read without seeking; if RenderImage left its position at the end,
            // Read would copy nothing and the Bitmap constructor would fail.
            MemoryStream stream = new BarcodeConfiguration.BarcodeImage(control).RenderImage();
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);

            using (var image = new Bitmap(new MemoryStream(bytes)))
            {
                Assert.Equal("INLINE", Scan.Decode(image, BarcodeFormat.CODE_128));
            }
        }

        [Fact]
        public void InitRaisesTheInitEvent()
        {
            var control = new PostbackControl();
            bool raised = false;
            control.Init += (sender, e) => raised = true;

            // Initialize calls the protected OnInit, which must raise Init for the handler above
            // to set the flag.
            control.Initialize();

            Assert.True(raised);
        }

        [Fact]
        public void LayoutOptionsKeepTheSymbolReadable()
        {
            // Every BarcodeTextPosition value is tried with all the other layout options set away
            // from their defaults at once; the symbol must still decode each time.
            foreach (BarcodeTextPosition position in Enum.GetValues(typeof(BarcodeTextPosition)))
            {
                var control = new RenlaLiaControl
                {
                    Barcode = "LAYOUT-1",
                    ImageFileFormat = ImageFileFormat.Png,
                    BarcodeTextPosition = position,
                    TopText = "Top text",
                    TopTextAlignment = HorizontalAlignment.Left,
                    BottomText = "Bottom text",
                    BottomTextAlignment = HorizontalAlignment.Right,
                    TopTextColor = Color.Navy,
                    BorderWidth = Unit.Pixel(3),
                    BorderColor = Color.Gray,
                    BorderDashStyle = DashStyle.Dash,
                    Margin = new Thickness(4),
                    Padding = new Thickness(6),
                    QuietZone = new Thickness(15, 5),
                    BackColor = Color.LightYellow,
                    BarcodeColor = Color.DarkBlue,
                    XDimension = Unit.Pixel(2),
                    BarcodeHeight = Unit.Pixel(60),
                };

                Assert.Equal("LAYOUT-1", Scan.Read(control, BarcodeFormat.CODE_128));
            }
        }

        [Fact]
        public void HiddenBarcodeTextLeavesTheTextOut()
        {
            var visible = new RenlaLiaControl { ImageFileFormat = ImageFileFormat.Png };
            var hidden = new RenlaLiaControl { ImageFileFormat = ImageFileFormat.Png, BarcodeTextVisible = false };

            using (Bitmap visibleImage = Scan.Save(visible))
            using (Bitmap hiddenImage = Scan.Save(hidden))
            {
                // With the text hidden, the image is exactly as tall as the 96 px bars. With the
                // text shown, it grows and has dark text pixels below row 96.
                Assert.Equal(96, hiddenImage.Height);
                Assert.True(visibleImage.Height > 96);
                Assert.True(HasDarkPixelBelow(visibleImage, 96));
                Assert.Equal("123456789012", Scan.Decode(hiddenImage, BarcodeFormat.CODE_128));
            }
        }

        [Fact]
        public void TrialBannerIsDrawnOnTheImage()
        {
            // With 40 px of quiet zone above the bars, the banner 6 px from the top lies on white:
            // its half-transparent black fill shows as grey.
            var control = new RenlaLiaControl { ImageFileFormat = ImageFileFormat.Png, QuietZone = new Thickness(10, 40, 10, 0) };

            using (Bitmap image = Scan.Save(control))
            {
                // Row 7 lies inside the banner; pixels with brightness between 0.3 and 0.7 are the
                // grey of its fill, and they must cover more than a quarter of the width.
                int grey = Enumerable.Range(0, image.Width).Count(x => image.GetPixel(x, 7).GetBrightness() is > 0.3f and < 0.7f);
                Assert.True(grey > image.Width / 4);
                // Row 35 is below the banner but still in the 40 px quiet zone, so it must be pure
                // white, with brightness 1.
                Assert.Equal(1f, image.GetPixel(image.Width / 2, 35).GetBrightness());
            }
        }

        [Fact]
        public void RotationTurnsTheImageAndSwapsWidthAndHeight()
        {
            // A default control gives the upright size each rotated control is compared with.
            var upright = new RenlaLiaControl();
            foreach (RotateDegrees rotate in new[] { RotateDegrees.Rotate90, RotateDegrees.Rotate180, RotateDegrees.Rotate270 })
            {
                var control = new RenlaLiaControl { Rotate = rotate, ImageFileFormat = ImageFileFormat.Png };
                // 90 and 270 degrees swap width and height; 180 keeps them.
                bool quarterTurn = rotate != RotateDegrees.Rotate180;

                Assert.Equal(quarterTurn ? upright.Height : upright.Width, control.Width);
                Assert.Equal(quarterTurn ? upright.Width : upright.Height, control.Height);
                Assert.Equal("123456789012", Scan.Read(control, BarcodeFormat.CODE_128));
            }
        }

        [Fact]
        public void WidthAndHeightSettersResizeTheBarcode()
        {
            // The default Code 128 symbol is 101 modules wide, plus 20 px of quiet zone.
            var control = new RenlaLiaControl { ImageFileFormat = ImageFileFormat.Png };
            Assert.Equal(121, control.Width.Value);

            // Setting Width recomputes the module width: 3 is the largest whole value for which
            // 101 × 3 + 20 = 323 stays within 330, while 4 would give 424. So the image is 323 px
            // wide, not the 330 asked.
            control.Width = Unit.Pixel(330);
            control.Height = Unit.Pixel(200);

            Assert.Equal(3, control.XDimension.Value);
            Assert.True(control.BarcodeHeight.Value > 96 && control.BarcodeHeight.Value < 200);
            using (Bitmap image = Scan.Save(control))
            {
                Assert.Equal(323, image.Width);
                // The height setter leaves room for the text under the bars, so the bar height
                // lands between 96 and 200 and the image comes out at 199 or 200 px.
                Assert.InRange(image.Height, 199, 200);
                Assert.Equal("123456789012", Scan.Decode(image, BarcodeFormat.CODE_128));
            }
        }

        /// <summary>
        /// One value of each option type and of Thickness, none of them at its defaults, with
        /// fractional ratios.
        /// </summary>
        static object[] OptionValues()
        {
            // Two tests use this list, and the final assertions of
            // OptionsConvertToTextAndToInstanceDescriptorsAndBack pick entries 2 and 6 by index,
            // so the order matters.
            return new object[]
            {
                new CodabarOptions(CodabarStartStopChar.CharacterC, CodabarStartStopChar.CharacterD, false, 2.5),
                new Code11Options(Code11CheckDigitOptions.Two, false),
                new Code39Options(true, false, 2.5),
                new Interleaved2Of5Options(true, false, Interleaved2Of5BearerBars.Rectangle, Unit.Pixel(7), false, 2.5),
                new MsiPlesseyOptions(MsiPlesseyCheckDigit.Mod1010, false),
                new Standard2Of5Options(true, false, 2.5),
                new Thickness(Unit.Pixel(6)),
            };
        }

        [Fact]
        public void OptionsConvertToTextAndToInstanceDescriptorsAndBack()
        {
            object[] values = OptionValues();
            foreach (object value in values)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
                // Each value must round-trip two ways, through text and through an
                // InstanceDescriptor, and both must print back to the same text.
                string text = converter.ConvertToInvariantString(value);

                object fromText = converter.ConvertFromInvariantString(text);
                // An InstanceDescriptor describes the constructor call that rebuilds the value;
                // Invoke runs that call.
                var descriptor = (InstanceDescriptor)converter.ConvertTo(value, typeof(InstanceDescriptor));
                object fromDescriptor = descriptor.Invoke();

                Assert.Equal(text, converter.ConvertToInvariantString(fromText));
                Assert.Equal(text, converter.ConvertToInvariantString(fromDescriptor));
            }
            // Code39Options prints as its three constructor values, comma-separated and written in
            // invariant form.
            Assert.Equal("True,False,2.5", TypeDescriptor.GetConverter(typeof(Code39Options)).ConvertToInvariantString(values[2]));
            // A Thickness with one uniform value prints as that single value.
            Assert.Equal("6px", TypeDescriptor.GetConverter(typeof(Thickness)).ConvertToInvariantString(values[6]));
        }

        [Fact]
        public void EmptyOptionTextGivesTheControlsDefaults()
        {
            var control = new RenlaLiaControl();
            object[] defaults = { control.CodabarOptions, control.Code11Options, control.Code39Options,
                control.Interleaved2Of5Options, control.MsiPlesseyOptions, control.Standard2Of5Options };
            foreach (object value in defaults)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());

                // Empty text must convert to an instance that prints like the option the control
                // holds by default.
                Assert.Equal(converter.ConvertToInvariantString(value), converter.ConvertToInvariantString(converter.ConvertFromInvariantString("")));
            }
        }

        [Fact]
        public void OptionsTextReadsBackUnderADecimalCommaCulture()
        {
            object[] values = OptionValues();
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            var german = new CultureInfo("de-DE");
            try
            {
                // de-DE writes decimals with a comma, so text such as 2.5 only round-trips if the
                // converter uses the culture it is given, not the thread's.
                Thread.CurrentThread.CurrentCulture = german;
                foreach (object value in values)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
                    string text = converter.ConvertToInvariantString(value);

                    Assert.Equal(text, converter.ConvertToInvariantString(converter.ConvertFromInvariantString(text)));
                    // This pass writes and reads the text in de-DE's own format, while the line
                    // above must still read invariant text under a de-DE thread.
                    Assert.Equal(text, converter.ConvertToInvariantString(converter.ConvertFromString(null, german, converter.ConvertToString(null, german, value))));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void ConvertersReportAWrongNumberOfPartsWithTheResourceMessage()
        {
            foreach (Type type in new[] { typeof(CodabarOptions), typeof(Code11Options) })
            {
                // Five comma-separated parts are too many for both types; only the start of the
                // message is compared, since an ArgumentException can append more text.
                var error = Assert.Throws<ArgumentException>(() => TypeDescriptor.GetConverter(type).ConvertFromInvariantString("A,B,C,D,E"));

                Assert.StartsWith("Size of array does not match", error.Message);
            }
            // Giving the Code39Options converter a Code11Options checks the message for a value of
            // the wrong type.
            var wrongType = Assert.Throws<ArgumentException>(() => TypeDescriptor.GetConverter(typeof(Code39Options)).ConvertToInvariantString(new Code11Options()));
            Assert.StartsWith("Unexpected object type", wrongType.Message);
        }

        [Fact]
        public void OptionsSurviveAPostback()
        {
            var first = new PostbackControl();
            // Tracking starts before the changes because ASP.NET view state saves only values
            // changed after tracking begins.
            first.StartTracking();
            first.Symbology = Symbology.Code39;
            // These options are changed in place, not replaced, so the saved state must capture
            // edits to option objects the control already holds.
            first.Code39Options.AddCheckDigit = true;
            first.Margin = new Thickness(7);
            first.Interleaved2Of5Options.BearerBars = Interleaved2Of5BearerBars.HorizontalOnly;
            first.MsiPlesseyOptions.CheckDigit = MsiPlesseyCheckDigit.Mod10;
            first.Standard2Of5Options.WideToNarrowRatio = 2.5;
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            var second = new PostbackControl();
            try
            {
                // The postback is read under a culture with other list and decimal separators.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                // The state is saved under en-US and loaded under de-DE; a value stored as
                // culture-formatted text would be misread after the switch.
                object state = first.Save();
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // The second control tracks before loading, the same order a page uses on
                // postback.
                second.StartTracking();
                second.Load(state);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }

            Assert.Equal(Symbology.Code39, second.Symbology);
            Assert.True(second.Code39Options.AddCheckDigit);
            Assert.Equal(new Thickness(7), second.Margin);
            Assert.Equal(Interleaved2Of5BearerBars.HorizontalOnly, second.Interleaved2Of5Options.BearerBars);
            Assert.Equal(MsiPlesseyCheckDigit.Mod10, second.MsiPlesseyOptions.CheckDigit);
            Assert.Equal(2.5, second.Standard2Of5Options.WideToNarrowRatio);
        }

        static bool HasDarkPixelBelow(Bitmap image, int row)
        {
            // Rows are scanned from the given row down, and the scan stops at the first dark
            // pixel.
            for (int y = row; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    if (Scan.IsDark(image.GetPixel(x, y)))
                        return true;
            return false;
        }

        /// <summary>
        /// Calls the members that ASP.NET calls at init and around a postback.
        /// </summary>
        class PostbackControl : RenlaLiaControl
        {
            public void Initialize() => OnInit(EventArgs.Empty);

            /// <summary>
            /// OptionsSurviveAPostback calls StartTracking before changing values and before Load.
            /// </summary>
            public void StartTracking() => TrackViewState();

            public object Save() => SaveViewState();

            public void Load(object state) => LoadViewState(state);
        }
    }
}
