using System.Collections.Generic;
using System.Text;

using Utilities;
using WideNarrowBarcodeRendering;

namespace Barcodes.Standard2Of5
{
	/// <summary>
	/// Draws numeric-only Standard 2 of 5 patterns, with an optional check digit that can be kept
	/// out of the printed text.
	/// </summary>
	class Standard2Of5Generator : WideNarrowBarcodeRenderer
	{
        /// <summary>
        /// Each entry holds five flags per digit, and every entry has exactly two 1s. The table is
        /// indexed by the digit's character code minus '0', so only '0' to '9' are valid inputs.
        /// </summary>
        static string[] lookupTable = new string[] {
        /* Digit 0 */   "00110",
        /* Digit 1 */   "10001",
        /* Digit 2 */   "01001",
        /* Digit 3 */   "11000",
        /* Digit 4 */   "00101",
        /* Digit 5 */   "10100",
        /* Digit 6 */   "01100",
        /* Digit 7 */   "00011",
        /* Digit 8 */   "10010",
        /* Digit 9 */   "01010"
        };

        bool _addCheckDigit;
        bool _showCheckDigit;

		public Standard2Of5Generator(BarcodeConfiguration.BarcodeImage parent)
			: base(parent)
		{
            this.WideToNarrowRatio = parent.Options.Standard2Of5Options.WideToNarrowRatio;
            this._addCheckDigit = parent.Options.Standard2Of5Options.AddCheckDigit;
            this._showCheckDigit = parent.Options.Standard2Of5Options.ShowCheckDigit;
        }

		protected override bool CheckValidity()
		{
			return ValueHelper.ContainsAllChars(SymbolData().GetCodes(), "0123456789");
		}

		protected override void PrepareData()
		{
            SymbolData().AppendSymbol(
                _addCheckDigit, CalculateCheckDigit(), this._showCheckDigit);
        }

        protected override string Encode()
		{
			// The start is bars wide, wide, narrow and the stop bars wide, narrow, wide, with
			// narrow spaces between; the start's last space leads into the first digit.
			StringBuilder barCodeString = new StringBuilder("wnwnnn");
            // When a check digit is added, the codes include it, so it is always encoded
            // in the bars even if ShowCheckDigit hides it from the text.
            List<int> codes = _addCheckDigit ?
                SymbolData().GetExtendedCodes() : SymbolData().GetCodes();

            foreach (int i in codes)
            {
                // A non-digit here would index outside the table, so CheckValidity must reject bad
                // data before Encode runs.
                // Each flag is a bar, wide for 1, followed by a narrow space.
                foreach (char flag in lookupTable[i - '0'])
                    barCodeString.Append(flag == '1' ? "wn" : "nn");
            }

            barCodeString.Append("wnnnw");
            return barCodeString.ToString();
		}

        char CalculateCheckDigit()
        {
            int sum = 0;
            bool tripleWeight = true;
            List<int> data = SymbolData().GetCodes();
            // Weights go 3,1,3,1 starting from the rightmost digit. For "123", 3*3 + 2*1 + 1*3 =
            // 14, giving a check digit of (10 - 4) % 10 = 6.
            for (int i = data.Count - 1; i >= 0; i--)
            {
                int digit = data[i] - '0';
                sum += tripleWeight ? digit * 3 : digit;
                tripleWeight = !tripleWeight;
            }
            // The outer % 10 maps a sum that is already a multiple of 10 to check digit 0 instead
            // of 10.
            int checkDigit = (10 - (sum % 10)) % 10;
            return (char)(checkDigit + '0');
        }
    }
}
