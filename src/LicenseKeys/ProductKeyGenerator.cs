/*
 * Turns a barcode image's symbol codes into one pattern string. Each code is mapped through a
 * 128-entry table to one or more intermediate characters. Two mod-47 check characters are then
 * appended, and every character is replaced by one of 47 bar patterns, placed between a fixed
 * leading and trailing string. CheckValidity limits codes to ASCII so the table lookup stays in
 * range. Both check characters come from one weighted-sum routine with different weight limits;
 * the second sum includes the first check character, so the two appends must stay in order.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using Utilities;

using StringTable = ResourceStrings.StringTable;

namespace LicenseKeys
{
    /// <summary>
    /// Adds only the validity rule and the encoding step to the base renderer; the constructor
    /// passes the image straight through.
    /// </summary>
    internal class ProductKeyGenerator : LinearBarcodeRendering.UniformWidthBarcodeRenderer
    {
        /// <summary>
        /// Holds 47 patterns, one for each position in the lookup string used in Encode and each
        /// possible check value, since sums are reduced modulo 47.
        /// </summary>
        private static readonly string[] BarPatterns = {
            StringTable.GetString(7380), StringTable.GetString(7396), StringTable.GetString(7412), StringTable.GetString(7428),
            StringTable.GetString(7444), StringTable.GetString(7460), StringTable.GetString(7476), StringTable.GetString(7492),
            StringTable.GetString(7508), StringTable.GetString(7524), StringTable.GetString(7540), StringTable.GetString(7556),
            StringTable.GetString(7572), StringTable.GetString(7588), StringTable.GetString(7604), StringTable.GetString(7620),
            StringTable.GetString(7636), StringTable.GetString(7652), StringTable.GetString(7668), StringTable.GetString(7684),
            StringTable.GetString(7700), StringTable.GetString(7716), StringTable.GetString(7732), StringTable.GetString(7748),
            StringTable.GetString(7764), StringTable.GetString(7780), StringTable.GetString(7796), StringTable.GetString(7812),
            StringTable.GetString(7828), StringTable.GetString(7844), StringTable.GetString(7860), StringTable.GetString(7876),
            StringTable.GetString(7892), StringTable.GetString(7908), StringTable.GetString(7924), StringTable.GetString(7940),
            StringTable.GetString(7956), StringTable.GetString(7972), StringTable.GetString(7988), StringTable.GetString(8004),
            StringTable.GetString(8020), StringTable.GetString(8036), StringTable.GetString(8052), StringTable.GetString(8068),
            StringTable.GetString(8084), StringTable.GetString(8100), StringTable.GetString(8116)};
        /// <summary>
        /// Has 128 entries, one per ASCII code. An entry may hold more than one character, so the
        /// intermediate text can be longer than the input.
        /// </summary>
        private static readonly string[] FullAsciiMap = {
            StringTable.GetString(8132), StringTable.GetString(8140), StringTable.GetString(8148), StringTable.GetString(8156),
            StringTable.GetString(8164), StringTable.GetString(8172), StringTable.GetString(8180), StringTable.GetString(8188),
            StringTable.GetString(8196), StringTable.GetString(8204), StringTable.GetString(8212), StringTable.GetString(8220),
            StringTable.GetString(8228), StringTable.GetString(8236), StringTable.GetString(8244), StringTable.GetString(8252),
            StringTable.GetString(8260), StringTable.GetString(8268), StringTable.GetString(8276), StringTable.GetString(8284),
            StringTable.GetString(8292), StringTable.GetString(8300), StringTable.GetString(8308), StringTable.GetString(8316),
            StringTable.GetString(8324), StringTable.GetString(8332), StringTable.GetString(8340), StringTable.GetString(8348),
            StringTable.GetString(8356), StringTable.GetString(8364), StringTable.GetString(8372), StringTable.GetString(8380),
            StringTable.GetString(8388), StringTable.GetString(8394), StringTable.GetString(8402), StringTable.GetString(8410),
            StringTable.GetString(8418), StringTable.GetString(8424), StringTable.GetString(8430), StringTable.GetString(8438),
            StringTable.GetString(8446), StringTable.GetString(8454), StringTable.GetString(8462), StringTable.GetString(8470),
            StringTable.GetString(8476), StringTable.GetString(8484), StringTable.GetString(8490), StringTable.GetString(8496),
            StringTable.GetString(8502), StringTable.GetString(8508), StringTable.GetString(8514), StringTable.GetString(8520),
            StringTable.GetString(8526), StringTable.GetString(8532), StringTable.GetString(8538), StringTable.GetString(8544),
            StringTable.GetString(8550), StringTable.GetString(8556), StringTable.GetString(8562), StringTable.GetString(8570),
            StringTable.GetString(8578), StringTable.GetString(8586), StringTable.GetString(8594), StringTable.GetString(8602),
            StringTable.GetString(8610), StringTable.GetString(8618), StringTable.GetString(8624), StringTable.GetString(8630),
            StringTable.GetString(8636), StringTable.GetString(8642), StringTable.GetString(8648), StringTable.GetString(8654),
            StringTable.GetString(8660), StringTable.GetString(8666), StringTable.GetString(8672), StringTable.GetString(8678),
            StringTable.GetString(8684), StringTable.GetString(8690), StringTable.GetString(8696), StringTable.GetString(8702),
            StringTable.GetString(8708), StringTable.GetString(8714), StringTable.GetString(8720), StringTable.GetString(8726),
            StringTable.GetString(8732), StringTable.GetString(8738), StringTable.GetString(8744), StringTable.GetString(8750),
            StringTable.GetString(8756), StringTable.GetString(8762), StringTable.GetString(8768), StringTable.GetString(8774),
            StringTable.GetString(8782), StringTable.GetString(8790), StringTable.GetString(8798), StringTable.GetString(8806),
            StringTable.GetString(8814), StringTable.GetString(8822), StringTable.GetString(8830), StringTable.GetString(8838),
            StringTable.GetString(8846), StringTable.GetString(8854), StringTable.GetString(8862), StringTable.GetString(8870),
            StringTable.GetString(8878), StringTable.GetString(8886), StringTable.GetString(8894), StringTable.GetString(8902),
            StringTable.GetString(8910), StringTable.GetString(8918), StringTable.GetString(8926), StringTable.GetString(8934),
            StringTable.GetString(8942), StringTable.GetString(8950), StringTable.GetString(8958), StringTable.GetString(8966),
            StringTable.GetString(8974), StringTable.GetString(8982), StringTable.GetString(8990), StringTable.GetString(8998),
            StringTable.GetString(9006), StringTable.GetString(9014), StringTable.GetString(9022), StringTable.GetString(9030),
            StringTable.GetString(9038), StringTable.GetString(9046), StringTable.GetString(9054), StringTable.GetString(9062)};

        /// <summary>
        /// Keeps no state of its own; all work reads the base class's SymbolData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public ProductKeyGenerator(BarcodeConfiguration.BarcodeImage barcode)
            : base(barcode)
        {
        }

        /// <returns>True if there is no error, false if otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] protected override bool CheckValidity()
        {
            // Only character codes accepted here can be used as indexes into the 128-entry
            // FullAsciiMap in Encode. That method depends on this check having passed first.
            return ValueHelper.AllAscii(SymbolData().GetCodes());
        }

        [MethodImpl(MethodImplOptions.NoInlining)] protected override string Encode()
        {
            // Collects the intermediate characters that both check digits and the bar lookup work
            // on.
            StringBuilder symbols = new StringBuilder();
            foreach (int code in SymbolData().GetCodes())
            {
                // Assumes CheckValidity has passed; a code of 128 or more would throw
                // IndexOutOfRangeException here.
                symbols.Append(FullAsciiMap[code]);
            }
            // The check value, 0 to 46, picks one character from a fixed string. That character is
            // appended before the second check, so it is weighted into it.
            symbols.Append(StringTable.GetString(6954)[FirstCheckDigit(symbols)]);
            // Runs over the text plus the first check character, so swapping this line with the
            // one above changes the result.
            symbols.Append(StringTable.GetString(7052)[SecondCheckDigit(symbols)]);

            // Starts the pattern with a fixed string before any symbol patterns.
            StringBuilder pattern = new StringBuilder(StringTable.GetString(7150));
            for (int i = 0; i < symbols.Length; i++)
            {
                // The character's position in the lookup string is its index into BarPatterns. The
                // same ordering also appears as the value table in CheckDigit.
                int index = StringTable.GetString(7166).IndexOf(symbols[i]);
                pattern.Append(BarPatterns[index]);
            }
            // Closes the pattern with a fixed trailing string after the last symbol, including
            // both check characters.
            pattern.Append(StringTable.GetString(7264));
            return pattern.ToString();
        }

        /// <summary>
        /// Calculate first check digit.
        /// </summary>
        /// <param name='text'>Text to check</param>
        [MethodImpl(MethodImplOptions.NoInlining)] private int FirstCheckDigit(StringBuilder text)
        {
            // A limit of 21 makes the weights cycle 1 to 20.
            return CheckDigit(text, 21);
        }

        /// <summary>
        /// Calculate second check digit.
        /// </summary>
        /// <param name='text'>Text to check</param>
        [MethodImpl(MethodImplOptions.NoInlining)] private int SecondCheckDigit(StringBuilder text)
        {
            // A limit of 16 makes the weights cycle 1 to 15.
            return CheckDigit(text, 16);
        }

        /// <summary>
        /// Calculate a check digit.
        /// </summary>
        /// <param name='text'>Text to check</param>
        [MethodImpl(MethodImplOptions.NoInlining)] private int CheckDigit(StringBuilder text, int weightLimit)
        {
            // Builds a weighted sum of character values read from the rightmost character
            // leftward.
            int sum = 0;
            int weight = 1;
            // Reversing gives the last character weight 1, the one before it weight 2, and so on.
            // For example, values 3 then 5 give 5*1 + 3*2 = 11.
            foreach (char c in ValueHelper.Reverse(text.ToString()))
            {
                // A character's value is its position in a fixed string.
                int value = StringTable.GetString(7282).IndexOf(c);
                sum = sum + (value * weight);
                weight++;
                // Resets the weight to 1 when it reaches the limit, so the limit itself is never
                // used. With limit 21, the 21st character from the right gets weight 1 again.
                if (weight == weightLimit)
                {
                    weight = 1;
                }
            }
            // Reduces the sum to 0 to 46; Encode uses this as a character index.
            return sum % 47;
        }
    }
}
