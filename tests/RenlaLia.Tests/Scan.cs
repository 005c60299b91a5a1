/*
 * Supports the tests by turning a RenlaLiaControl into image bytes through SaveToFile, the entry
 * point a page's code uses, and by reading those images back. SaveBytes writes a file with a
 * random temp name and reads it back. Save wraps those bytes in a Bitmap, Decode runs ZXing on one
 * format, and Read chains Save and Decode, disposing the bitmap. IsDark and HumanReadableText let
 * tests check pixels and the printed text without decoding.
 */
using System.Drawing;
using System.IO;
using RenlaLia.Web;
using ZXing;

namespace RenlaLia.Tests
{
    /// <summary>
    /// Saves a control's image the way a page's code calls SaveToFile, and reads it back with ZXing
    /// or by its pixels.
    /// </summary>
    static class Scan
    {
        public static byte[] SaveBytes(RenlaLiaControl control)
        {
            // The extension is the enum name, e.g. .Png, and the random name keeps tests that run
            // at the same time from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + "." + control.ImageFileFormat);
            control.SaveToFile(path);
            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }

        public static Bitmap Save(RenlaLiaControl control)
        {
            // The stream stays open because a Bitmap built from a stream needs it for the bitmap's
            // whole lifetime.
            return new Bitmap(new MemoryStream(SaveBytes(control)));
        }

        public static string Decode(Bitmap image, BarcodeFormat format, bool gs1 = false, bool codabarStartEnd = false)
        {
            var reader = new BarcodeReader();
            // Limiting ZXing to one format keeps it from reporting a different symbology, and
            // TryHarder makes it search the image more thoroughly.
            reader.Options.PossibleFormats = new[] { format };
            reader.Options.TryHarder = true;
            reader.Options.AssumeGS1 = gs1;
            reader.Options.ReturnCodabarStartEnd = codabarStartEnd;
            // Null when nothing decodes, which the invalid Codabar test expects.
            return reader.Decode(image)?.Text;
        }

        public static string Read(RenlaLiaControl control, BarcodeFormat format, bool gs1 = false, bool codabarStartEnd = false)
        {
            using (Bitmap image = Save(control))
            {
                return Decode(image, format, gs1, codabarStartEnd);
            }
        }

        public static bool IsDark(Color color)
        {
            // Brightness exactly 0.5 counts as light.
            return color.GetBrightness() < 0.5f;
        }

        /// <summary>
        /// The human-readable text that the control draws under the bars.
        /// </summary>
        public static string HumanReadableText(RenlaLiaControl control)
        {
            // The text comes from the encoded data, with no image drawn.
            return new BarcodeConfiguration.BarcodeImage(control).BarcodeData.GetResultText();
        }
    }
}
