/*
 * Converts Standard2Of5Options to and from a three-part comma-joined text of AddCheckDigit,
 * ShowCheckDigit and WideToNarrowRatio, and to an InstanceDescriptor built from the (bool, bool,
 * double) constructor. The two flags use the supplied culture, while the ratio is always written
 * and read with the invariant culture. ConvertFrom must read the parts in the same order ConvertTo
 * writes them. Null or empty text gives default options, and a string with the wrong number of
 * parts throws.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace RenlaLia.Web
{
    public class Standard2Of5OptionsConverter : ExpandableObjectConverter
    {
        public Standard2Of5OptionsConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null and empty text return default options (false, true and 3) rather than null.
            if (value == null)
                return new Standard2Of5Options();

            string text = value as string;
            if (text != null)
            {
                if (text.Length == 0)
                    return new Standard2Of5Options();

                // The separator is always a comma. The ratio is written and read in the invariant
                // culture, so a ratio such as 2.5 never adds an extra comma.
                string[] parts = text.Split(new char[] { ',' });
                BooleanConverter boolConverter = new BooleanConverter();
                DoubleConverter doubleConverter = new DoubleConverter();
                // For example, "True,False,2.5" gives AddCheckDigit true, ShowCheckDigit false and
                // ratio 2.5. A ratio of 4 is clamped to 3 by the property setter, and two or four
                // parts throw.
                if (parts.Length == 3)
                {
                    // The method starts from the default instance, but all three properties are
                    // then overwritten.
                    Standard2Of5Options options = new Standard2Of5Options();
                    options.AddCheckDigit = (bool)boolConverter.ConvertFromString(context, culture, parts[0]);
                    options.ShowCheckDigit = (bool)boolConverter.ConvertFromString(context, culture, parts[1]);
                    options.WideToNarrowRatio = (double)doubleConverter.ConvertFromString(context, CultureInfo.InvariantCulture, parts[2]);
                    return options;
                }
                throw new ArgumentException("Invalid Standard2Of5Options string", "value");
            }
            // Non-string values go to the base converter, which throws for types it cannot
            // convert.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null passes this check. The string branch maps it to an empty string and the
            // descriptor branch maps it to null.
            if (value != null && !(value is Standard2Of5Options))
                throw new ArgumentException("Value must be of type Standard2Of5Options");

            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;

                Standard2Of5Options options = (Standard2Of5Options)value;
                TypeConverter boolConverter = TypeDescriptor.GetConverter(typeof(bool));
                TypeConverter doubleConverter = TypeDescriptor.GetConverter(typeof(double));
                string separator = ",";
                string[] values = new string[3];
                values[0] = boolConverter.ConvertToString(context, culture, options.AddCheckDigit);
                values[1] = boolConverter.ConvertToString(context, culture, options.ShowCheckDigit);
                values[2] = doubleConverter.ConvertToString(context, CultureInfo.InvariantCulture, options.WideToNarrowRatio);
                return string.Join(separator, values);
            }

            if (destinationType == typeof(InstanceDescriptor))
            {
                if (value == null)
                    return null;

                Standard2Of5Options options = (Standard2Of5Options)value;
                Type boolType = typeof(bool);
                // The parameter types match the (addCheckDigit, showCheckDigit, wideToNarrowRatio)
                // constructor, and the arguments keep that order so generated code passes each
                // value to the right parameter. If the lookup fails, null is returned.
                MemberInfo constructor = typeof(Standard2Of5Options).GetConstructor(
                    new Type[] { boolType, boolType, typeof(double) });
                object[] arguments = new object[] { options.AddCheckDigit, options.ShowCheckDigit, options.WideToNarrowRatio };
                if (constructor == null)
                    return null;
                return new InstanceDescriptor(constructor, (ICollection)arguments);
            }

            // Any other destination type goes to ExpandableObjectConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
