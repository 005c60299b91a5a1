/*
 * Defines the public enumerations that name barcode choices: image format, symbology, delivery
 * method, rotation, text placement, check digits, start and stop characters, Code 128 subsets, GS1
 * text format, add-ons and bearer bars. No member sets an explicit value, so each number is its
 * position from zero, and the first member is what an uninitialized field holds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Web.UI;
using RenlaLia.Web;
using Metrics;
using BarcodeDesign;
using Geometry;
using System.Windows.Forms;
using System.Web;
using System.Web.UI.WebControls;

namespace RenlaLia.Web
{
    #region Enum

    public enum ImageFileFormat
    {
        Gif,
        Png,
        Jpeg,
    }

    /// <summary>
    /// Members count from Codabar as 0 to Ean8 as 13, so inserting one shifts every later number.
    /// </summary>
    public enum Symbology
    {
        Codabar,
        Code11,
        Code39,
        Code39Extended,
        Code93,
        Code128,
        Gs1128,
        Interleaved2Of5,
        MsiPlessey,
        Standard2Of5,
        UpcA,
        UpcE,
        Ean13,
        Ean8
    }

    public enum RenderMethodType
    {
        InlineImage,
        LinkToSelf,
        HttpHandler,
    }

    /// <summary>
    /// Values are positions, not angles: Rotate270 casts to 3, not 270.
    /// </summary>
    public enum RotateDegrees
    {
        None,
        Rotate90,
        Rotate180,
        Rotate270,
    }

    /// <summary>
    /// Three top positions precede three bottom ones, so BottomCenter is 4, giving 4 / 3 = 1 for
    /// bottom and 4 % 3 = 1 for center.
    /// </summary>
    public enum BarcodeTextPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }

    public enum MsiPlesseyCheckDigit
    {
        None,
        Mod10,
        Mod1010,
    }

    public enum CodabarStartStopChar
    {
        CharacterA,
        CharacterB,
        CharacterC,
        CharacterD,
    }

    public enum Code11CheckDigitOptions
    {
        None,
        One,
        Two,
        Automatic
    }

    public enum Code128Subset
    {
        Auto,
        SubsetA,
        SubsetB,
        SubsetC
    }

    public enum Gs1TextFormat
    {
        None,
        Parentheses,
        ParenthesesAndSpaces
    }

    public enum AddOnOptions
    {
        None,
        Add2,
        Add5
    }

    public enum Interleaved2Of5BearerBars
    {
        None,
        Rectangle,
        HorizontalOnly
    }
    #endregion
}
