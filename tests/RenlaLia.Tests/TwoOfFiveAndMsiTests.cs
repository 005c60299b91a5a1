/*
 * Round-trips Interleaved 2 of 5, Standard 2 of 5 and MSI Plessey controls through Scan and checks
 * check digits, the leading zero, bearer bars and bar widths. The Interleaved and Msi helpers
 * build PNG controls from their arguments; Interleaved fixes 4 px as the bearer width and 3 as the
 * ratio. Where a decode cannot show the layout, the tests measure pixels. They compare image sizes
 * against a plain symbol, sample colours inside the bearer bars, and read run widths along one
 * row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web.UI.WebControls;
using RenlaLia.Web;
using Xunit;
using ZXing;

namespace RenlaLia.Tests
{
    public class TwoOfFiveAndMsiTests
    {
        static RenlaLiaControl Interleaved(string data, bool addCheckDigit = false, bool insertLeadingZero = true,
            Interleaved2Of5BearerBars bearerBars = Interleaved2Of5BearerBars.None)
        {
            return new RenlaLiaControl
            {
                Barcode = data,
                Symbology = Symbology.Interleaved2Of5,
                ImageFileFormat = ImageFileFormat.Png,
                Interleaved2Of5Options = new Interleaved2Of5Options(addCheckDigit, true, bearerBars, Unit.Pixel(4), insertLeadingZero, 3)
            };
        }

        static RenlaLiaControl Msi(string data, MsiPlesseyCheckDigit checkDigit)
        {
            return new RenlaLiaControl
            {
                Barcode = data,
                Symbology = Symbology.MsiPlessey,
                ImageFileFormat = ImageFileFormat.Png,
                MsiPlesseyOptions = new MsiPlesseyOptions(checkDigit, true)
            };
        }

        [Fact]
        public void Interleaved2Of5DecodesItsDigits()
        {
            Assert.Equal("123456", Scan.Read(Interleaved("123456"), BarcodeFormat.ITF));
        }

        [Fact]
        public void Interleaved2Of5AddsCheckDigitOrLeadingZeroToEvenTheCount()
        {
            // From the right 5*3 + 4 + 3*3 + 2 + 1*3 = 33, so the check digit is 7.
            Assert.Equal("123457", Scan.Read(Interleaved("12345", addCheckDigit: true, insertLeadingZero: false), BarcodeFormat.ITF));
            // Five digits are an odd count, so the leading zero is put in front to make six.
            Assert.Equal("012345", Scan.Read(Interleaved("12345"), BarcodeFormat.ITF));
            // From the right, 6×3 + 5 + 4×3 + 3 + 2×3 + 1 = 45, so the check digit is 5; that
            // makes seven digits, and the leading zero brings them to eight.
            Assert.Equal("01234565", Scan.Read(Interleaved("123456", addCheckDigit: true), BarcodeFormat.ITF));
        }

        [Fact]
        public void Interleaved2Of5WithoutLeadingZeroRejectsAnOddSymbolLength()
        {
            // Without the leading zero, five digits, or six plus a check digit, leave an odd
            // count, which interleaving in pairs cannot encode.
            Assert.False(Interleaved("12345", insertLeadingZero: false).IsBarcodeValid);
            Assert.False(Interleaved("123456", addCheckDigit: true, insertLeadingZero: false).IsBarcodeValid);
        }

        [Fact]
        public void BearerBarsFrameTheSymbolAndItStillDecodes()
        {
            var plain = Interleaved("123456");
            var horizontal = Interleaved("123456", bearerBars: Interleaved2Of5BearerBars.HorizontalOnly);
            var rectangle = Interleaved("123456", bearerBars: Interleaved2Of5BearerBars.Rectangle);

            using (Bitmap plainImage = Scan.Save(plain))
            using (Bitmap horizontalImage = Scan.Save(horizontal))
            using (Bitmap rectangleImage = Scan.Save(rectangle))
            {
                Assert.Equal("123456", Scan.Decode(horizontalImage, BarcodeFormat.ITF));
                Assert.Equal("123456", Scan.Decode(rectangleImage, BarcodeFormat.ITF));
                // Horizontal bars add 4 px above and 4 px below, 8 in height; the rectangle also
                // adds 4 px on each side, 8 in width.
                Assert.Equal(plainImage.Width, horizontalImage.Width);
                Assert.Equal(plainImage.Height + 8, horizontalImage.Height);
                Assert.Equal(plainImage.Width + 8, rectangleImage.Width);
                Assert.Equal(plainImage.Height + 8, rectangleImage.Height);
                // The bottom bar (4 px, under the top bar and the 96 px bars) runs under the quiet
                // zones; the side bars close the frame.
                int bottom = 4 + 96 + 2;
                // Column 1 lies in the left quiet zone, where only the bottom bar can be dark; the
                // plain image is light at the same point.
                Assert.True(Scan.IsDark(horizontalImage.GetPixel(1, bottom)));
                Assert.True(Scan.IsDark(horizontalImage.GetPixel(horizontalImage.Width - 2, bottom)));
                // Row 50 is mid-height, so at columns 1 and width − 2 only the side bars are dark.
                Assert.True(Scan.IsDark(rectangleImage.GetPixel(1, 50)));
                Assert.True(Scan.IsDark(rectangleImage.GetPixel(rectangleImage.Width - 2, 50)));
                Assert.False(Scan.IsDark(plainImage.GetPixel(1, bottom)));
            }
        }

        [Fact]
        public void Standard2Of5DrawsFiveBarsADigitBetweenItsStartAndStop()
        {
            var control = new RenlaLiaControl { Barcode = "12", Symbology = Symbology.Standard2Of5, ImageFileFormat = ImageFileFormat.Png };

            using (Bitmap image = Scan.Save(control))
            {
                // Start: bars wide, wide, narrow; '1': bars wide, narrow, narrow, narrow, wide;
                // '2': narrow, wide, narrow, narrow, wide; stop: wide, narrow, wide. Every space
                // is narrow. At the default ratio a wide element is 3 px and a narrow one 1 px.
                string expected = "31311" + "1" + "3111111131" + "1131111131" + "31113";
                // Joining the widths as digits works because every run here is 1 or 3 px, and
                // RunWidths starts and ends on a bar, so the quiet zones are left out.
                Assert.Equal(expected, string.Concat(RunWidths(image, 50)));
            }
        }

        [Fact]
        public void MsiPlesseyDecodesWithEachCheckDigitOption()
        {
            // ZXing returns check digits as part of its text, so each check option lengthens the
            // expected string by its digits.
            Assert.Equal("1234", Scan.Read(Msi("1234", MsiPlesseyCheckDigit.None), BarcodeFormat.MSI));
            // Mod 10 of 1234 is 4; mod 10 of 12344 is 8.
            Assert.Equal("12344", Scan.Read(Msi("1234", MsiPlesseyCheckDigit.Mod10), BarcodeFormat.MSI));
            Assert.Equal("123448", Scan.Read(Msi("1234", MsiPlesseyCheckDigit.Mod1010), BarcodeFormat.MSI));
        }

        [Fact]
        public void LettersAreRejected()
        {
            Assert.False(Interleaved("12A4").IsBarcodeValid);
            Assert.False(Msi("12A4", MsiPlesseyCheckDigit.Mod10).IsBarcodeValid);
            // Standard 2 of 5 is built inline with its default options, since no helper exists for
            // it.
            Assert.False(new RenlaLiaControl { Barcode = "12A4", Symbology = Symbology.Standard2Of5 }.IsBarcodeValid);
        }

        /// <summary>
        /// Widths of the bars and spaces along one row, from the first bar to the last.
        /// </summary>
        static IEnumerable<int> RunWidths(Bitmap image, int row)
        {
            // A dark flag is stored for each pixel of the row; the first and last dark pixels
            // bound the loop, which counts runs and yields one whenever the flag changes.
            var dark = Enumerable.Range(0, image.Width).Select(x => Scan.IsDark(image.GetPixel(x, row))).ToList();
            int first = dark.IndexOf(true);
            int last = dark.LastIndexOf(true);
            int run = 1;
            for (int x = first + 1; x <= last; x++)
            {
                if (dark[x] == dark[x - 1])
                {
                    run++;
                    continue;
                }
                yield return run;
                run = 1;
            }
            // The last run has no change after it, so it is yielded after the loop: a row whose
            // dark flags are dark, dark, dark, light, dark gives 3, 1, 1.
            yield return run;
        }
    }
}
