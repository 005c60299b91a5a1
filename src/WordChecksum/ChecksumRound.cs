/*
 * Builds a Code39Barcode pattern string in two stages. Each data value is first swapped for a
 * string from a lookup table indexed by that value, and the joined strings are what the symbol
 * finally draws. PrepareData expands the values, computes a check character over the expanded text
 * and stores it through AppendSymbol along with the add and show flags. Encode expands the same
 * values again, reads that stored check character back from the end of the extended codes, and
 * wraps every expanded character's pattern between two '*' patterns. Encode therefore depends on
 * PrepareData having run first, and both depend on the values being valid table indexes.
 */
namespace WordChecksum
{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Code39BarcodeGeneration;
    using ResourceStrings;
    using BarcodeConfiguration;
    using Utilities;

    /// <summary>
    /// Holds no instance state of its own; the data values, extended codes and check-digit flags
    /// are all reached through SymbolData() and the base class's getters.
    /// </summary>
    internal class ChecksumRound : Code39Barcode
    {
        /// <summary>
        /// One string per data value, with the array index equal to the value; it is filled once by
        /// the static constructor, never reassigned, and read by every expansion in PrepareData and
        /// Encode.
        /// </summary>
        private static readonly string[] FullAsciiPatterns;

        /// <summary>
        /// Only forwards the image to the base constructor; nothing else is set up here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChecksumRound(BarcodeImage image): base(image)
        {
        }

        /// <summary>
        /// Rejects the data unless every value is ASCII. PrepareData and Encode index
        /// FullAsciiPatterns by value and rely on this check having passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool CheckValidity()
        {
            return ValueHelper.AllAscii(this.SymbolData().GetCodes());
        }

        /// <summary>
        /// The check character is computed over the expanded text, not over the raw values. For
        /// example, values [3, 7] give FullAsciiPatterns[3] + FullAsciiPatterns[7], and every
        /// character of that joined text adds to the sum in CalculateCheckCharacter. An empty code
        /// list gives empty text, a sum of 0, and so the character at position 0 of string 5918.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PrepareData()
        {
           var encoded = new System.Text.StringBuilder();
            foreach (var value in this.SymbolData().GetCodes())
            {
                encoded.Append(this.GetFullAsciiPattern(value));
            }
            var checkCharacter = this.CalculateCheckCharacter(encoded.ToString());
            // The check character is stored whether or not it is added or shown. The two flags
            // decide only whether Encode includes it and whether it is displayed.
            this.SymbolData().AppendSymbol(this.GetAddCheckDigit(), checkCharacter, this.GetShowCheckDigit());
        }

        /// <summary>
        /// Output order is the '*' pattern, string 5816, then for each expanded character its
        /// pattern followed by string 5822, and finally the '*' pattern again. For values expanding
        /// to "AB", the result is pattern('*') + s5816 + pattern('A') + s5822 + pattern('B') +
        /// s5822 + pattern('*'), so the last character is also followed by s5822 before the closing
        /// pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string Encode()
        {
            StringBuilder pattern = new StringBuilder();
            // The same '*' pattern opens and closes the symbol (see the final append before the
            // return).
            pattern.Append(Code39Barcode.GetCharacterPattern('*'));
            pattern.Append(ResourceStrings.StringTable.GetString(5816));
            // The data values are expanded as in PrepareData. The check character, the last of
            // the extended codes, is already a standard symbol, so it is appended unexpanded.
            List<int> values = this.SymbolData().GetCodes();
            StringBuilder encoded = new StringBuilder();
            foreach (int value in values)
            {
                encoded.Append(this.GetFullAsciiPattern(value));
            }
            // The add flag is read again here. When it is off, the stored check character is left
            // out of the drawn pattern. When it is on, the extended codes must hold at least one
            // entry, or Count - 1 becomes -1 and the index is out of range.
            if (this.GetAddCheckDigit())
                encoded.Append((char)this.SymbolData().GetExtendedCodes()[this.SymbolData().GetExtendedCodes().Count - 1]);
            // Expanded characters, not original values, become symbol characters, so a single data
            // value whose table string is several characters long produces several patterns.
            for (int i = 0; i < encoded.Length; i++)
            {
                pattern.Append(Code39Barcode.GetCharacterPattern(encoded[i]));
                pattern.Append(ResourceStrings.StringTable.GetString(5822));
            }
            pattern.Append(Code39Barcode.GetCharacterPattern('*'));
            return pattern.ToString();
        }

