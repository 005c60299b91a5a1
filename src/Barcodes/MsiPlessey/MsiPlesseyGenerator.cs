using System;
using System.Collections.Generic;
using System.Text;

using RenlaLia.Web;
using Utilities;
using WideNarrowBarcodeRendering;

namespace Barcodes.MsiPlessey
{
	/// <summary>
	/// Draws numeric-only MSI Plessey patterns. The ratio is fixed at 2.0, and there can be zero,
	/// one or two check digits.
	/// </summary>
	class MsiPlesseyGenerator : WideNarrowBarcodeRenderer
	{
        /// <summary>
        /// Each digit takes four bits, most significant first: a 0 bit is a narrow bar and a wide
        /// space, a 1 bit a wide bar and a narrow space. The table is indexed by character code
        /// minus '0'.
        /// </summary>
        static string[] lookupTable = new string[] {
        /* Digit 0 */   "nwnwnwnw",
        /* Digit 1 */   "nwnwnwwn",
        /* Digit 2 */   "nwnwwnnw",
        /* Digit 3 */   "nwnwwnwn",
        /* Digit 4 */   "nwwnnwnw",
        /* Digit 5 */   "nwwnnwwn",
        /* Digit 6 */   "nwwnwnnw",
        /* Digit 7 */   "nwwnwnwn",
        /* Digit 8 */   "wnnwnwnw",
        /* Digit 9 */   "wnnwnwwn"
};

        MsiPlesseyCheckDigit _checkDigit;
        bool _showCheckDigit;

        public MsiPlesseyGenerator(BarcodeConfiguration.BarcodeImage parent)
			: base(parent)
		{
            this.WideToNarrowRatio = 2.0;
            this._checkDigit = parent.Options.MsiPlesseyOptions.CheckDigit;
            this._showCheckDigit = parent.Options.MsiPlesseyOptions.ShowCheckDigit;
        }

		protected override bool CheckValidity()
		{
			return ValueHelper.ContainsAllChars(SymbolData().GetCodes(), "0123456789");
		}

		protected override void PrepareData()
		{
			// This rebuilds the digits as text, because GetCodes holds character codes and the
			// check calculation reads characters.
			StringBuilder digits = new StringBuilder();
			foreach (int i in SymbolData().GetCodes())
				digits.Append((char)i);
            string checkDigit = "";
            if (_checkDigit != MsiPlesseyCheckDigit.None)
            {
                char c1 = (char)(CalculateMod10(digits.ToString()) + '0');
                checkDigit += c1;
                // The second digit is taken over the data plus the first check digit, so the order
                // matters. For the Mod1010 setting, "12" gives 4 and then "124" gives 2.
                if (_checkDigit == MsiPlesseyCheckDigit.Mod1010)
                {
                    char c2 = (char)(CalculateMod10(digits+c1.ToString()) + '0');
                    checkDigit += c2;
                }
            }
            SymbolData().AppendText(_checkDigit != MsiPlesseyCheckDigit.None, checkDigit, this._showCheckDigit);
        }

        protected override string Encode()
		{
			// The start is a 1 bit; the stop is a narrow bar, a wide space and a narrow bar.
			StringBuilder barCodeString = new StringBuilder("wn");
            List<int> codes = (_checkDigit == MsiPlesseyCheckDigit.None) ?
                SymbolData().GetCodes() : SymbolData().GetExtendedCodes();

            foreach (int i in codes)
            {
                barCodeString.Append(lookupTable[i - '0']);
            }

            barCodeString.Append("nwn");
            return barCodeString.ToString();
		}

        static int CalculateMod10(string barcodeString)
        {
            int sum = 0;
            int i = 0;
            // Starting from the rightmost character, even positions are doubled and their two
            // decimal digits summed. For example, 7 gives 14 and adds 1 + 4 = 5. Odd positions are
            // added as they are.
            foreach (char c in ValueHelper.Reverse(barcodeString))
            {
                int intValue = ValueHelper.DigitValue(c);
                if (ValueHelper.IsEven(i))
                {
                    intValue *= 2;
                    sum += intValue / 10 + intValue % 10;
                }
                else
                {
                    sum += intValue;
                }
                i++;
            }
            // The outer % 10 makes a sum that is a multiple of 10 give 0 instead of 10.
            return (10 - (sum % 10)) % 10;
        }
    }
}
