/*
 * Holds one barcode's number, data, label, size, spacing and offset as an immutable struct read
 * through accessor methods. The constructor also classes the number as fixed or variable length:
 * it reduces the number to a shorter id and looks that id up in ItemCatalog.FixedLengthIds.
 * Nothing can change after construction.
 */
using System;

namespace App.Models
{
    /// <summary>
    /// Immutable value holding one barcode's settings; whether it is variable length is computed
    /// once in the constructor from the number.
    /// </summary>
    struct BarcodeElement
    {
        private readonly int number;
        public int Number()
        {
            return number;
        }
        /// <summary>
        /// Only 0 to 9 gain a leading zero, so 7 gives "07"; 12 gives "12" and -3 gives "-3"
        /// unchanged.
        /// </summary>
        public string PaddedNumber()
        {
            if (this.number >= 0 && this.number <= 9)
            {
                return "0" + this.number;
            }
            return this.number.ToString();
        }

        private readonly string data;
        public string Data()
        {
            return data;
        }

        private readonly string label;
        public string Label()
        {
            return label;
        }

        private readonly int height;
        public int Height()
        {
            return height;
        }

        private readonly int width;
        public int Width()
        {
            return width;
        }

        private readonly int spacing;
        public int Spacing()
        {
            return spacing;
        }

        private readonly int offset;
        public int Offset()
        {
            return offset;
        }

        private readonly bool hasExtraDigit;
        public bool HasExtraDigit()
        {
            return hasExtraDigit;
        }

        private readonly bool isVariableLength;
        public bool IsVariableLength()
        {
            return isVariableLength;
        }

        /// <summary>
        /// hasExtraDigit defaults to false, and no argument is checked or normalised here.
        /// </summary>
        public BarcodeElement(int number, int height, int width, int spacing, int offset, string data, string label, bool hasExtraDigit = false)
        {
            this.number = number;
            this.height = height;
            this.width = width;
            this.spacing = spacing;
            this.offset = offset;
            this.data = data;
            this.label = label;
            this.hasExtraDigit = hasExtraDigit;
            // The id drops trailing digits by integer division: numbers above 999 lose two (1234
            // gives 12, 12345 gives 123), 100 to 999 lose one (456 gives 45), and 99 or less stay
            // as they are.
            int id = number;
            if (number > 999)
            {
                id = number / 100;
            }
            else
            {
                if (number > 99)
                {
                    id = number / 10;
                }
            }
            bool found = false;
            // Linear scan over the catalog ids that stops at the first id equal to the derived
            // one; object.Equals compares the boxed ints by value.
            foreach (int listed in App.Catalog.ItemCatalog.FixedLengthIds)
            {
                if (object.Equals(listed, id))
                {
                    {
                        found = true;
                        break;
                    }
                }
            }
            // A number whose id appears in FixedLengthIds is fixed length; any other is variable
            // length.
            this.isVariableLength = !found;
        }
    }
}
