/*
 * Round-trips Code 39 and Codabar controls through Scan: each control is saved as PNG and decoded
 * with ZXing, and its human-readable text is read back too. Together these checks pin down both
 * what the bars hold and what the control prints. The Code39 helper keeps the control's own
 * Code39Options unless options are passed, so the plain cases test the defaults. The invalid cases
 * check both IsBarcodeValid and that the saved image yields no Codabar symbol.
 */
using RenlaLia.Web;
using Xunit;
using ZXing;

namespace RenlaLia.Tests
{
    public class Code39AndCodabarTests
    {
        static RenlaLiaControl Code39(string data, Code39Options options = null)
        {
            var control = new RenlaLiaControl { Barcode = data, Symbology = Symbology.Code39, ImageFileFormat = ImageFileFormat.Png };
            // Passing null keeps the default options, which add no check character, as
            // Code39DecodesItsData reads back only the data.
            if (options != null)
                control.Code39Options = options;
            return control;
        }

        static RenlaLiaControl Codabar(string data)
        {
            return new RenlaLiaControl { Barcode = data, Symbology = Symbology.Codabar, ImageFileFormat = ImageFileFormat.Png };
        }

        [Fact]
        public void Code39DecodesItsData()
        {
            var control = Code39("ABC-123");

            Assert.Equal("ABC-123", Scan.Read(control, BarcodeFormat.CODE_39));
            Assert.Equal("ABC-123", Scan.HumanReadableText(control));
        }

        [Fact]
        public void Code39CheckDigitIsEncodedAndShownOnlyWhenAsked()
        {
            // 10 + 11 + 12 + 36 + 1 + 2 + 3 = 75, and 75 mod 43 = 32, which is 'W'.
            var shown = Code39("ABC-123", new Code39Options(true, true, 3));
            // Both controls add the check character. The second argument decides whether the text
            // shows it, and the third gives a different ratio, so the character must survive a
            // change of bar widths.
            var hidden = Code39("ABC-123", new Code39Options(true, false, 2.5));

            // The reader returns the check character as part of the text, so both controls decode
            // with W, whether or not it is shown.
            Assert.Equal("ABC-123W", Scan.Read(shown, BarcodeFormat.CODE_39));
            Assert.Equal("ABC-123W", Scan.HumanReadableText(shown));
            Assert.Equal("ABC-123W", Scan.Read(hidden, BarcodeFormat.CODE_39));
            Assert.Equal("ABC-123", Scan.HumanReadableText(hidden));
        }

        [Fact]
        public void Code39EncodesSlashPlusAndPercent()
        {
            // Besides / + and %, this covers the space, $ and . of the Code 39 alphabet.
            Assert.Equal("A/B+C%D $.", Scan.Read(Code39("A/B+C%D $."), BarcodeFormat.CODE_39));
            // 35 + 7 = 42, the last position of the alphabet: '%'.
            Assert.Equal("Z7%", Scan.Read(Code39("Z7", new Code39Options(true, true, 3)), BarcodeFormat.CODE_39));
        }

        [Fact]
        public void Code39RejectsCharactersOutsideItsAlphabet()
        {
            // Lowercase letters are outside the alphabet, and * is the Code 39 start and stop
            // character, so it cannot appear in the data.
            Assert.False(Code39("abc").IsBarcodeValid);
            Assert.False(Code39("A*B").IsBarcodeValid);
        }

        [Fact]
        public void CodabarAddsStartAndStopFromItsOptions()
        {
            var control = Codabar("1234");

            // By default the control adds A as start and B as stop and shows them in the text;
            // codabarStartEnd makes the reader keep them in its result.
            Assert.Equal("A1234B", Scan.Read(control, BarcodeFormat.CODABAR, codabarStartEnd: true));
            Assert.Equal("A1234B", Scan.HumanReadableText(control));

            // The third argument false hides the start and stop letters from the text while the
            // bars still carry C and D, as the next two assertions show.
            control.CodabarOptions = new CodabarOptions(CodabarStartStopChar.CharacterC, CodabarStartStopChar.CharacterD, false, 3);
            Assert.Equal("C1234D", Scan.Read(control, BarcodeFormat.CODABAR, codabarStartEnd: true));
            Assert.Equal("1234", Scan.HumanReadableText(control));
        }

        [Fact]
        public void CodabarKeepsGivenStartAndStop()
        {
            // The data already begins and ends with a start/stop letter, so nothing is added; the
            // middle covers every Codabar punctuation character.
            Assert.Equal("D-$:/.+0D", Scan.Read(Codabar("D-$:/.+0D"), BarcodeFormat.CODABAR, codabarStartEnd: true));
        }

        [Theory]
        [InlineData("12E4")]
        [InlineData("1A34")]
        public void CodabarRejectsOtherCharactersAndStartStopInside(string data)
        {
            // E is not a Codabar character, and A is a start/stop letter placed inside the data.
            var control = Codabar(data);

            Assert.False(control.IsBarcodeValid);
            // Read returns null because the saved image holds no decodable Codabar symbol.
            Assert.Null(Scan.Read(control, BarcodeFormat.CODABAR));
        }
    }
}
