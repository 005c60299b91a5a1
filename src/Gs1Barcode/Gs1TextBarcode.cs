/*
 * Builds a human-readable caption and a Code 128 bar pattern from the symbol's codes, which are
 * read as a run of key and value pairs found through ItemCatalog. CheckValidity runs the base
 * check and then BuildHumanReadableText, which walks the codes once and stores the caption in a
 * field. PrepareData passes that field to FillPlaceholders, so it depends on CheckValidity having
 * run first. Encode puts an FNC1 code in front, encodes in automatic subset mode and maps each
 * output character through Patterns.
 */
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;

using App.Models;
using ResourceStrings;
using RenlaLia.Web;
using App.Catalog;

namespace Gs1Barcode {
    class Gs1TextBarcode : App.Barcodes.Code128Encoder {
        string humanReadableText;
        /// <summary>
        /// Chooses the separator placed after each key's parentheses and between pairs; None gives
        /// an empty caption and skips parsing.
        /// </summary>
        Gs1TextFormat textFormat;
        public Gs1TextBarcode(BarcodeConfiguration.BarcodeImage image)
            : base(image) {
            TheSubset = Code128Subset.Auto;
            textFormat = image.Options.Gs1TextFormat;
        }
        protected override bool CheckValidity() {
            // Builds the human-readable text that PrepareData uses; data whose application
            // identifiers can't be read is rejected here.
            return base.CheckValidity() && BuildHumanReadableText();
        }
        protected override void PrepareData() {
            SymbolData().FillPlaceholders(humanReadableText);
        }
        private bool BuildHumanReadableText() {
            string separator = "";
            switch (textFormat) {
                case Gs1TextFormat.Parentheses:
                    separator = "";
                    break;
                case Gs1TextFormat.ParenthesesAndSpaces:
                    separator = " ";
                    break;
                case Gs1TextFormat.None:
                    humanReadableText = "";
                    return true;
            }
            string text = "";
            int n = SymbolData().GetCodes().Count;
            // The index is advanced only inside the body, by the key digits and then by the
            // value's length.
            for (int i = 0; i < n;) {
                // At least three codes must remain: two key digits plus at least one more.
                if (i + 2 >= n) {
                    return false; // corrupt/bad mask?
                }
                // Codes are read as character digits, so the codes '2' and '1' give the key 2*10+1
                // = 21.
                int key = (SymbolData().GetCodes()[i++] - '0') * 10 + SymbolData().GetCodes()[i++] - '0';
                BarcodeElement? item = ItemCatalog.FindItem(key);
                // The i + 1 < n guard keeps at least one code after a lengthened key.
                if (item == null && (i + 1 < n)) {
                    // try three digit key
                    key = key * 10 + SymbolData().GetCodes()[i++] - '0';
                    item = ItemCatalog.FindItem(key);
                }
                if (item == null && (i + 1 < n)) {
                    // no...try four digit key
                    key = key * 10 + SymbolData().GetCodes()[i++] - '0';
                    item = ItemCatalog.FindItem(key);
                }
                if (item == null) {
                    return false; // bad mask
                }
                int length = 0;
                if (!item.Value.IsVariableLength()) {
                    // if the code is fixed length
                    length = item.Value.Width() + item.Value.Offset();
                    // No bound check here, so a long fixed width can push i past n, which ends the
                    // loop.
                    i += length;
                } else {
                    // it's a variable length item...process until FNC1
                    for (; i < n && SymbolData().GetCodes()[i++] != Fnc1; length++)
                        ;
                }
                // The first pair gets no leading separator; each segment is a StringTable entry
                // cut to the key's padded-number length or the value length.
                if (string.IsNullOrEmpty(text))
                    text = text + "(" + StringTable.Get(9082).Substring(0, item.Value.PaddedNumber().Length) + ")" + separator + StringTable.Get(9292).Substring(0, length);
                else
                    // separator between keys
                    text = text + separator + "(" + StringTable.Get(9502).Substring(0, item.Value.PaddedNumber().Length) + ")" + separator + StringTable.Get(9712).Substring(0, length);
            }
            humanReadableText = text;
            return true;
        }
        protected override string Encode() {
            // the first number must always be the FNC1
            List<int> codes = new List<int>(SymbolData().GetCodes());
            // The FNC1 goes into a copy, so SymbolData's own code list is left unchanged.
            codes.Insert(0, Fnc1);
            string encoded = EncodeAuto(codes);

            StringBuilder pattern = new StringBuilder();
            foreach (char ch in encoded) {
                pattern.Append(Patterns[ch]);
            }
            return pattern.ToString();
        }
    }
}
