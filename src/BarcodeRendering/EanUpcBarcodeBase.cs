/*
 * Turns the encoded bar string of an EAN/UPC-style symbol into drawable rectangles, and supplies
 * the check-digit and add-on encoding that subclasses share. A subclass's Encode output is read as
 * a string of digits, each one a run width in modules, alternating bar and space and starting with
 * a bar. BuildBars and ComputeUnits both read it this way, so that one string fixes both the
 * drawing and the total width. A digit 9 in the string marks the start of an add-on, and every run
 * from there on is drawn lowered by the height of the text.
 */
using System;
using System.Drawing;
using System.Text;
using System.Web.UI;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using RenlaLia.Web;
using BarcodeConfiguration;
using Geometry;
using Metrics;
using ResourceStrings;
using Utilities;

namespace BarcodeRendering {
  internal abstract class EanUpcBarcodeBase : BarcodeRenderer, IAddOnBarcode {
    /// <summary>
    /// Both flags are set to true in the constructor; Ean13Barcode checks them to accept input
    /// either without its check digit or with one that is then recomputed.
    /// </summary>
    private bool addsCheckDigit;
    private bool replacesCheckDigit;
    private AddOnOptions addOnOptions;

    public abstract bool RequiresChecksum();

    protected abstract int[] GetTallBarIndices();

    public abstract double GetModuleWidth();

    public abstract BarSegment[] GetElements();

    public abstract int GetElementCount();

    public abstract double GetQuietMargin();

    public abstract double GetRightQuietMargin();

    public bool AddsCheckDigit() {
      return addsCheckDigit;
    }

    public void SetAddsCheckDigit(bool value) {
      addsCheckDigit = value;
    }

    public bool ReplacesCheckDigit() {
      return replacesCheckDigit;
    }

    public void SetReplacesCheckDigit(bool value) {
      replacesCheckDigit = value;
    }

    public AddOnOptions GetAddOn() {
      return addOnOptions;
    }

    public void SetAddOn(AddOnOptions value) {
      addOnOptions = value;
    }

    /// <summary>
    /// With an add-on, the right quiet margin is left out, so the width is the module count plus
    /// the left margin only.
    /// </summary>
    public double GetTotalWidth() {
      switch (GetAddOn()) {
        case AddOnOptions.Add2:
        case AddOnOptions.Add5:
          return UnitCount() + GetQuietMargin();
        default:
          return UnitCount() + GetQuietMargin() + GetRightQuietMargin();
      }
    }

    public double GetTruncatedBarOffset() {
      return ValueHelper.MilsToPixels(65.0);
    }

    protected EanUpcBarcodeBase(BarcodeImage image)
      : base(image) {
      SetAddsCheckDigit(true);
      SetReplacesCheckDigit(true);
    }

    /// <summary>
    /// Scales the point size by cell ascent over em height, then converts points to pixels at the
    /// image DPI, plus one pixel; e.g. 10 pt with a 0.9 ascent ratio at 300 DPI gives 9 * 300 / 72
    /// + 1 = 38.5.
    /// </summary>
    private float CalculateTextHeight() {
      int DPI = image.Options.Dpi;
      Font font = image.Options.BarcodeTextFont;
      float SizeInDocUnit = font.SizeInPoints / font.FontFamily.GetEmHeight(font.Style) * font.FontFamily.GetCellAscent(font.Style);
      return (DPI / 72.0f) * SizeInDocUnit + 1.0f;
    }

    protected override List<RectangleF> BuildBars() {
      List<RectangleF> bars = new List<RectangleF>();

      float CodeTextHeight = this.CalculateTextHeight();

      float BarHeight = (float)image.Options.BarcodeHeight.Value;
      float XDimension = (float)image.Options.XDimension.Value;
      float StartX = 0;
      bool IsBar = true;
      bool IsAddOn = false;
      float AbsYMove = 0;

      // Each character is one run: its digit value times XDimension gives its width, and only bar
      // runs become rectangles, while spaces just advance StartX.
      for (int i = 0; i < this.EncodedText().Length; i++) {
        bool IsGuardBar = false;
        foreach (int num in this.GetTallBarIndices()) {
          if (Equals(num, i)) {
            IsGuardBar = true;
            break;
          }
        }

        // Bars at a tall index keep the full height; the others are shortened by the truncated-bar
        // offset, and Math.Max keeps the height from going negative when the barcode is shorter
        // than that offset.
        float Height = IsGuardBar ? BarHeight : Math.Max(BarHeight - (float)this.GetTruncatedBarOffset(), 0);
        char c = this.EncodedText()[i];
        int BitCount = ValueHelper.DigitValue(c);

        // Once set, IsAddOn stays true, so this run and all later ones start AbsYMove lower and
        // lose that much height, leaving room for text above the add-on.
        if (BitCount == 9) {  // Add-On separator characters
          AbsYMove = CodeTextHeight;
          IsAddOn = true;
        }

        if (IsAddOn)
          Height = (BarHeight > AbsYMove) ? BarHeight - AbsYMove : 0;
        float Width = BitCount * XDimension;
        if (IsBar) {   // Adds to bitmap
          bars.Add(new RectangleF(StartX, AbsYMove, Width, Height));
        }
        IsBar = !IsBar;
        StartX += Width;
      }

      return bars;
    }

