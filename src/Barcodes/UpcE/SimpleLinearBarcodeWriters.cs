/*
 * Three writers built on EanUpcBarcodeBase turn a digit string into a pattern string. Two of them
 * set their add-on mode in the constructor from the input's raw length. In each class, PrepareData
 * may rewrite the stored value to carry a computed check digit. CheckValidity accepts or rejects
 * the value by its digits, its length and the AddsCheckDigit and ReplacesCheckDigit flags. Encode
 * then joins resource-table fragments with per-digit patterns from the base class, reading fixed
 * character positions, so it depends on the value having an accepted length. The remaining
 * overrides return fixed layout numbers to the base class.
 */
using System;
using System.Text;
using System.Resources;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Runtime.CompilerServices;
using BarcodeRendering;
using Geometry;
using Utilities;

namespace Barcodes.UpcE {
#region UPC-E Add 2 & 5

	class UpcEAddOnBarcode : EanUpcBarcodeBase {
		/// <summary>
		/// Three text segments: one small right-anchored character at module 0, six centred
		/// characters over modules 6 to 47, and one small left-anchored character at module 57.
		/// </summary>
		private readonly BarSegment[] _elements;
		private readonly string[] _parityPatterns;

		public UpcEAddOnBarcode(BarcodeConfiguration.BarcodeImage barcode) : base(barcode)
		{
			_elements = new BarSegment[]{
				new BarSegment(){ StartModule = 0, EndModule = 0, CharacterCount = 1, Anchor = 'R', FontSize = 'S' },
				new BarSegment(){ StartModule = 6, EndModule = 47, CharacterCount = 6, Anchor = 'C', FontSize = 'N' },
				new BarSegment(){ StartModule = 57, EndModule = 57, CharacterCount = 1, Anchor = 'L', FontSize = 'S' }
			};
			// Ten parity strings indexed by digit value; Encode picks one by the check digit and
			// reads its first six characters.
			_parityPatterns = new string[]{
				ResourceStrings.StringTable.GetString(27458),
				ResourceStrings.StringTable.GetString(27474),
				ResourceStrings.StringTable.GetString(27490),
				ResourceStrings.StringTable.GetString(27506),
				ResourceStrings.StringTable.GetString(27522),
				ResourceStrings.StringTable.GetString(27538),
				ResourceStrings.StringTable.GetString(27554),
				ResourceStrings.StringTable.GetString(27570),
				ResourceStrings.StringTable.GetString(27586),
				ResourceStrings.StringTable.GetString(27602)
			};
			// Only total lengths of 10 (eight digits plus two) and 13 (eight plus five) enable an
			// add-on. The mode is fixed from the raw length before any check digit is added, so
			// every other length, 9 included, gives None.
			switch(barcode.BarcodeData.GetResultText().Length)
			{
				case 10: SetAddOn(RenlaLia.Web.AddOnOptions.Add2); break;
				case 13: SetAddOn(RenlaLia.Web.AddOnOptions.Add5); break;
				default: SetAddOn(RenlaLia.Web.AddOnOptions.None); break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool RequiresChecksum()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetElementCount()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetQuietMargin()
		{
			return 3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetRightQuietMargin()
		{
			return 3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override int[] GetTallBarIndices()
		{
			return new int[]{
				0,2,28,30,32};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BarSegment[] GetElements()
		{
			return _elements;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetModuleWidth()
		{
			return 64.5;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PrepareData() {
			// add_len stays 0 when the add-on mode is None.
			int add_len = 0;
			switch(GetAddOn())
			{
				case RenlaLia.Web.AddOnOptions.Add2: add_len  = 2; break;
				case RenlaLia.Web.AddOnOptions.Add5: add_len  = 5; break;
			}

			int datalen = SymbolData().GetResultText().Length;
			// Example: with Add2 and ReplacesCheckDigit, a 10-digit value keeps its first seven
			// digits, gets a freshly computed eighth digit and keeps its last two. With None and
			// AddsCheckDigit, a 7-digit value gains an eighth digit and Substring(7) appends
			// nothing.
			if((datalen == 7 + add_len && AddsCheckDigit()) || (datalen == 8 + add_len && ReplacesCheckDigit())) //Add Verify Digit if not already there
			{
				string shortValue = SymbolData().GetResultText().Substring(0, 7);
				string expandedValue = ExpandToUpcA(shortValue);
				// The check digit is computed over the expanded string, not over the seven digits
				// that are kept.
				SymbolData().Update(shortValue + ComputeCheckDigit(11, expandedValue) + SymbolData().GetResultText().Substring(datalen - add_len), false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string ExpandToUpcA(string value) {
			// The seventh character alone picks which format string and which slices of the value
			// are used.
			char lastDigit = value[6];
			if (lastDigit >= '0' && lastDigit <= '2')
				return string.Format(ResourceStrings.StringTable.GetString(27618),
					'0', value.Substring(1, 2), lastDigit, ResourceStrings.StringTable.GetString(27652), value.Substring(3, 3));
			if (lastDigit == '3')
				return string.Format(ResourceStrings.StringTable.GetString(27664),
					'0', value.Substring(1, 3), ResourceStrings.StringTable.GetString(27692), value.Substring(4, 2));
			if (lastDigit == '4')
				return string.Format(ResourceStrings.StringTable.GetString(27706),
					'0', value.Substring(1, 4), ResourceStrings.StringTable.GetString(27734), value.Substring(5, 1));
			if (lastDigit >= '5' && lastDigit <= '9')
				return string.Format(ResourceStrings.StringTable.GetString(27748),
					'0', value.Substring(1, 5), ResourceStrings.StringTable.GetString(27776), value.Substring(6, 1));
			// Reached only when the seventh character is not a digit from '0' to '9'.
			throw new Exception(ResourceStrings.StringTable.GetString(27788));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool CheckValidity() {
			if (!ValueHelper.IsDigitsOnly(SymbolData().GetResultText()))
				return false;
			// Any value whose first digit is not '0' is rejected before its length is looked at.
			if (SymbolData().GetResultText()[0] != '0')
				return false;
			int add_len = 0;
			switch(GetAddOn())
			{
				case RenlaLia.Web.AddOnOptions.Add2: add_len  = 2; break;
				case RenlaLia.Web.AddOnOptions.Add5: add_len  = 5; break;
			}

			int datalen = SymbolData().GetResultText().Length;
			// A 7-digit main part is accepted only when the caller lets a check digit be added.
			if (datalen == 7 + add_len && AddsCheckDigit())
				return true;
			if (datalen == 8 + add_len) {
				if (ReplacesCheckDigit())
					return true;
				// With neither flag set, an 8-digit value is accepted only when its eighth digit
				// matches the check digit computed over its 12-digit expansion, as in PrepareData.
				if (SymbolData().GetResultText()[7] == ComputeCheckDigit(11, ExpandToUpcA(SymbolData().GetResultText().Substring(0, 7)))[0])
					return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override string Encode() {
			//Encode barcode (into binary patterns)
			string strValue = SymbolData().GetResultText();
			// The eighth character is treated as the check digit, so this assumes at least eight
			// characters, and 10 or 13 when an add-on is set.
			char checkDigit = strValue[7];
			StringBuilder pattern = new StringBuilder();
			pattern.Append(ResourceStrings.StringTable.GetString(27836));

			//Digits, parity taken from the check digit
			string strParity = _parityPatterns[ValueHelper.DigitValue(checkDigit)];
			// Digits at indices 1 to 6 are drawn; a parity character 'A' selects LeftOddPatterns
			// and any other character selects LeftEvenPatterns. The leading '0' at index 0 is not
			// encoded by a digit pattern.
			for (int n = 1; n < 7; n++)
				pattern.Append(strParity[n-1] == 'A'? LeftOddPatterns[ValueHelper.DigitValue(strValue[n])] : LeftEvenPatterns[ValueHelper.DigitValue(strValue[n])]);

			pattern.Append(ResourceStrings.StringTable.GetString(27846));

			switch(GetAddOn())
			{
				case RenlaLia.Web.AddOnOptions.Add2:
					// A literal '9' goes between the main pattern and the add-on pattern, in both
					// add-on cases.
					pattern.Append('9');
					// Add-on digits start at index 8, right after the seven data digits and the
					// check digit.
					AppendAddOn2(pattern, strValue.Substring(8, 2));
					break;
				case RenlaLia.Web.AddOnOptions.Add5:
					pattern.Append('9');
					AppendAddOn5(pattern, strValue.Substring(8, 5));
					break;
			}
			return pattern.ToString();
		}
	}
#endregion
}

namespace Barcodes.Ean13 {
#region UPC-A Add 2 & 5

	class Ean13AddOnBarcode : EanUpcBarcodeBase {
		private readonly BarSegment[] _elements;

		public Ean13AddOnBarcode(BarcodeConfiguration.BarcodeImage barcode) : base(barcode)
		{
			// Four text segments: a small leading character, two centred groups of five characters
			// and a small trailing character.
			_elements = new BarSegment[]{
				new BarSegment(){ StartModule = 0, EndModule = 0, CharacterCount = 1, Anchor = 'R', FontSize = 'S' },
				new BarSegment(){ StartModule = 15, EndModule = 49, CharacterCount = 5, Anchor = 'C', FontSize = 'N' },
				new BarSegment(){ StartModule = 54, EndModule = 88, CharacterCount = 5, Anchor = 'C', FontSize = 'N' },
				new BarSegment(){ StartModule = 105, EndModule = 105, CharacterCount = 1, Anchor = 'L', FontSize = 'S' }
			};
			// Lengths 14 and 17 are 12 main digits plus a 2- or 5-digit add-on; every other length
			// gives None.
			switch(barcode.BarcodeData.GetResultText().Length)
			{
				case 14: SetAddOn(RenlaLia.Web.AddOnOptions.Add2); break;
				case 17: SetAddOn(RenlaLia.Web.AddOnOptions.Add5); break;
				default: SetAddOn(RenlaLia.Web.AddOnOptions.None); break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool RequiresChecksum()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetElementCount()
		{
			return 2;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetQuietMargin()
		{
			return 5;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetRightQuietMargin()
		{
			return 5;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override int[] GetTallBarIndices()
		{
			return new int[]{
				0,2,4,6,28,30,
				52,54,56,58}; 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BarSegment[] GetElements()
		{
			return _elements;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetModuleWidth()
		{
			return 111;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PrepareData() {
			int add_len = 0;
			switch(GetAddOn())
			{
				case RenlaLia.Web.AddOnOptions.Add2: add_len  = 2; break;
				case RenlaLia.Web.AddOnOptions.Add5: add_len  = 5; break;
			}

			int datalen = SymbolData().GetResultText().Length;
			// The main part is 11 digits without a check digit or 12 with one, followed by add_len
			// add-on digits.
			if((datalen == 11 + add_len && AddsCheckDigit()) ||
					 (datalen == 12 + add_len && ReplacesCheckDigit()))//Add Verify Digit if not already there
				SymbolData().Update(SymbolData().GetResultText().Substring(0, 11) + ComputeCheckDigit(11, null) + SymbolData().GetResultText().Substring(datalen - add_len), false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool CheckValidity() {
			if (!ValueHelper.IsDigitsOnly(SymbolData().GetResultText()))
				return false;
			int add_len = 0;
			switch(GetAddOn())
			{
				case RenlaLia.Web.AddOnOptions.Add2: add_len  = 2; break;
				case RenlaLia.Web.AddOnOptions.Add5: add_len  = 5; break;
			}

			int datalen = SymbolData().GetResultText().Length;

			// Unlike the other two writers, a 12-digit main part is accepted here only through
			// ReplacesCheckDigit; without that flag no check digit comparison is made.
			if (datalen == 11 + add_len && AddsCheckDigit())
				return true;
			if (datalen == 12 + add_len && ReplacesCheckDigit())
				return true;

			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override string Encode() {
			//Encode barcode (into binary patterns)
			string strValue = SymbolData().GetResultText();
			StringBuilder pattern = new StringBuilder();
			// All of the first six digits use LeftOddPatterns, with no parity choice, and digits 6
			// to 11 use RightPatterns.
			pattern.Append(ResourceStrings.StringTable.GetString(27424));

			//Left Part
			for (int n = 0; n < 6; n++)
				pattern.Append(LeftOddPatterns[ValueHelper.DigitValue(strValue[n])]);					

			pattern.Append(ResourceStrings.StringTable.GetString(27434));

			//Right Part
			for (int n = 6; n < 12; n++) 
				pattern.Append(RightPatterns[ValueHelper.DigitValue(strValue[n])]);

			pattern.Append(ResourceStrings.StringTable.GetString(27448));

			switch(GetAddOn())
			{
				case RenlaLia.Web.AddOnOptions.Add2:
					pattern.Append('9');
					// Add-on digits start at index 12, after the 12 main digits.
					AppendAddOn2(pattern, strValue.Substring(12, 2));
					break;
				case RenlaLia.Web.AddOnOptions.Add5:
					pattern.Append('9');
					AppendAddOn5(pattern, strValue.Substring(12, 5));
					break;
			} 
			return pattern.ToString();
		}
	}
#endregion
}

namespace Barcodes.Ean8 {
#region EAN8

	class Ean8Barcode : EanUpcBarcodeBase {
		private readonly BarSegment[] _elements;

		public Ean8Barcode(BarcodeConfiguration.BarcodeImage barcode) : base(barcode)
		{
			// Two centred groups of four characters, one for each half of the eight digits.
			_elements = new BarSegment[]{
				new BarSegment(){ StartModule = 4, EndModule = 31, CharacterCount = 4, Anchor = 'C', FontSize = 'N' },
				new BarSegment(){ StartModule = 36, EndModule = 63, CharacterCount = 4, Anchor = 'C', FontSize = 'N' }
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool RequiresChecksum()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetElementCount()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetQuietMargin()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetRightQuietMargin()
		{
			return 0;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		protected override int[] GetTallBarIndices()
		{
			return new int[]{
				0,2, 
				20,22,40,42
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override BarSegment[] GetElements()
		{
			return _elements;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override double GetModuleWidth()
		{
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PrepareData()//Add Verify Digit if not already there
		{
			int len = SymbolData().GetResultText().Length;
			// No add-on is handled here, so only lengths 7 and 8 are considered, and the result
			// always has exactly eight digits.
			if((len == 7 && AddsCheckDigit()) || (len == 8 && ReplacesCheckDigit()))                                         
			SymbolData().Update(SymbolData().GetResultText().Substring(0, 7) + ComputeCheckDigit(7, null), false); 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool CheckValidity() {
			if (!ValueHelper.IsDigitsOnly(SymbolData().GetResultText()))
				return false;
			if (SymbolData().GetResultText().Length == 7 && AddsCheckDigit())
				return true;
			if (SymbolData().GetResultText().Length == 8) {
				if (ReplacesCheckDigit())
					return true;
				// With neither flag set, an 8-digit value passes only when its last digit equals
				// the computed check digit.
				if (SymbolData().GetResultText()[7] == ComputeCheckDigit(7, null)[0])
					return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override string Encode() {
			//Encode barcode (into binary patterns)
			string strValue = SymbolData().GetResultText();
			StringBuilder pattern = new StringBuilder();
			// Digits 0 to 3 are drawn with LeftOddPatterns and digits 4 to 7 with RightPatterns,
			// with fixed fragments at the start, the middle and the end.
			pattern.Append(ResourceStrings.StringTable.GetString(27390));

			//Left Part
			for (int n = 0; n < 4; n++) 
				pattern.Append(LeftOddPatterns[ValueHelper.DigitValue(strValue[n])]);

			pattern.Append(ResourceStrings.StringTable.GetString(27400));

			//Right Part
			for (int n = 4; n < 8; n++) 
				pattern.Append(RightPatterns[ValueHelper.DigitValue(strValue[n])]);

			pattern.Append(ResourceStrings.StringTable.GetString(27414));
			return pattern.ToString();
		}
	}

#endregion
}
