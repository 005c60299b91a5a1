/*
 * Static helpers for checking character codes and digit strings, comparing doubles within an
 * absolute tolerance of 1e-9, and converting lengths between inches, mils, pixels and points. The
 * conversions assume 96 pixels, 72 points and 1000 mils per inch.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal static class ValueHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void JoinIntegers(IEnumerable<int> array) {
            string text = "";
            foreach (int value in array) {
                text = string.Concat(text, value, ResourceStrings.StringTable.GetString(86));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void JoinDoubles(IEnumerable<double> array) {
            string text = "";
            foreach (double value in array) {
                text = string.Concat(text, value, ResourceStrings.StringTable.GetString(94));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsAllChars(IEnumerable<int> asciiValues, string allowed) {
            // An empty sequence gives true. Each code is cast to char before the search, and the
            // loop stops at the first code missing from allowed.
            foreach (int code in asciiValues) {
                if (allowed.IndexOf((char)code) < 0) {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AllAscii(IEnumerable<int> asciiValues) {
            // True for an empty sequence; false at the first code outside 0 to 127.
            foreach (int code in asciiValues) {
                if (!IsAsciiCode(code)) {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEven(int value) => value % 2 == 0;

        /// <summary>
        /// Testing for non-zero rather than for 1 keeps negatives correct: -3 % 2 is -1 in C#, and
        /// IsOdd(-3) is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsOdd(int value) => !(value % 2 == 0);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDigitsOnly(string value) {
            char current;
            string text = value;
            // Only '0' to '9' pass, so other Unicode digits are rejected. A null value throws at
            // text.Length before the final check.
            for (int index = 0; index < text.Length; index++) {
                current = text[index];
                if (current < '0' || current > '9') {
                    return false;
                }
            }
            // Reached only if every character was a digit. The empty string skips the loop, and
            // this check turns it into false.
            return !string.IsNullOrEmpty(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Reverse(string value) {
            // Reverses UTF-16 units, so "ab1" becomes "1ba".
            char[] chars = value.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AllDigitCodes(IEnumerable<int> input) {
            foreach (int code in input) {
                // 48 to 57 are the codes of '0' to '9'. Unlike IsDigitsOnly, an empty input gives
                // true.
                if (code < 48 || code > 57) {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DigitValue(char digit) {
            if (digit < '0' || digit > '9') {
                throw new ArgumentException(ResourceStrings.StringTable.GetString(102));
            }
            // Subtracting the code of '0' gives the digit: '7' is 55, and 55 - 48 = 7.
            return digit - 48;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAsciiCode(int code) => code >= 0 && code < 128;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsChar(int code, string text) => text.IndexOf((char)code) >= 0;

        /// <summary>
        /// The tolerance is absolute, not relative, and AreNearlyEqual below makes the same test.
        /// So 0.1 + 0.2 and 0.3 count as equal, while NaN is never equal to anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsApproximatelyEqual(double first, double second) => Math.Abs(first - second) < 1e-09;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AreNearlyEqual(double first, double second) => Math.Abs(first - second) < 1e-09;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsApproximatelyZero(double value) => Math.Abs(value) < 1e-09;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double InchesToPixels(double value) => value * 96d;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double PixelsToInches(double value) => value / 96d;

        /// <summary>
        /// For example, 10 mils is 0.01 inch, or 0.96 pixels, and PixelsToMils(1) gives about
        /// 10.42.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double MilsToPixels(double value) => value * 96d / 1000d;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double PixelsToMils(double value) => 1000d * value / 96d;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double InchesToMils(double value) => value * 1000d;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double MilsToInches(double value) => value / 1000d;

        /// <summary>
        /// Multiplies by 3/4 (72 points to 96 pixels), so 96 becomes 72.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double PixelsToPoints(double value) => value * 3d / 4d;

        /// <summary>
        /// Multiplies by 4/3, so 72 becomes 96; this is the inverse of PixelsToPoints above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double PointsToPixels(double value) => value * 4d / 3d;
    }
}
