/*
 * Declares, as one interface of read-write properties, every setting a barcode image takes: the
 * encoded value and its texts, colors, fonts, sizes, spacing, resolution, symbology, output form,
 * rotation, border style and symbology-specific options. It holds no logic, so any check on valid
 * values belongs to whatever implements it.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using RenlaLia.Web;


namespace BarcodeDesign
{
    using System.Drawing.Drawing2D;

    internal interface BarcodeOptions
    {
        string AlternateText { get; set; }

        string Barcode { get; set; }

        string BottomText { get; set; }

        string TopText { get; set; }

        /// <summary>
        /// Places the barcode's own text by joining a top or bottom side and an alignment in one
        /// value, while BarcodeTextVisible separately decides whether it shows.
        /// </summary>
        BarcodeTextPosition BarcodeTextPosition { get; set; }

        /// <summary>
        /// The extra top and bottom texts take the Windows Forms HorizontalAlignment, so they
        /// choose left, center or right but never a side.
        /// </summary>
        HorizontalAlignment BottomTextAlignment { get; set; }

        HorizontalAlignment TopTextAlignment { get; set; }

        bool BarcodeTextVisible { get; set; }

        Color BackColor { get; set; }

        Color BarcodeColor { get; set; }

        Color BorderColor { get; set; }

        Color BarcodeTextColor { get; set; }

        Color BottomTextColor { get; set; }

        Color TopTextColor { get; set; }

        Font BarcodeTextFont { get; set; }

        Font BottomTextFont { get; set; }

        Font TopTextFont { get; set; }

        /// <summary>
        /// These sizes use the ASP.NET Unit type, which pairs a number with its unit kind, such as
        /// pixels or points, so they are not plain numbers like the int Dpi.
        /// </summary>
        System.Web.UI.WebControls.Unit BorderWidth { get; set; }

        System.Web.UI.WebControls.Unit Width { get; set; }

        System.Web.UI.WebControls.Unit Height { get; set; }

        System.Web.UI.WebControls.Unit XDimension { get; set; }

        System.Web.UI.WebControls.Unit BarcodeHeight { get; set; }

        Thickness Margin { get; set; }

        Thickness Padding { get; set; }

        Thickness QuietZone { get; set; }

        int Dpi { get; set; }

        Symbology Symbology { get; set; }

        RenderMethodType RenderMethod { get; set; }

        ImageFileFormat ImageFileFormat { get; set; }

        RotateDegrees Rotate { get; set; }

        DashStyle BorderDashStyle { get; set; }

        /// <summary>
        /// Symbology-specific settings sit side by side as six option objects and two enums, and
        /// the interface requires all eight whichever Symbology is chosen.
        /// </summary>
        CodabarOptions CodabarOptions { get; set; }

        Code11Options Code11Options { get; set; }

        Code39Options Code39Options { get; set; }

        Interleaved2Of5Options Interleaved2Of5Options { get; set; }

        MsiPlesseyOptions MsiPlesseyOptions { get; set; }

        Standard2Of5Options Standard2Of5Options { get; set; }

        Code128Subset Code128Subset { get; set; }

        Gs1TextFormat Gs1TextFormat { get; set; }
    }

}
