#region Using Directives
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using RenlaLia.Web;
#endregion

namespace App.Barcodes
{
    internal partial class Code128Encoder : LinearBarcodeRendering.UniformWidthBarcodeRenderer
    {
        #region Fields

        /// <summary>
        /// Array mapping the Code128 symbol values 0 to 106 to their element widths: six digits
        /// (bar, space, bar, space, bar, space) for each symbol, seven for the stop
        /// </summary>
        protected static readonly string[] Patterns =
        {
            "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
            "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
            "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
            "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
            "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
            "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
            "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
            "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
            "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
            "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
            "114131", "311141", "411131", "211412", "211214", "211232", "2331112"
        };

        /// <summary>
        /// 1001 lies outside the character range, so it never collides with a digit code.
        /// </summary>
        protected const int Fnc1 = 1001;

        /// <summary>
        /// The subset to encode the data
        /// </summary>
        protected Code128Subset TheSubset { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="barcode">The barcode image object that stores all properties for the barcode</param>
        public Code128Encoder(BarcodeConfiguration.BarcodeImage barcode)
            : base(barcode)
        {
            // The subset is read once here. Changing the option afterwards does not affect this
            // instance.
            TheSubset = barcode.Options.Code128Subset;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the data according to the current subset
        /// </summary>
        /// <returns>Returns true if the data is valid and false otherwise</returns>
        protected override bool CheckValidity()
        {
            // Validation uses the same subset switch as encoding, so both agree on which
            // characters are accepted.
            switch (TheSubset)
            {
                case Code128Subset.Auto:
                    return IsValidAuto(SymbolData().GetCodes());
                case Code128Subset.SubsetA:
                    return IsValidSubsetA(SymbolData().GetCodes());
                case Code128Subset.SubsetB:
                    return IsValidSubsetB(SymbolData().GetCodes());
                case Code128Subset.SubsetC:
                    return IsValidSubsetC(SymbolData().GetCodes());
                default:
                    // Only the four known subsets are handled, and any other enum value fails
                    // here.
                    throw new InvalidEnumArgumentException(@"Internal error");
            }
        }

        /// <summary>
        /// Encodes the data
        /// </summary>
        /// <returns>Returns the encoded data</returns>
        protected override string Encode()
        {
            var encodedString = new StringBuilder();
            string encodedValues;


            switch (TheSubset)
            {
                case Code128Subset.Auto:
                    encodedValues = EncodeAuto(SymbolData().GetCodes());
                    break;
                case Code128Subset.SubsetA:
                    encodedValues = EncodeSubsetA(SymbolData().GetCodes());
                    break;
                case Code128Subset.SubsetB:
                    encodedValues = EncodeSubsetB(SymbolData().GetCodes());
                    break;
                case Code128Subset.SubsetC:
                    encodedValues = EncodeSubsetC(SymbolData().GetCodes());
                    break;
                default:
                    throw new InvalidEnumArgumentException("Internal error");
            }

            foreach (var t in encodedValues)
            {
                // Each symbol value from 0 to 106 picks its element widths here, so Patterns must
                // keep exactly that order. A value outside 0 to 106 throws
                // IndexOutOfRangeException.
                encodedString.Append(Patterns[t]);
            }

            return encodedString.ToString();
        }
        #endregion

        #region Validation functions
        /// <summary>
        /// Checks if the data can be encoded with automatic subset switching
        /// </summary>
        /// <param name="input">The list to check</param>
        /// <returns>Returns true if the data can be encoded and false otherwise</returns>
        private static bool IsValidAuto(IEnumerable<int> input)
        {
            foreach (var value in input)
            {
                //Only handle chars in the range 0-127
                if (value is >= 0 and <= 127)
                    continue;

                //Okay for FNC chars
                if (value is Fnc1 or 1002 or 1003 or 1004)
                    continue;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the data matches Code128 Subset A
        /// </summary>
        /// <param name="input">The list to check</param>
        /// <returns>Returns true if the data matches the subset and false otherwise</returns>
        private static bool IsValidSubsetA(IEnumerable<int> input)
        {
            foreach (var value in input)
            {
                //Only handle chars in the range 0-95
                if (value is >= 0 and <= 95)
                    continue;

                //Okay for FNC chars
                if (value is Fnc1 or 1002 or 1003 or 1004)
                    continue;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the data matches Code128 Subset B
        /// </summary>
        /// <param name="input">The list to check</param>
        /// <returns>Returns true if the data matches the subset and false otherwise</returns>
        private static bool IsValidSubsetB(IEnumerable<int> input)
        {
            foreach (var value in input)
            {
                //Only handle chars in the range 32-127
                if (value is >= 32 and <= 127)
                    continue;

                //Okay for FNC chars
                if (value is Fnc1 or 1002 or 1003 or 1004)
                    continue;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the data matches Code128 Subset C
        /// </summary>
        /// <param name="input">The list to check</param>
        /// <returns>Returns true if the data matches the subset and false otherwise</returns>
        private static bool IsValidSubsetC(IEnumerable<int> input)
        {
            var numCount = 0;
            foreach (var value in input)
            {
                if (value is >= 48 and <= 57)
                {
                    numCount++;
                }
                else if (value == Fnc1)
                {
                    // Each FNC1 must close a run with an even number of digits. The count then
                    // restarts for the next run.
                    if ((numCount % 2) != 0)
                        return false;
                    numCount = 0;
                }
                else
                    return false;
            }
            // A trailing odd digit cannot form a pair, so the data is rejected.
            return (numCount % 2) == 0;
        }
        #endregion

        #region Encoding functions
        /// <summary>
        /// Encodes the data in mode B
        /// </summary>
        /// <param name="input">The list to encode</param>
        /// <returns>Returns the encoded data</returns>
        private static string EncodeSubsetB(IEnumerable<int> input)
        {
            var checkdigit = 104;     //Start value is 104 for Code128B
            var encodedData = new StringBuilder();

            // 'h', 'g', 'i' and 'j' are ASCII 104, 103, 105 and 106, which are the start B, start
            // A, start C and stop symbol values.
            encodedData.Append('h');      //Encoded start mode B char
            var digitCounter = 1;
            foreach (var listData in input)
            {
                var encodedValue = ToSubsetBChar(listData);
                encodedData.Append((char)encodedValue);
                // The start value counts with weight 1, and each data symbol is weighted by its
                // position starting at 1. For example "AB" gives (104 + 33*1 + 34*2) % 103 = 102.
                checkdigit += (encodedValue * digitCounter);
                digitCounter += 1;
            }

            checkdigit %= 103;
            encodedData.Append((char)checkdigit);
            encodedData.Append('j');      //Encoded stop char

            return encodedData.ToString();
        }

        /// <summary>
        /// Encodes the data in mode A
        /// </summary>
        /// <param name="input">The list to encode</param>
        /// <returns>Returns the encoded data</returns>
        private static string EncodeSubsetA(IEnumerable<int> input)
        {
            var checkdigit = 103;     //Start value is 103 for Code128A
            var encodedData = new StringBuilder();

            encodedData.Append('g');      //Encoded start mode A char
            var digitCounter = 1;
            foreach (var listData in input)
            {
                var encodedValue = ToSubsetAChar(listData);
                encodedData.Append((char)encodedValue);
                // The weights follow the same rule as in subset B, starting from the subset A
                // start value of 103.
                checkdigit += (encodedValue * digitCounter);
                digitCounter += 1;
            }

            checkdigit %= 103;
            encodedData.Append((char)checkdigit);
            encodedData.Append('j');      //Encoded stop char

            return encodedData.ToString();
        }

        /// <summary>
        /// Encodes the data in mode C
        /// </summary>
        /// <param name="input">The list to encode</param>
        /// <returns>Returns the encoded data</returns>
        private static string EncodeSubsetC(List<int> input)
        {
            var checkdigit = 105;     //Start value is 105 for Code128C

            var encodedData = new StringBuilder();
            encodedData.Append('i');      //Encoded start mode C char

            var inputCount = input.Count;
            var digitCounter = 1;
            var value = 0;
            var first = true;
            var addToData = false;
            for (var i = 0; i < inputCount; i++)
            {
                if (first)
                {
                    if (input[i] == Fnc1)
                    {
                        // An FNC1 is written on its own and does not take part in a pair.
                        value = Fnc1;
                        addToData = true;
                    }
                    else
                    {
                        // The first digit of a pair is held as its tens value, and the symbol is
                        // written only after the second digit arrives. For example "1234" gives 12
                        // and 34, and the check is (105 + 12*1 + 34*2) % 103 = 82.
                        value = Utilities.ValueHelper.DigitValue((char)input[i]) * 10;
                    }
                    first = false;
                }
                else
                {
                    value += Utilities.ValueHelper.DigitValue((char)input[i]);
                    addToData = true;
                }

                if (!addToData) continue;
                var encodedValue = ToSubsetCChar(value);

                encodedData.Append((char)encodedValue);
                checkdigit += (encodedValue * digitCounter);
                digitCounter += 1;
                addToData = false;
                first = true;
            }

            checkdigit %= 103;
            encodedData.Append((char)checkdigit);
            encodedData.Append('j');      //Encoded stop char

            return encodedData.ToString();
        }

        /// <summary>
        /// Encodes the data using shifting between mode A, B and C
        /// </summary>
        /// <param name="input">The list to encode</param>
        /// <returns>Returns the encoded data</returns>
        protected static string EncodeAuto(List<int> input)
        {
            var encodedBarcode = new StringBuilder();
            // The first mode is chosen from the whole input, and the matching start symbol opens
            // the output.
            var currentMode = DetermineMode(input);

            switch (currentMode)
            {
                case CodeSetMode.CodeA:
                    encodedBarcode.Append('g');
                    break;
                case CodeSetMode.CodeB:
                    encodedBarcode.Append('h');
                    break;
                case CodeSetMode.CodeC:
                    encodedBarcode.Append('i');
                    break;
            }

            for (var i = 0; i < input.Count;)
            {
                // Each pass looks only at the input that is not yet consumed. Every branch either
                // advances i or changes the mode, so the loop keeps making progress.
                var subList = input.GetRange(i, input.Count - i);
                switch (currentMode)
                {
                    case CodeSetMode.CodeC:
                        var lengthC = CountSubsetCChars(subList); // Get the number of numeric input and FNC1 chars
                        var newI = 0;
                        for (var j = 0; j < lengthC; j++)
                        {
                            if (subList[j] == Fnc1)
                            {
                                encodedBarcode.Append(ToSubsetCChar(Fnc1));
                                newI += 1;
                            }
                            else if (j + 1 < lengthC)
                            {
                                // Two ASCII digits form one subset C value. For example '4' (52)
                                // and '7' (55) give (4 * 10) + 7 = 47.
                                var value = (subList[j] - 48) * 10 + (subList[j + 1] - 48);
                                encodedBarcode.Append(ToSubsetCChar(value));
                                j += 1;
                                newI += 2; //1 for FNC and 2 for a pair of numeric input
                            }
                        }

                        i += newI;

                        // This branch runs when an odd digit is left over. For example "123a"
                        // gives lengthC = 3 but only the pair 12 is written, so newI = 2. The
                        // remaining "3a" is then handed back to DetermineMode.
                        if (newI != lengthC && i < input.Count)
                        {
                            currentMode = DetermineMode(input.GetRange(i, input.Count - i));
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                        }
                        else if (i < input.Count && lengthC == 0)
                        {
                            currentMode = DetermineMode(input.GetRange(i, input.Count - i));
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                        }

                        break;
                    case CodeSetMode.CodeA:
                        var numberCountA = CountLeadingDigits(subList);
                        var isEven = numberCountA % 2 == 0;

                        // Four or more digits are worth a switch to C. The digits are not consumed
                        // here, so the next pass encodes them in C.
                        if (numberCountA >= 4 && isEven)
                        {
                            currentMode = CodeSetMode.CodeC;
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                        }
                        else if (numberCountA >= 5 && !isEven)
                        {
                            encodedBarcode.Append(ToSubsetAChar(subList[0]));
                            currentMode = CodeSetMode.CodeC;
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                            i++;
                        }
                        else if (CountLeadingLowercaseChars(subList) == 1)
                        {
                            encodedBarcode.Append('b');   //Shift to mode B
                            encodedBarcode.Append(ToSubsetBChar(subList[0]));
                            i++;
                        }
                        else if (CountLeadingLowercaseChars(subList) > 1)
                        {
                            currentMode = CodeSetMode.CodeB;
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                        }
                        else
                        {
                            encodedBarcode.Append(ToSubsetAChar(subList[0]));
                            i++;
                        }

                        break;
                    case CodeSetMode.CodeB:
                        var numberCountB = CountLeadingDigits(subList);
                        var isEvenB = numberCountB % 2 == 0;

                        if (numberCountB >= 4 && isEvenB)
                        {
                            currentMode = CodeSetMode.CodeC;
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                        }
                        else if (numberCountB >= 5 && !isEvenB)
                        {
                            encodedBarcode.Append(ToSubsetBChar(subList[0]));
                            currentMode = CodeSetMode.CodeC;
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                            i++;
                        }
                        else if (CountLeadingControlChars(subList) == 1)
                        {
                            encodedBarcode.Append('b');   //Shift to mode A
                            encodedBarcode.Append(ToSubsetAChar(subList[0]));
                            i++;
                        }
                        else if (CountLeadingControlChars(subList) > 1)
                        {
                            currentMode = CodeSetMode.CodeA;
                            encodedBarcode.Append(GetModeSwitchChar(currentMode));
                        }
                        else
                        {
                            encodedBarcode.Append(ToSubsetBChar(subList[0]));
                            i++;
                        }

                        break;
                }
            }
            //Now calculate checksum
            var encodedBarcodeCheckSum = 0;
            // The start symbol sits at index 0 and takes weight 1. After that, each symbol takes
            // its index in the buffer as its weight.
            for (var i = 0; i < encodedBarcode.Length; i++)
            {
                var j = (i == 0) ? 1 : i;
                encodedBarcodeCheckSum += encodedBarcode[i] * j;
            }

            // The check value always falls in 0 to 102, so it maps to an ordinary symbol.
            encodedBarcodeCheckSum %= 103;
            encodedBarcode.Append((char)encodedBarcodeCheckSum);
            encodedBarcode.Append('j');      //Stop char
            return encodedBarcode.ToString();
        }
        #endregion

        #region Helper Functions for shifting
        /// <summary>
        /// Counts the numeric characters at the start of the list, an FNC1 at an even position counting as two
        /// </summary>
        /// <param name="input">The list to put together</param>
        /// <returns>Returns the number of numeric characters</returns>
        private static int CountNumericChars(List<int> input)
        {
            var numCount = 0;
            for (var i = 0; i < input.Count; i++)
            {
                var value = input[i];
                if (value is >= 48 and <= 57)
                {
                    numCount += 1;
                }
                else if (value == Fnc1)
                {
                    // An FNC1 at an even index counts as two, so it weighs like a digit pair. For
                    // example [FNC1, '1', '2'] gives 4, while an FNC1 at an odd index ends the
                    // count.
                    if ((i % 2) == 0)
                        numCount += 2;
                    else
                    {
                        return numCount;
                    }
                }
                else
                {
                    return numCount;
                }
            }
            return numCount;
        }

        /// <summary>
        /// Counts if the number of numeric character starting from the input until the first non numeric char
        /// </summary>
        /// <param name="input">The list to count</param>
        /// <returns>Returns the number of numeric characters.</returns>
        private static int CountSubsetCChars(IEnumerable<int> input)
        {
            // FNC1 chars are counted as well when they follow a pair of numbers.
            var refNumCount = 0;
            var numCount = 0;
            foreach (var inputValue in input)
            {
                if (inputValue is >= 48 and <= 57)
                {
                    refNumCount += 1;
                    numCount += 1;
                }
                else if (inputValue == Fnc1)
                {
                    // FNC1 is counted only after a whole number of digit pairs. For example "12",
                    // FNC1, "34" gives 5, while "1", FNC1 stops at 1.
                    if ((numCount % 2) == 0)   // FNC1 needs pair of numbers otherwise stop
                    {
                        refNumCount += 1;
                        numCount = 0;
                    }
                    else
                    {
                        return refNumCount;
                    }
                }
                else
                {
                    return refNumCount;
                }
            }
            return refNumCount;
        }

        /// <summary>
        /// Determines if the next part of the data should use Mode A, B or C
        /// </summary>
        /// <param name="input">The list to count</param>
        /// <returns>Returns the mode to go to</returns>
        private static CodeSetMode DetermineMode(List<int> input)
        {
            //Count the number of numeric chars
            var numberPairs = CountNumericChars(input);
            // C is chosen for exactly two leading digits or for four or more. Counts of 0, 1 and 3
            // fall through to the A/B test below.
            if (numberPairs == 2)
            {
                return CodeSetMode.CodeC;
            }
            if (numberPairs >= 4)
            {
                return CodeSetMode.CodeC;
            }

            // A control character that appears before any lowercase character selects A. Once a
            // lowercase character has been seen, the rest of the input never forces A, and empty
            // input ends in B.
            var inModeB = false;
            foreach (var value in input)
            {
                //Check if value is within Code128B alphabet range
                if (IsLowercaseChar(value))
                {
                    inModeB = true;
                }

                //Check if char is not in Code128A alphabet
                if (inModeB || !IsControlChar(value)) continue;

                //Char is not in Code128B alphabet
                return CodeSetMode.CodeA;
            }

            //At this point we should use mode B
            return CodeSetMode.CodeB;
        }

        /// <summary>
        /// Returns the appropriate char for the given mode value
        /// </summary>
        /// <param name="value">The mode to switch to</param>
        /// <returns>Returns the char of the mode</returns>
        private static char GetModeSwitchChar(CodeSetMode value)
        {
            // The cast chars are the ASCII codes of the symbol values: 'e' is 101, 'd' is 100 and
            // 'c' is 99.
            switch (value)
            {
                case CodeSetMode.CodeA:
                    return 'e';
                case CodeSetMode.CodeB:
                    return 'd';
                case CodeSetMode.CodeC:
                    return 'c';
            }

            throw new ArgumentException(@"Internal error: Unknown shifting mode");
        }
        #endregion

        #region Helper functions for converting chars to encoded chars
        /// <summary>
        /// Maps a value to the encoded char for mode A
        /// </summary>
        /// <param name="a">The char to encode</param>
        /// <returns>Returns the encoded char for mode A</returns>
        private static char ToSubsetAChar(int a)
        {
            // Printable characters 32 to 95 map to values 0 to 63. For example 'A' (65) becomes
            // 33.
            if (a is >= 32 and <= 95)
            {
                return (char)(a - 32);
            }
            // Control characters 0 to 31 map to values 64 to 95. For example 0 becomes 64.
            if (a is >= 0 and <= 31)
            {
                return (char)(a + 64);
            }
            if (a == Fnc1)
            {
                return 'f';
            }
            if (a == 1002) //Constants.CODE128_FNC3
            {
                return 'a';
            }
            if (a == 1003) //Constants.CODE128_FNC2
            {
                return '`';
            }
            if (a == 1004) //Constants.CODE128_FNC4
            {
                return 'e';
            }

            throw new ArgumentException(@"Internal error");
        }

        /// <summary>
        /// Maps a value to the encoded char for mode B
        /// </summary>
        /// <param name="a">The char to encode</param>
        /// <returns>Returns the encoded char for mode B</returns>
        private static char ToSubsetBChar(int a)
        {
            // Characters 32 to 127 map to values 0 to 95, so lowercase letters fit only in this
            // subset.
            if (a is >= 32 and <= 127)
            {
                return (char)(a - 32);
            }
            if (a == Fnc1)
            {
                return 'f';
            }
            if (a == 1002) //Constants.CODE128_FNC3
            {
                return 'a';
            }
            if (a == 1003) //Constants.CODE128_FNC2
            {
                return '`';
            }
            if (a == 1004) //Constants.CODE128_FNC4
            {
                return 'd';
            }

            throw new ArgumentException(@"Internal error");
        }

        /// <summary>
        /// Maps a number from 0-99 to an encoded char for mode C.
        /// </summary>
        /// <param name="a">The number to encode</param>
        /// <returns>Returns the encoded char for a number</returns>
        private static char ToSubsetCChar(int a)
        {
            // A digit pair's value is its own symbol value. Anything other than 0 to 99 or FNC1
            // throws.
            if (a is >= 0 and <= 99)
            {
                return (char)a;
            }
            if (a == Fnc1)
            {
                return 'f';
            }

            throw new ArgumentException(@"Internal error");
        }
        #endregion

        #region Helper functions for validation
        /// <summary>
        /// Counts the number of control characters at the beginning of the input
        /// </summary>
        /// <param name="input">The list to count</param>
        /// <returns>Returns the number of control chars</returns>
        private static int CountLeadingControlChars(IEnumerable<int> input)
        {
            var numberCount = 0;
            foreach (var intInput in input)
            {
                if (IsControlChar(intInput))
                {
                    numberCount += 1;
                }
                else
                {
                    return numberCount;
                }
            }

            return numberCount;
        }

        /// <summary>
        /// Counts the number of the first lower case characters in the input.
        /// </summary>
        /// <param name="input">The list to count</param>
        /// <returns>Returns the number of lower case characters at the beginning of the list</returns>
        private static int CountLeadingLowercaseChars(IEnumerable<int> input)
        {
            var numberCount = 0;
            foreach (var intInput in input)
            {
                if (IsLowercaseChar(intInput))
                {
                    numberCount += 1;
                }
                else
                {
                    return numberCount;
                }
            }
            return numberCount;
        }

        /// <summary>
        /// Counts the number of numeric characters in the list starting at the first
        /// </summary>
        /// <param name="input">The list to count</param>
        /// <returns>Returns the number of numeric chars</returns>
        private static int CountLeadingDigits(IEnumerable<int> input)
        {
            var numberCount = 0;
            foreach (var v in input)
            {
                if (v is >= 48 and <= 57)
                {
                    numberCount += 1;
                }
                else
                {
                    return numberCount;
                }
            }
            return numberCount;
        }

        /// <summary>
        /// Determines if a value is within the range of Code128 ControlChars
        /// </summary>
        /// <param name="a">the value to check for</param>
        /// <returns>Returns true if the value is in the range of Control chars</returns>
        private static bool IsControlChar(int a)
        {
            // Control characters are exactly the values that subset A holds and subset B does not.
            return a is >= 0 and <= 31;
        }

        /// <summary>
        /// Determines if a value is within the range of lowercase chars
        /// </summary>
        /// <param name="a">the value to check for</param>
        /// <returns>Returns true if the value is within the range of lower case chars</returns>
        private static bool IsLowercaseChar(int a)
        {
            // Values 96 to 127 are exactly the ones that subset B holds and subset A does not.
            return a is >= 96 and <= 127;
        }
        #endregion
    }
}
