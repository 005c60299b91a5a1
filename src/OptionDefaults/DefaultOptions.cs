/*
 * Holds shared default values for barcode option objects, colors, fonts and sizes, all assigned
 * once by the static constructor before any member is first read. The reference fields each point
 * to a single shared object. A caller that wants a changed value should copy the object first, for
 * example with the CodabarOptions copy constructor, rather than edit it in place.
 */
namespace OptionDefaults
{
    using RenlaLia.Web;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Web.UI.WebControls;

    internal static class DefaultOptions
    {
        public static readonly Code39Options Code39Defaults;

        public static readonly CodabarOptions CodabarDefaults;

        public static readonly Interleaved2Of5Options Interleaved2Of5Defaults;

        public static readonly MsiPlesseyOptions MsiPlesseyDefaults;

        public static readonly Code11Options Code11Defaults;

        public static readonly Standard2Of5Options Standard2Of5Defaults;

        public static readonly Color DefaultBackColor;

        public static Color DefaultForeColor;

        public static readonly Color BarcodeTextColor;

        public static readonly Font BarcodeTextFont;

        public static readonly Unit BorderWidth;

        public static readonly Color BorderColor;

        public static readonly Unit MarginWidth;

        public static readonly Color BottomTextColor;

        public static readonly Font BottomTextFont;

        public static readonly Thickness QuietZone;

        public static readonly Color TopTextColor;

        public static readonly Font TopTextFont;

        public static readonly Unit NarrowBarWidth;

        public static readonly Thickness Margin;

        public static readonly Thickness Padding;

        public static readonly Unit DefaultWidth;

        public static readonly Unit DefaultHeight;

        public static readonly Unit MaxWidth;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static DefaultOptions()
        {
            Code39Defaults = new Code39Options(false, true, 3d);
            // Same values as the parameterless CodabarOptions constructor: start A, stop B, text
            // shown, ratio 3.
            CodabarDefaults = new CodabarOptions(CodabarStartStopChar.CharacterA, CodabarStartStopChar.CharacterB, true, 3d);
            Interleaved2Of5Defaults = new Interleaved2Of5Options(false, true, Interleaved2Of5BearerBars.None, new Unit(5d, UnitType.Pixel), true, 3d);
            MsiPlesseyDefaults = new MsiPlesseyOptions(MsiPlesseyCheckDigit.None, true);
            Code11Defaults = new Code11Options(Code11CheckDigitOptions.None, true);
            Standard2Of5Defaults = new Standard2Of5Options(false, true, 3d);
            DefaultBackColor = Color.White;
            DefaultForeColor = Color.Black;
            BarcodeTextColor = Color.Black;
            // The family name comes from the resource table, and with no unit given the size of 10
            // is in points. These Font objects are shared by every reader, so no single reader
            // should dispose them.
            BarcodeTextFont = new Font(ResourceStrings.StringTable.GetString(44), 10f);
            // Unit(double) with no type is in pixels, so this is 3 pixels.
            BorderWidth = new Unit(3d);
            BorderColor = Color.Black;
            MarginWidth = new Unit(0d);
            BottomTextColor = Color.Black;
            BottomTextFont = new Font(ResourceStrings.StringTable.GetString(58), 10f);
            QuietZone = new Thickness(10, 0);
            TopTextColor = Color.Black;
            TopTextFont = new Font(ResourceStrings.StringTable.GetString(72), 10f);
            // With the default wide-to-narrow ratio of 3 used by the option objects above, a wide
            // bar at this narrow width is 3 pixels.
            NarrowBarWidth = new Unit(1d, UnitType.Pixel);
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            // At 96 pixels per inch, the same factor as ValueHelper.InchesToPixels, 192 by 96
            // pixels is 2 by 1 inches.
            DefaultWidth = new Unit(192d, UnitType.Pixel);
            DefaultHeight = new Unit(96d, UnitType.Pixel);
            MaxWidth = new Unit(192d, UnitType.Pixel);
        }
    }
}
