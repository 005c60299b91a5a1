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
        /// Each digit takes twelve flags in four groups of three, and each group starts with 1. The
        /// table is indexed by character code minus '0'.
        /// </summary>
        static string[] lookupTable = new string[] {
        /* Digit 0 */   "100100100100",
        /* Digit 1 */   "100100100110",
        /* Digit 2 */   "100100110100",
        /* Digit 3 */   "100100110110",
        /* Digit 4 */   "100110100100",
        /* Digit 5 */   "100110100110",
        /* Digit 6 */   "100110110100",
        /* Digit 7 */   "100110110110",
        /* Digit 8 */   "110100100100",
        /* Digit 9 */   "110100100110"
};

        MsiPlesseyCheckDigit _checkDigit;
        bool _showCheckDigit;

        public MsiPlesseyGenerator(BarcodeConfiguration.BarcodeImage parent)
			: base(parent)
		{
            this.WideToNarrowRatio = 2.0;
            this._checkDigit = parent.Options().MsiPlesseyOptions.CheckDigit;
            this._showCheckDigit = parent.Options().MsiPlesseyOptions.ShowCheckDigit;
        }

		protected override bool CheckValidity()
		{
			return ValueHelper.ContainsAllChars(SymbolData().EncodeData(), "0123456789");
		}

		protected override void PrepareData()
		{
			// This rebuilds the digits as text, because EncodeData holds character codes and the
			// check calculation reads characters.
			StringBuilder test = new StringBuilder();
			foreach (int i in SymbolData().EncodeData())
				test.Append((char)i);
            string checkDigit = "";
            if (_checkDigit != MsiPlesseyCheckDigit.None)
            {
                char c1 = (char)(Calculate_Mod1010(test.ToString()) + '0');
                checkDigit += c1;
                // The second digit is taken over the data plus the first check digit, so the order
                // matters. For the Mod1010 setting, "12" gives 4 and then "124" gives 2.
                if (_checkDigit == MsiPlesseyCheckDigit.Mod1010)
                {
                    char c2 = (char)(Calculate_Mod1010(test+c1.ToString()) + '0');
                    checkDigit += c2;
                }
            }
            SymbolData().ReplaceTextCharactersFilter(_checkDigit != MsiPlesseyCheckDigit.None, checkDigit, this._showCheckDigit);
        }

        protected override string Encode()
		{
			// The lone "B" and "W" frame the digit patterns on either side.
			StringBuilder barCodeString = new StringBuilder("B");
            List<int> filter = (_checkDigit == MsiPlesseyCheckDigit.None) ?
                SymbolData().EncodeData() : SymbolData().DecodeDataFilter();

            foreach (int i in filter)
            {
                barCodeString.Append(lookupTable[i - '0']);
            }

            barCodeString.Append("W");
            return barCodeString.ToString();
		}

        static int Calculate_Mod1010(string barcodeString)
        {
            int sum = 0;
            int i = 0;
            string s = ValueHelper.Reverse(barcodeString);
            // Starting from the rightmost character, even positions are doubled and their two
            // decimal digits summed. For example, 7 gives 14 and adds 1 + 4 = 5. Odd positions are
            // added as they are.
            foreach (char c in s)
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
            int checkDigit = (10 - (sum % 10)) % 10;
            return checkDigit;
        }
    }
}
