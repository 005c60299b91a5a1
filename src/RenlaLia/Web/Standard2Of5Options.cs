/*
 * Holds the Standard 2 of 5 settings the generator reads: whether a check digit is added, whether
 * it is shown in the text, and the wide-to-narrow bar ratio, kept between 2 and 3. Its attributes
 * describe the properties to a designer and tie the class to Standard2Of5OptionsConverter.
 * ToSettingsString and ApplySettingsString round-trip the three values through a comma-separated
 * string that does not depend on the current culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RenlaLia.Web
{
    [Serializable]
    [TypeConverter(typeof(Standard2Of5OptionsConverter))]
    public class Standard2Of5Options
    {
        private double _wideToNarrowRatio;
        private bool _addCheckDigit;
        private bool _showCheckDigit;

        /// <summary>
        /// These defaults, false, true and 3, must agree with the DefaultValue attributes below,
        /// which designers use to decide whether a property differs from its default.
        /// </summary>
        public Standard2Of5Options() : this(false, true, 3d)
        {
        }

        /// <summary>
        /// Values are set through the properties, so a ratio outside 2 to 3 is clamped here too.
        /// </summary>
        public Standard2Of5Options(bool addCheckDigit, bool showCheckDigit, double wideToNarrowRatio)
        {
            AddCheckDigit = addCheckDigit;
            ShowCheckDigit = showCheckDigit;
            WideToNarrowRatio = wideToNarrowRatio;
        }

        /// <summary>
        /// A null copyFrom throws NullReferenceException on the first read.
        /// </summary>
        public Standard2Of5Options(Standard2Of5Options copyFrom)
        {
            AddCheckDigit = copyFrom.AddCheckDigit;
            ShowCheckDigit = copyFrom.ShowCheckDigit;
            WideToNarrowRatio = copyFrom.WideToNarrowRatio;
        }

        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        [DefaultValue(false)]
        [Description("Add check digit to Standard 2 of 5 barcodes")]
        public bool AddCheckDigit
        {
            get { return _addCheckDigit; }
            set { _addCheckDigit = value; }
        }

        [DefaultValue(true)]
        [Description("Show check digit in human readable text")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool ShowCheckDigit
        {
            get { return _showCheckDigit; }
            set { _showCheckDigit = value; }
        }

        [DefaultValue(3d)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        [Description("The ratio of the wide bars to narrow bars in a barcode. Value should be between 2.0 and 3.0. For best readability use 3.0 or 2.5")]
        public double WideToNarrowRatio
        {
            get { return _wideToNarrowRatio; }
            set
            {
                // The setter clamps rather than rejects: 1.5 is stored as 2, 3.5 as 3, and 2.5 is
                // kept. NaN fails both comparisons and is stored as given.
                double ratio = value;
                if (ratio < 2d)
                    ratio = 2d;
                if (ratio > 3d)
                    ratio = 3d;
                _wideToNarrowRatio = ratio;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal string ToSettingsString()
        {
            // The list separator and the double format are the invariant culture's, so a string
            // saved under one culture reads back under another.
            string separator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
            string[] values = new string[3];
            // bool.ToString writes "True" or "False", which Convert.ToBoolean reads back in
            // ApplySettingsString. For example, the defaults give "False,True,3".
            values[0] = AddCheckDigit.ToString();
            values[1] = ShowCheckDigit.ToString();
            values[2] = WideToNarrowRatio.ToString(CultureInfo.InvariantCulture);
            return string.Join(separator, values);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal void ApplySettingsString(string settings)
        {
            if (settings == null)
                return;
            if (settings.Length == 0)
                return;

            // Only the first character of the invariant list separator, a comma, is used to split.
            char[] separators = new char[] { CultureInfo.InvariantCulture.TextInfo.ListSeparator[0] };
            string[] values = settings.Split(separators);
            // Null, empty or wrongly sized input leaves every property unchanged. Values are
            // applied one at a time, so a FormatException on a later part leaves the earlier
            // properties already changed.
            if (values.Length != 3)
                return;

            AddCheckDigit = System.Convert.ToBoolean(values[0]);
            ShowCheckDigit = System.Convert.ToBoolean(values[1]);
            WideToNarrowRatio = System.Convert.ToDouble(values[2], CultureInfo.InvariantCulture);
        }
    }
}
