using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace RenlaLia.Web
{
	/// <summary>
	/// Converts Codabar object to properties used in designed mode
	/// </summary>
	public class CodabarOptionsConverter : ExpandableObjectConverter 
	{
		/// <summary>
		/// Gets a collection of properties for the type of array specified by the value parameter, using the specified context and attributes
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
		{
			// The property list comes from the CodabarOptions type rather than from the value
			// instance, so the property grid shows the same set of properties for every instance.
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(CodabarOptions), attributes);

			// This fixes the order of the properties in the grid. Names missing from this array
			// are placed after these, in the collection's default sort.
			string[] order = new string[]{"StartChar", "StopChar", "ShowStartStopInText", "WideToNarrowRatio" };

			// Sort returns a new collection, and the collection from TypeDescriptor is not
			// changed.
			return props.Sort(order);
		}
	
		/// <summary>
		/// Defines how the property window can convert the data. Indicates that the given converter can convert this to the 
		/// specified type.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			else
				return base.CanConvertFrom(context, sourceType);
		}
		
		/// <summary>
		/// Defines how the property window can convert the data. Indicates that the given converter can convert this to the 
		/// specified type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
				return true;
			else
				return base.CanConvertTo(context, destinationType);
		}
		
		/// <summary>
		/// Parses the data to convert it to the appropriate type
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A null value yields a CodabarOptions built with its default constructor, so the
			// designer never receives null.
			if(value == null)
				return new CodabarOptions();

			string stringValue = value as string;
			if(stringValue != null)
			{
				// An empty string also gives default options, and no exception is thrown.
				if(stringValue.Length == 0)
					return new CodabarOptions();
				
				// The separator here is a fixed comma. The ratio is read in the invariant culture, as
				// ConvertTo writes it, so a decimal comma never splits it into extra pieces.
				string[] s = stringValue.Split(',');
				EnumConverter startStopCharTypeConverter = new EnumConverter(typeof(CodabarStartStopChar));
				BooleanConverter booleanConverter = new BooleanConverter();
				DoubleConverter doubleConverter = new DoubleConverter();
				
				// The order is start char, stop char, show-in-text, ratio, which is the same order
				// ConvertTo writes. Any other field count throws.
				if(s.Length == 4)
					return new CodabarOptions(
						(CodabarStartStopChar)startStopCharTypeConverter.ConvertFromString(context, culture, s[0]),
						(CodabarStartStopChar)startStopCharTypeConverter.ConvertFromString(context, culture, s[1]),
						(bool)booleanConverter.ConvertFromString(context, culture, s[2]),
						(double)doubleConverter.ConvertFromString(context, CultureInfo.InvariantCulture, s[3]));
				else
					throw new ArgumentException(RenlaLia.Web.Convert.GetResource("StrSizeOfTheArrayDoesNotMatch"),"value");
			}
			else
				return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts the given object to another type. This is an array of two elements: the conversion type and the value.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			// Anything that is not null and not a CodabarOptions is rejected before the
			// destination type is checked.
			if (value != null && !(value is CodabarOptions))
				throw new ArgumentException(RenlaLia.Web.Convert.GetResource("StrUnexpectedObjectType"));
			
			if(destinationType == typeof(string))
			{
				// A null value turns into an empty string, which ConvertFrom reads back as default
				// options.
				if (value == null)
					return string.Empty;

				CodabarOptions settings = (CodabarOptions)value;

				TypeConverter booleanConverter = TypeDescriptor.GetConverter(typeof(bool));
				TypeConverter startStopCharTypeConverter = TypeDescriptor.GetConverter(typeof(CodabarStartStopChar));
				TypeConverter doubleConverter = TypeDescriptor.GetConverter(typeof(double));

				string[] values = new string[4];

				values[0] = startStopCharTypeConverter.ConvertToString(context, culture, settings.StartChar);
				values[1] = startStopCharTypeConverter.ConvertToString(context, culture, settings.StopChar);
				values[2] = booleanConverter.ConvertToString(context, culture, settings.ShowStartStopInText);
				values[3] = doubleConverter.ConvertToString(context, CultureInfo.InvariantCulture, settings.WideToNarrowRatio);

				// Join uses a fixed comma to match the Split in ConvertFrom. For example,
				// "A,B,True,2.5" has four fields.
				return string.Join(",",values);
			}
			else if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				if (value == null)
					return null;

				CodabarOptions settings = (CodabarOptions)value;

				Type startStopCharType = typeof(CodabarStartStopChar);

				// Code generation rebuilds the object through the four-argument constructor, so
				// the argument types and their order must match that constructor exactly.
				ConstructorInfo ctor = typeof(CodabarOptions).GetConstructor(
					new Type[] {
								   startStopCharType,
								   startStopCharType,
								   typeof(bool),
								   typeof(double)});
				// The values must stay in the same order as the Type array above, or the generated
				// call would pass them to the wrong parameters.
				object[] args = new object[] {
												 settings.StartChar,
												 settings.StopChar,
												 settings.ShowStartStopInText,
												 settings.WideToNarrowRatio,
											 };

				// If no matching constructor is found, null is returned and no instance descriptor
				// is produced.
				if(ctor != null)
				{
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, args);
				}
				else
					return null;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
