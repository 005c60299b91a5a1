/*
 * Turns the symbol's codes into a Code 11 wide/narrow element string, optionally adding one or two
 * modulo-11 check digits. The constructor copies the check-digit option and the display flag from
 * the image's Code 11 options. PrepareData computes the check digits and hands them to the symbol
 * data through AppendText. Encode then reads back either the plain or the extended codes, choosing
 * with the same None test, so both methods must see the same option value.
 */
namespace Code11Barcode {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Runtime.CompilerServices;
    using RenlaLia.Web;

    internal class Code11Generator : WideNarrowBarcodeRendering.WideNarrowBarcodeRenderer {
        /// <summary>
        /// Eleven element patterns, filled once by the static constructor and indexed by a
        /// character's position in a lookup string from the resource table.
        /// </summary>
        private static readonly string[] patterns;
        private bool showCheckDigit;
        private RenlaLia.Web.Code11CheckDigitOptions checkDigitOption;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private bool GetShowCheckDigit() {
            return this.showCheckDigit;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private void SetShowCheckDigit(bool value) {
            this.showCheckDigit = value;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private RenlaLia.Web.Code11CheckDigitOptions GetCheckDigitOption() {
            return this.checkDigitOption;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private void SetCheckDigitOption(RenlaLia.Web.Code11CheckDigitOptions value) {
            this.checkDigitOption = value;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Code11Generator(BarcodeConfiguration.BarcodeImage image) : 
                base(image) {
            // Wide elements are three times the width of narrow ones.
            this.WideToNarrowRatio = 3;
            this.SetCheckDigitOption(image.Options.Code11Options.CheckDigit);
            this.SetShowCheckDigit(image.Options.Code11Options.ShowCheckDigit);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override bool CheckValidity() {
            return Utilities.ValueHelper.ContainsAllChars(this.SymbolData().GetCodes(), ResourceStrings.StringTable.GetString(2210));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void PrepareData() {
            // Number of input codes before any check digit is added; the Automatic case below
            // depends on it.
            int count = this.SymbolData().GetCodes().Count;
            string text = "";
            // Rebuilds the input as a string, one char per code value, so ComputeCheckDigit can
            // weigh each character.
            foreach (int value in this.SymbolData().GetCodes()) {
                text += ((char)(value));
            }
            string checkDigits = "";
            // None means no check digits at all. The same test decides whether
            // AppendText and Encode include them.
            if (this.GetCheckDigitOption() != RenlaLia.Web.Code11CheckDigitOptions.None) {
                char firstCheckDigit = this.ComputeCheckDigit(text, 10);
                checkDigits += firstCheckDigit;
                // A second digit is added always for Two, and for Automatic only when there are
                // more than nine input codes: 10 codes give two digits, 9 give one. It weighs the
                // data plus the first check digit, with weights cycling up to 9 instead of 10.
                if ((((this.GetCheckDigitOption() == RenlaLia.Web.Code11CheckDigitOptions.Two) || 
                            ((count > 9) && 
                            (this.GetCheckDigitOption() == RenlaLia.Web.Code11CheckDigitOptions.Automatic))))) {
                    checkDigits += this.ComputeCheckDigit((text + firstCheckDigit), 9);
                }
            }
            // The first argument tells the symbol data whether check digits exist, and the last
            // decides whether they are shown in the text.
            this.SymbolData().AppendText((this.GetCheckDigitOption() != RenlaLia.Web.Code11CheckDigitOptions.None), checkDigits, this.GetShowCheckDigit());
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string Encode() {
            StringBuilder builder = new StringBuilder(ResourceStrings.StringTable.GetString(2236));
            builder.Append(ResourceStrings.StringTable.GetString(2250));
            // Uses the same None test as PrepareData: with check digits the extended codes are
            // encoded, otherwise the raw codes.
            List<int> values = ((this.GetCheckDigitOption() != RenlaLia.Web.Code11CheckDigitOptions.None) ? this.SymbolData().GetExtendedCodes() : this.SymbolData().GetCodes());
            foreach (int value in values) {
                // Each code's position in a resource lookup string selects its pattern, and a
                // separator string follows every character.
                builder.Append(Code11Generator.patterns[ResourceStrings.StringTable.GetString(2256).IndexOf(((char)(value)))]);
                builder.Append(ResourceStrings.StringTable.GetString(2282));
            }
            // A closing string ends the symbol after the last separator.
            builder.Append(ResourceStrings.StringTable.GetString(2288));
            return builder.ToString();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private char ComputeCheckDigit(string text, int maxWeight) {
            int length = text.Length;
            int sum = 0;
            int weight = 0;
            // Walks from the rightmost character with weights 1, 2, … maxWeight, then restarts at
            // 1. For 12 characters and maxWeight 10, the weights from the right are 1 to 10, then
            // 1, 2. Each character adds its position in a resource lookup string times its weight.
            for (int i = (length - 1); (i >= 0); i--) {
                weight += 1;
                sum += (ResourceStrings.StringTable.GetString(2302).IndexOf(text[i]) * weight);
                if ((weight == maxWeight)) {
                    weight = 0;
                }
            }
            // The remainder, 0 to 10, indexes the result string, so that string must hold at least
            // eleven characters.
            sum = (sum % 11);
            return ResourceStrings.StringTable.GetString(2328)[sum];
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Code11Generator() {
            // Eleven entries, one for each lookup position that Encode can use as an index.
            Code11Generator.patterns = new string[] {
                    ResourceStrings.StringTable.GetString(2354),
                    ResourceStrings.StringTable.GetString(2368),
                    ResourceStrings.StringTable.GetString(2382),
                    ResourceStrings.StringTable.GetString(2396),
                    ResourceStrings.StringTable.GetString(2410),
                    ResourceStrings.StringTable.GetString(2424),
                    ResourceStrings.StringTable.GetString(2438),
                    ResourceStrings.StringTable.GetString(2452),
                    ResourceStrings.StringTable.GetString(2466),
                    ResourceStrings.StringTable.GetString(2480),
                    ResourceStrings.StringTable.GetString(2494)};
        }
    }
}