        /// <summary>
        /// A direct array lookup with no range check of its own. A negative value or one at or past
        /// the table length throws IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetFullAsciiPattern(int value)
        {
            return ChecksumRound.FullAsciiPatterns[value];
        }

        /// <summary>
        /// Adds up the position of each character of the text within string 5828, reduces the sum
        /// modulo 43, and returns the character at that position of string 5918. For example,
        /// characters at positions 10, 20 and 25 sum to 55; 55 % 43 = 12, so character 12 of string
        /// 5918 is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private char CalculateCheckCharacter(string text)
        {
           var sum = 0;
            foreach (var character in text)
            {
                sum += StringTable.GetString(5828).IndexOf(character);
            }
            // For a non-negative sum this leaves an index from 0 to 42, so string 5918 must hold
            // at least 43 characters for the lookup below to stay in range.
            sum %= 43;
            return StringTable.GetString(5918)[sum];
        }

        /// <summary>
        /// Runs once, before the class is first used, and fills the table in value order: the first
        /// entry serves value 0, the next value 1, and so on. Removing or reordering an entry would
        /// shift every later value onto another value's string and change both the drawn pattern
        /// and the check character.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ChecksumRound()
        {
            ChecksumRound.FullAsciiPatterns = new string[]
                {
                    ResourceStrings.StringTable.GetString(6008),
                    ResourceStrings.StringTable.GetString(6016),
                    ResourceStrings.StringTable.GetString(6024),
                    ResourceStrings.StringTable.GetString(6032),
                    ResourceStrings.StringTable.GetString(6040),
                    ResourceStrings.StringTable.GetString(6048),
                    ResourceStrings.StringTable.GetString(6056),
                    ResourceStrings.StringTable.GetString(6064),
                    ResourceStrings.StringTable.GetString(6072),
                    ResourceStrings.StringTable.GetString(6080),
                    ResourceStrings.StringTable.GetString(6088),
                    ResourceStrings.StringTable.GetString(6096),
                    ResourceStrings.StringTable.GetString(6104),
                    ResourceStrings.StringTable.GetString(6112),
                    ResourceStrings.StringTable.GetString(6120),
                    ResourceStrings.StringTable.GetString(6128),
                    ResourceStrings.StringTable.GetString(6136),
                    ResourceStrings.StringTable.GetString(6144),
                    ResourceStrings.StringTable.GetString(6152),
                    ResourceStrings.StringTable.GetString(6160),
                    ResourceStrings.StringTable.GetString(6168),
                    ResourceStrings.StringTable.GetString(6176),
                    ResourceStrings.StringTable.GetString(6184),
                    ResourceStrings.StringTable.GetString(6192),
                    ResourceStrings.StringTable.GetString(6200),
                    ResourceStrings.StringTable.GetString(6208),
                    ResourceStrings.StringTable.GetString(6216),
                    ResourceStrings.StringTable.GetString(6224),
                    ResourceStrings.StringTable.GetString(6232),
                    ResourceStrings.StringTable.GetString(6240),
                    ResourceStrings.StringTable.GetString(6248),
                    ResourceStrings.StringTable.GetString(6256),
                    ResourceStrings.StringTable.GetString(6264),
                    ResourceStrings.StringTable.GetString(6270),
                    ResourceStrings.StringTable.GetString(6278),
                    ResourceStrings.StringTable.GetString(6286),
                    ResourceStrings.StringTable.GetString(6294),
                    ResourceStrings.StringTable.GetString(6302),
                    ResourceStrings.StringTable.GetString(6310),
                    ResourceStrings.StringTable.GetString(6318),
                    ResourceStrings.StringTable.GetString(6326),
                    ResourceStrings.StringTable.GetString(6334),
                    ResourceStrings.StringTable.GetString(6342),
                    ResourceStrings.StringTable.GetString(6350),
                    ResourceStrings.StringTable.GetString(6358),
                    ResourceStrings.StringTable.GetString(6366),
                    ResourceStrings.StringTable.GetString(6372),
                    ResourceStrings.StringTable.GetString(6378),
                    ResourceStrings.StringTable.GetString(6386),
                    ResourceStrings.StringTable.GetString(6392),
                    ResourceStrings.StringTable.GetString(6398),
                    ResourceStrings.StringTable.GetString(6404),
                    ResourceStrings.StringTable.GetString(6410),
                    ResourceStrings.StringTable.GetString(6416),
                    ResourceStrings.StringTable.GetString(6422),
                    ResourceStrings.StringTable.GetString(6428),
                    ResourceStrings.StringTable.GetString(6434),
                    ResourceStrings.StringTable.GetString(6440),
                    ResourceStrings.StringTable.GetString(6446),
                    ResourceStrings.StringTable.GetString(6454),
                    ResourceStrings.StringTable.GetString(6462),
                    ResourceStrings.StringTable.GetString(6470),
                    ResourceStrings.StringTable.GetString(6478),
                    ResourceStrings.StringTable.GetString(6486),
                    ResourceStrings.StringTable.GetString(6494),
                    ResourceStrings.StringTable.GetString(6502),
                    ResourceStrings.StringTable.GetString(6508),
                    ResourceStrings.StringTable.GetString(6514),
                    ResourceStrings.StringTable.GetString(6520),
                    ResourceStrings.StringTable.GetString(6526),
                    ResourceStrings.StringTable.GetString(6532),
                    ResourceStrings.StringTable.GetString(6538),
                    ResourceStrings.StringTable.GetString(6544),
                    ResourceStrings.StringTable.GetString(6550),
                    ResourceStrings.StringTable.GetString(6556),
                    ResourceStrings.StringTable.GetString(6562),
                    ResourceStrings.StringTable.GetString(6568),
                    ResourceStrings.StringTable.GetString(6574),
                    ResourceStrings.StringTable.GetString(6580),
                    ResourceStrings.StringTable.GetString(6586),
                    ResourceStrings.StringTable.GetString(6592),
                    ResourceStrings.StringTable.GetString(6598),
                    ResourceStrings.StringTable.GetString(6604),
                    ResourceStrings.StringTable.GetString(6610),
                    ResourceStrings.StringTable.GetString(6616),
                    ResourceStrings.StringTable.GetString(6622),
                    ResourceStrings.StringTable.GetString(6628),
                    ResourceStrings.StringTable.GetString(6634),
                    ResourceStrings.StringTable.GetString(6640),
                    ResourceStrings.StringTable.GetString(6646),
                    ResourceStrings.StringTable.GetString(6652),
                    ResourceStrings.StringTable.GetString(6658),
                    ResourceStrings.StringTable.GetString(6666),
                    ResourceStrings.StringTable.GetString(6674),
                    ResourceStrings.StringTable.GetString(6682),
                    ResourceStrings.StringTable.GetString(6690),
                    ResourceStrings.StringTable.GetString(6698),
                    ResourceStrings.StringTable.GetString(6706),
                    ResourceStrings.StringTable.GetString(6714),
                    ResourceStrings.StringTable.GetString(6722),
                    ResourceStrings.StringTable.GetString(6730),
                    ResourceStrings.StringTable.GetString(6738),
                    ResourceStrings.StringTable.GetString(6746),
                    ResourceStrings.StringTable.GetString(6754),
                    ResourceStrings.StringTable.GetString(6762),
                    ResourceStrings.StringTable.GetString(6770),
                    ResourceStrings.StringTable.GetString(6778),
                    ResourceStrings.StringTable.GetString(6786),
                    ResourceStrings.StringTable.GetString(6794),
                    ResourceStrings.StringTable.GetString(6802),
                    ResourceStrings.StringTable.GetString(6810),
                    ResourceStrings.StringTable.GetString(6818),
                    ResourceStrings.StringTable.GetString(6826),
                    ResourceStrings.StringTable.GetString(6834),
                    ResourceStrings.StringTable.GetString(6842),
                    ResourceStrings.StringTable.GetString(6850),
                    ResourceStrings.StringTable.GetString(6858),
                    ResourceStrings.StringTable.GetString(6866),
                    ResourceStrings.StringTable.GetString(6874),
                    ResourceStrings.StringTable.GetString(6882),
                    ResourceStrings.StringTable.GetString(6890),
                    ResourceStrings.StringTable.GetString(6898),
                    ResourceStrings.StringTable.GetString(6906),
                    ResourceStrings.StringTable.GetString(6914),
                    ResourceStrings.StringTable.GetString(6922),
                    ResourceStrings.StringTable.GetString(6930),
                    ResourceStrings.StringTable.GetString(6938),
                    ResourceStrings.StringTable.GetString(6946)
                };
        }
    }
}
