/*
 * Holds the Codabar settings as a serializable object with a named type converter: start and stop
 * symbol, whether they show in the human-readable text, and the wide-to-narrow bar ratio. Every
 * constructor assigns through the property setters, so the ratio clamp applies however the object
 * is built. SerializeOptions and DeserializeOptions turn the four values into one joined string
 * and back, in a fixed order: start, stop, text flag, ratio.
 */
namespace RenlaLia.Web
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Web.UI;
   
    [Serializable]
    [TypeConverter(typeof(CodabarOptionsConverter))]
    public class CodabarOptions
    {
        private double ratio;

        private CodabarStartStopChar startSymbol;

        private CodabarStartStopChar stopSymbol;

        private bool showStartStop;

        /// <summary>
        /// Gives the values of the DefaultValue attributes: A, B, text display on, ratio 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CodabarOptions() : this(CodabarStartStopChar.CharacterA, CodabarStartStopChar.CharacterB, true, 3d) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CodabarOptions(
            CodabarStartStopChar startChar,
            CodabarStartStopChar stopChar,
            bool showInText,
            double wideToNarrowRatio) {
            // Assigning through the properties clamps the ratio here, so new CodabarOptions(A, B,
            // true, 4) stores 3.
            StartChar = startChar;
            StopChar = stopChar;
            ShowStartStopInText = showInText;
            WideToNarrowRatio = wideToNarrowRatio;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CodabarOptions(CodabarOptions copyFrom) {
            // A null source throws NullReferenceException. All four values are enums, a bool and a
            // double, so the copy shares nothing with the source.
            StartChar = copyFrom.StartChar;
            StopChar = copyFrom.StopChar;
            ShowStartStopInText = copyFrom.ShowStartStopInText;
            WideToNarrowRatio = copyFrom.WideToNarrowRatio;
        }

        /// <summary>
        /// NotifyParentProperty marks the owning property as changed when this one is edited in a
        /// property grid. RefreshProperties.All makes the grid re-read every property afterwards.
        /// The same pair is set on each property.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(CodabarStartStopChar.CharacterA)]
        [Description("Start symbol for Codabar barcodes. Added only if symbol is missing.")]
        [RefreshProperties(RefreshProperties.All)]
        public CodabarStartStopChar StartChar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => startSymbol;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => startSymbol = value;
        }

        [RefreshProperties(RefreshProperties.All)]
        [Description("End symbol for Codabar barcodes. Added only if symbol is missing.")]
        [DefaultValue(CodabarStartStopChar.CharacterB)]
        [NotifyParentProperty(true)]
        public CodabarStartStopChar StopChar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => stopSymbol;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => stopSymbol = value;
        }

        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Display the start and stop characters in human readable text")]
        public bool ShowStartStopInText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => showStartStop;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => showStartStop = value;
        }

        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        [Description("The ratio of the wide bars to narrow bars in a barcode. Value should be between 2.25 and 3.0. For best readability use 3.0 or 2.5")]
        [DefaultValue(3d)]
        public double WideToNarrowRatio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ratio;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // Out-of-range values are clamped, not rejected: 2.0 becomes 2.25, 3.5 becomes 3,
                // and 2.5 stays. NaN fails both comparisons and is stored as given.
                double clamped = value;
                if (clamped < 2.25) {
                    clamped = 2.25;
                }
                if (clamped > 3d) {
                    clamped = 3d;
                }
                ratio = clamped;
            }
        }

        /// <summary>
        /// Uses the invariant culture's list separator and number format, so text written under
        /// one culture reads back under another.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal string SerializeOptions() {
            string separator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
            string[] parts = new string[4];
            parts[0] = StartChar.ToString();
            parts[1] = StopChar.ToString();
            parts[2] = ShowStartStopInText.ToString();
            parts[3] = WideToNarrowRatio.ToString(CultureInfo.InvariantCulture);
            // With the defaults this yields "CharacterA,CharacterB,True,3", since the invariant
            // list separator is a comma and the enum and bool values are written as their names.
            return string.Join(separator, parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal void DeserializeOptions(string value) {
            // Null, empty or wrongly split input leaves every current value unchanged and raises
            // no error.
            if (value == null) {
                return;
            }
            if (value.Length == 0) {
                return;
            }
            string text = value;
            string[] parts;
            char[] separators = new char[1];
            // Only the first character of the separator is used. The invariant separator is a
            // single character, which matches what SerializeOptions wrote.
            separators[0] = CultureInfo.InvariantCulture.TextInfo.ListSeparator[0];
            parts = text.Split(separators);
            if (parts.Length != 4) {
                return;
            }
            // From here the fields change one at a time. Enum.Parse throws ArgumentException on an
            // unknown name, and Convert.ToBoolean throws FormatException on text other than true
            // or false. After a throw, the fields already set keep their new values.
            StartChar = (CodabarStartStopChar)System.Enum.Parse(typeof(CodabarStartStopChar), parts[0]);
            StopChar = (CodabarStartStopChar)System.Enum.Parse(typeof(CodabarStartStopChar), parts[1]);
            ShowStartStopInText = System.Convert.ToBoolean(parts[2]);
            // The ratio goes through its setter, so "5" stores 3.
            WideToNarrowRatio = System.Convert.ToDouble(parts[3], CultureInfo.InvariantCulture);
        }
    }
}
