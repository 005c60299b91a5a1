/*
 * Checks the Code 128 and GS1-128 output of RenlaLiaControl. Each control is saved to an image
 * file through Scan and decoded back with ZXing, so most assertions compare the data the control
 * was given with what a scanner reads. The Gs1128 helper builds GS1 controls whose human-readable
 * text leaves out the application identifier text, so Scan.HumanReadableText can be compared with
 * the raw data. The validity cases never render; they only read IsBarcodeValid.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using RenlaLia.Web;
using Xunit;
using ZXing;

namespace RenlaLia.Tests
{
    public class Code128Tests
    {
        /// <summary>
        /// A GS1-128 control that shows its data without application identifier text.
        /// </summary>
        static RenlaLiaControl Gs1128(string data)
        {
            // Gs1TextFormat.None is what lets Gs1128StartsWithFnc1 expect the human-readable text
            // to equal the data string unchanged.
            return new RenlaLiaControl
            {
                Barcode = data,
                Symbology = Symbology.Gs1128,
                Gs1TextFormat = Gs1TextFormat.None,
                ImageFileFormat = ImageFileFormat.Png
            };
        }

        [Fact]
        public void DefaultControlSavesItsDefaultDataAsCode128()
        {
            // No Barcode or Symbology is set, so the read-back shows the control's default data
            // and that its default symbol decodes as Code 128.
            var control = new RenlaLiaControl { ImageFileFormat = ImageFileFormat.Png };

            Assert.Equal("123456789012", Scan.Read(control, BarcodeFormat.CODE_128));
        }

        [Theory]
        [InlineData(Code128Subset.Auto, "Auto 128 abc")]
        [InlineData(Code128Subset.SubsetA, "ABC-123")]
        [InlineData(Code128Subset.SubsetB, "abc-123")]
        [InlineData(Code128Subset.SubsetC, "123456")]
        public void EachSubsetEncodesDataThatFitsIt(Code128Subset subset, string data)
        {
            // Each row's data fits its subset: uppercase and punctuation for A, lowercase for B,
            // and an even number of digits for C, which encodes two digits per symbol character.
            var control = new RenlaLiaControl { Barcode = data, Code128Subset = subset, ImageFileFormat = ImageFileFormat.Png };

            Assert.Equal(data, Scan.Read(control, BarcodeFormat.CODE_128));
        }

        [Fact]
        public void AutoSwitchesCodeSetsInsideOneSymbol()
        {
            // Lowercase (B), a run of digits (C), uppercase and a control character (A), then B.
            string data = "ab12345678CD\u0001x";
            var control = new RenlaLiaControl { Barcode = data, ImageFileFormat = ImageFileFormat.Png };

            Assert.Equal(data, Scan.Read(control, BarcodeFormat.CODE_128));
        }

        [Fact]
        public void Gs1128StartsWithFnc1()
        {
            // The data is the identifier 01 followed by its 14-digit value.
            var control = Gs1128("0112345678901231");

            // With AssumeGS1 the reader puts ]C1 in front only when the symbol starts with FNC1,
            // so that prefix is the proof of the leading FNC1, while the human-readable text has
            // no such marker.
            Assert.Equal("]C10112345678901231", Scan.Read(control, BarcodeFormat.CODE_128, gs1: true));
            Assert.Equal("0112345678901231", Scan.HumanReadableText(control));
        }

        [Fact]
        public void Gs1128RejectsDataThatNamesNoApplicationIdentifier()
        {
            // Neither 05, 051 nor 0512 is an application identifier.
            Assert.False(new RenlaLiaControl { Barcode = "0512", Symbology = Symbology.Gs1128 }.IsBarcodeValid);
        }

        [Fact]
        public void CaretEscapesAreReadInAnyCaseAndALoneCaretIsData()
        {
            // A caret that starts no escape word stays in the data and reads back unchanged.
            Assert.Equal("A^B", Scan.Read(new RenlaLiaControl { Barcode = "A^B", ImageFileFormat = ImageFileFormat.Png }, BarcodeFormat.CODE_128));
            // "^text" is the FNC1 of "^TEXT": it ends the variable-length batch number (10).
            Assert.Equal("]C110AB\u001d2112", Scan.Read(Gs1128("10AB^text2112"), BarcodeFormat.CODE_128, gs1: true));
        }

        [Fact]
        public void SaveToFileWritesEachImageFormat()
        {
            // Only the leading signature bytes of each format are compared, then the whole file is
            // decoded as an image.
            var signatures = new (ImageFileFormat Format, byte[] Magic)[]
            {
                (ImageFileFormat.Gif, new byte[] { 0x47, 0x49, 0x46 }),
                (ImageFileFormat.Png, new byte[] { 0x89, 0x50, 0x4E, 0x47 }),
                (ImageFileFormat.Jpeg, new byte[] { 0xFF, 0xD8, 0xFF }),
            };
            foreach (var (format, magic) in signatures)
            {
                // The data names its format, so a file saved in the wrong format or with another
                // control's data decodes to different text.
                var control = new RenlaLiaControl { Barcode = "FORMAT-" + format, ImageFileFormat = format };

                byte[] bytes = Scan.SaveBytes(control);

                Assert.Equal(magic, bytes.Take(magic.Length));
                // Loading the bytes into a Bitmap also shows the file is a complete image, not
                // just a correct header.
                using (var image = new Bitmap(new MemoryStream(bytes)))
                {
                    Assert.Equal("FORMAT-" + format, Scan.Decode(image, BarcodeFormat.CODE_128));
                }
            }
        }

        [Theory]
        [InlineData(Code128Subset.SubsetC, "abc")]
        [InlineData(Code128Subset.SubsetC, "12345")]
        [InlineData(Code128Subset.SubsetA, "abc")]
        [InlineData(Code128Subset.SubsetB, "A\u0001")]
        [InlineData(Code128Subset.Auto, "\u00e9")]
        public void DataOutsideTheSubsetIsInvalid(Code128Subset subset, string data)
        {
            // Rows: letters and an odd digit count in C, lowercase in A, a control character in B,
            // and in Auto a character above 127, outside the ranges sets A and B cover.
            var control = new RenlaLiaControl { Barcode = data, Code128Subset = subset };

            Assert.False(control.IsBarcodeValid);
        }
    }
}
