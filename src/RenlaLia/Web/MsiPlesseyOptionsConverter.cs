/*
 * Converts MSI Plessey options to and from a two-part comma-joined text, check-digit mode then
 * show flag, and to an InstanceDescriptor built from a (MsiPlesseyCheckDigit, bool) constructor.
 * ConvertFrom reads exactly the layout ConvertTo writes, so the two must change together. Null or
 * empty input yields a default options object, and a string with the wrong shape throws. Other
 * source and destination types fall through to ExpandableObjectConverter, which also lets a
 * property grid expand the options' own properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace RenlaLia.Web
{
    public class MsiPlesseyOptionsConverter : ExpandableObjectConverter
    {
        public MsiPlesseyOptionsConverter()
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

        /// <summary>
        /// Null and the empty string both give a new default instance rather than null, so a
        /// cleared property comes back as defaults.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
                return new MsiPlesseyOptions();

            string text = value as string;
            if (text != null)
            {
                if (text.Length == 0)
                    return new MsiPlesseyOptions();

                // The separator is always a comma, whatever the culture. The part order must match
                // ConvertTo.
                string[] parts = text.Split(new char[] { ',' });
                BooleanConverter boolConverter = new BooleanConverter();
                EnumConverter enumConverter = new EnumConverter(typeof(MsiPlesseyCheckDigit));
                // Exactly two parts are accepted. For example, "Mod1010,True" gives CheckDigit
                // Mod1010 and ShowCheckDigit true, while one part or three parts throw. Text that
                // the enum or bool converter cannot parse makes that converter throw.
                if (parts.Length == 2)
                {
                    MsiPlesseyOptions options = new MsiPlesseyOptions();
                    options.CheckDigit = (MsiPlesseyCheckDigit)enumConverter.ConvertFromString(context, culture, parts[0]);
                    options.ShowCheckDigit = (bool)boolConverter.ConvertFromString(context, culture, parts[1]);
                    return options;
                }
                throw new ArgumentException("Invalid MsiPlesseyOptions string", "value");
            }
            // Non-string values go to the base converter, which throws for types it cannot
            // convert.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null passes this check. The string branch turns it into an empty string and the
            // descriptor branch turns it into null.
            if (value != null && !(value is MsiPlesseyOptions))
                throw new ArgumentException("Unsupported value type: " + value.GetType().ToString());

            if (destinationType == typeof(string))
            {
                if (value == null)
                    return string.Empty;

                MsiPlesseyOptions options = (MsiPlesseyOptions)value;
                TypeConverter boolConverter = TypeDescriptor.GetConverter(typeof(bool));
                TypeConverter enumConverter = TypeDescriptor.GetConverter(typeof(MsiPlesseyCheckDigit));
                string separator = ",";
                string[] values = new string[2];
                // The enum and bool texts use the supplied context and culture, the same ones
                // ConvertFrom parses them with.
                values[0] = enumConverter.ConvertToString(context, culture, options.CheckDigit);
                values[1] = boolConverter.ConvertToString(context, culture, options.ShowCheckDigit);
                return string.Join(separator, values);
            }

            if (destinationType == typeof(InstanceDescriptor))
            {
                if (value == null)
                    return null;

                MsiPlesseyOptions options = (MsiPlesseyOptions)value;
                // The constructor is found by reflection with its parameter types in this order,
                // and the arguments array must keep the same order. If no such constructor exists,
                // null is returned instead of a descriptor.
                MemberInfo constructor = typeof(MsiPlesseyOptions).GetConstructor(
                    new Type[] { typeof(MsiPlesseyCheckDigit), typeof(bool) });
                object[] arguments = new object[] { options.CheckDigit, options.ShowCheckDigit };
                if (constructor == null)
                    return null;
                return new InstanceDescriptor(constructor, (ICollection)arguments);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