    /// <summary>
    /// The total module count is the sum of all run widths; for example, a pattern "211331" adds
    /// 11.
    /// </summary>
    protected override double ComputeUnits() {
      double Width = 0;
      string BarChars = this.EncodedText();
      for (int i = 0; i < BarChars.Length; i++) {
        char c = BarChars[i];
        int BitCount = ValueHelper.DigitValue(c);
        Width += BitCount;
      }
      return Width;
    }

    /// <summary>
    /// Without digits it takes the first length digits of the symbol text, so the text must hold at
    /// least that many.
    /// </summary>
    protected string ComputeCheckDigit(int length, string digits = null) {
      string text;
      if (digits == null)
        text = SymbolData().GetResultText().Substring(0, length);
      else
        text = digits;
      int iSum = 0;
      // Weights run 1, 3, 1, 3 from the left when length is even, so the rightmost digit always
      // weighs 3; "400638133393" sums to 89.
      for (int i = 0; i < length; i++) {
        if (ValueHelper.IsEven(length - i))  // calculate the checksum digit here
          iSum += ValueHelper.DigitValue(text[i]);
        else
          iSum += 3 * ValueHelper.DigitValue(text[i]);
      }
      // Takes 10 minus the last digit of the sum, and a result of 10 becomes 0; a sum of 89 gives
      // check digit 1.
      iSum = 10 - iSum % 10;
      if (iSum == 10)
        iSum = 0;
      return iSum.ToString();
    }

    protected void AppendAddOn2(StringBuilder Ret, string Text) {
      // The two-digit value mod 4 selects the parity pair; e.g. "34" gives 34 % 4 = 2, so the
      // first digit uses even patterns and the second uses odd ones.
      int Parity = ValueHelper.DigitValue(Text[0]) * 10 + ValueHelper.DigitValue(Text[1]);
      int Mod = Parity % 4;
      string Parity2 = PARITY2_ARRAY[Mod];
      // A table string goes before the add-on, and another goes between its two digits.
      Ret.Append(StringTable.GetString(26800));
      for (int i = 0; i < 2; i++) {
        Ret.Append((Parity2[i] == 'A') ? LeftOddPatterns[ValueHelper.DigitValue(Text[i])] : LeftEvenPatterns[ValueHelper.DigitValue(Text[i])]);
        if (i == 0) Ret.Append(StringTable.GetString(26810));
      }
    }

    protected void AppendAddOn5(StringBuilder Ret, string Text) {
      // Digits at positions 0, 2 and 4 weigh 3 and those at 1 and 3 weigh 9; for "52495" that is
      // 42 + 99 = 141, so index 1 picks "BABAA".
      int iSum = (ValueHelper.DigitValue(Text[0]) + ValueHelper.DigitValue(Text[2]) + ValueHelper.DigitValue(Text[4])) * 3;
      iSum += (ValueHelper.DigitValue(Text[1]) + ValueHelper.DigitValue(Text[3])) * 9;
      int Checksum = iSum % 10;
      string Parity5 = PARITY5_ARRAY[Checksum];
      // A table string opens the add-on, and another follows each of the first four digits.
      Ret.Append(StringTable.GetString(26818));
      for (int i = 0; i < 5; i++) {
        Ret.Append(Parity5[i] == 'A' ? LeftOddPatterns[ValueHelper.DigitValue(Text[i])] : LeftEvenPatterns[ValueHelper.DigitValue(Text[i])]);
        if (i < 4) Ret.Append(StringTable.GetString(26828));
      }
    }


    // A - Odd parity encodation
    protected static readonly string[] LeftOddPatterns = {
      "211331", "221221", "221122", "211311",	// 0 - 3
      "121421", "122311", "112421", "121331",	// 4 - 7
      "111521", "122321",						// 8 - 9
    };

    // B - Even parity encodation
    protected static readonly string[] LeftEvenPatterns = {
      "112231", "122131", "121231", "111241",	//0 - 3
      "122311", "112141", "111421", "121141",	//4 - 7
      "111241", "112141",						//8 - 9
    };

    /// <summary>
    /// These are loaded from the string table when the type initializes and are indexed by digit
    /// value, with no odd/even choice, unlike the left patterns.
    /// </summary>
    protected static readonly string[] RightPatterns = {
      StringTable.GetString(27076), StringTable.GetString(27088), StringTable.GetString(27100), StringTable.GetString(27112),	//0 - 3
      StringTable.GetString(27124), StringTable.GetString(27136), StringTable.GetString(27148), StringTable.GetString(27160),	//4 - 7
      StringTable.GetString(27172), StringTable.GetString(27184),	//8 - 9
    };

    /// <summary>
    /// Indexed by the two-digit add-on value mod 4, so all four entries are reachable.
    /// </summary>
    private static readonly string[] PARITY2_ARRAY = {
      // A is odd parity, B is even parity
      "AA", "AB", "BA", "BB"					//0 - 3
    };

    // A is odd; B is even parity
    private static readonly string[] PARITY5_ARRAY = {
      "BBAAA", "BABAA", "BAABA", "BAAAB", "ABBAA", //0 - 4
      "AABBA", "AAABB", "ABABA", "ABAAB", "AABAB"	//5 - 9
    };

  }
}
