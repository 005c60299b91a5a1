/*
 * Encodes an EAN-13 number, with an optional 2- or 5-digit add-on, into the module-width string
 * that the base class draws. The constructor picks the add-on from the raw text length, and
 * PrepareData, CheckValidity and Encode each derive the add-on length from that choice. This way
 * they agree on where the main 13 digits end. PrepareData fills in or recomputes the check digit
 * at position 12, CheckValidity accepts only all-digit text, and Encode reads the 13 main digits
 * followed by any add-on digits.
 */
using System;
using System.Web.UI;
using System.Text;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using RenlaLia.Web;
using BarcodeConfiguration;
using BarcodeRendering;
using Geometry;
using ResourceStrings;
using Utilities;

namespace EanUpcBarcodes {
  internal class Ean13Barcode : EanUpcBarcodeBase {
    private readonly BarSegment[] elements;
    private readonly string[] leadDigitParities;

    public override bool RequiresChecksum() {
      return true;
    }

    public override int GetElementCount() {
      return 1;
    }

    public override double GetQuietMargin() {
      return 5.0;
    }

    public override double GetRightQuietMargin() {
      return 0.0;
    }

    /// <summary>
    /// These indices into the encoded string draw at full height in BuildBars; every other bar is
    /// shortened by the truncated-bar offset.
    /// </summary>
    protected override int[] GetTallBarIndices() {
      return new int[]{0, 2, 28, 30, 56, 58 };
    }

    public override BarSegment[] GetElements() {
      return elements;
    }

    public override double GetModuleWidth() {
      return 111.0;
    }

    public Ean13Barcode(BarcodeImage image)
      : base(image) {
      // The text segments split the 13 main digits 1 + 6 + 6, matching what Encode writes: the
      // lead digit, digits 1–6, and digits 7–12.
      elements = new BarSegment[] {
        new BarSegment() { StartModule = 0.0, EndModule = 0.0, CharacterCount = 1, Anchor = 'R', FontSize = 'N' },
        new BarSegment() { StartModule = 9.0, EndModule = 50.0, CharacterCount = 6, Anchor = 'C', FontSize = 'N' },
        new BarSegment() { StartModule = 55.0, EndModule = 96.0, CharacterCount = 6, Anchor = 'C', FontSize = 'N' }
      };
      // Indexed by the lead digit in Encode, and each entry's first six characters choose odd
      // ('A') or even patterns for digits 1–6. The lead digit therefore shows only through that
      // parity choice and has no bars of its own.
      leadDigitParities = new string[] {
        StringTable.GetString(27196), StringTable.GetString(27212), StringTable.GetString(27228), StringTable.GetString(27244), StringTable.GetString(27260),
        StringTable.GetString(27276), StringTable.GetString(27292), StringTable.GetString(27308), StringTable.GetString(27324), StringTable.GetString(27340)
      };
      // A length of 15 means 13 digits plus a 2-digit add-on, and 18 means 13 plus 5; any other
      // length is treated as having no add-on.
      switch (image.BarcodeData.GetResultText().Length) {
        case 15:
          SetAddOn(AddOnOptions.Add2);
          break;
        case 18:
          SetAddOn(AddOnOptions.Add5);
          break;
        default:
          SetAddOn(AddOnOptions.None);
          break;
      }
    }

    protected override void PrepareData() {
      int AddOnLength = 0;
      if (GetAddOn() == AddOnOptions.Add2)
        AddOnLength = 2;
      else if (GetAddOn() == AddOnOptions.Add5)
        AddOnLength = 5;
      int Length = SymbolData().GetResultText().Length;
      // For example, "400638133393" becomes "4006381333931". With Add2 and 15 digits, digit 12 is
      // replaced and the last two are kept, and with no add-on, Substring(Length) appends nothing.
      if ((Length == 12 + AddOnLength && AddsCheckDigit()) || (Length == 13 + AddOnLength && ReplacesCheckDigit())) {
        SymbolData().Update(SymbolData().GetResultText().Substring(0, 12) + ComputeCheckDigit(12) + SymbolData().GetResultText().Substring(Length - AddOnLength), false);
      }
    }

    protected override bool CheckValidity() {
      // Non-digit text is rejected before any length check.
      if (!ValueHelper.IsDigitsOnly(SymbolData().GetResultText())) return false;
      int AddOnLength = 0;
      if (GetAddOn() == AddOnOptions.Add2)
        AddOnLength = 2;
      else if (GetAddOn() == AddOnOptions.Add5)
        AddOnLength = 5;
      if (SymbolData().GetResultText().Length == 12 + AddOnLength && AddsCheckDigit())
        return true;
      if (SymbolData().GetResultText().Length == 13 + AddOnLength && ReplacesCheckDigit())
        return true;
      return false;
    }

    protected override string Encode() {
      string Num = SymbolData().GetResultText();
      StringBuilder Ret = new StringBuilder();
      Ret.Append(StringTable.GetString(27356));

      // Digit 0 picks the parity mode for the left half.
      String Mode = leadDigitParities[ValueHelper.DigitValue(Num[0])];

      for (int i = 1; i < 7; i++) {
        if (Mode[i - 1] == 'A')
          Ret.Append(LeftOddPatterns[ValueHelper.DigitValue(Num[i])]);
        else
          Ret.Append(LeftEvenPatterns[ValueHelper.DigitValue(Num[i])]);
      }
      Ret.Append(StringTable.GetString(27366));

      for (int i = 7; i < 13; i++)
        Ret.Append(RightPatterns[ValueHelper.DigitValue(Num[i])]);
      Ret.Append(StringTable.GetString(27380));

      // The '9' is read by BuildBars as the add-on start, lowering the add-on bars below the text
      // line.
      if (GetAddOn() == AddOnOptions.Add2) {
        Ret.Append('9');
        this.AppendAddOn2(Ret, Num.Substring(13, 2));
      } else if (GetAddOn() == AddOnOptions.Add5) {
        Ret.Append('9');
        this.AppendAddOn5(Ret, Num.Substring(13, 5));
      }

      return Ret.ToString();
    }
  }
}
