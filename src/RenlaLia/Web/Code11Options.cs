using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;

namespace RenlaLia.Web
{
	/// <summary>
	/// Code 11 specific barcode options.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(Code11OptionsConverter))]
	public class Code11Options
	{
		Code11CheckDigitOptions m_CheckDigit;
		bool m_ShowCheckDigit;

		/// <summary>
		/// Constructor. Default values are:
		/// <pre>
		/// CheckDigit = Code11CheckDigitOptions.None;
		/// ShowCheckDigit = true;
		/// </pre>
		/// </summary>
		public Code11Options() : this(Code11CheckDigitOptions.None, true)
		{
		}

		/// <summary>
		/// Constructor for setting Code11Options.
		/// </summary>
		/// <param name="addCheckDigit"> Specifies if C or K check digit be added.</param>
		/// <param name="showCheckDigit">Are the check digits displayed in the human readable text of the barcode or not.</param>
		public Code11Options(Code11CheckDigitOptions addCheckDigit, bool showCheckDigit)
		{
			CheckDigit = addCheckDigit;
			ShowCheckDigit = showCheckDigit;
		}

		/// <summary>
		/// Constructor for creating Code11Options.
		/// </summary>
		/// <param name="copyFrom">Source to copy options from.</param>
		public Code11Options(Code11Options copyFrom)
		{
			// copyFrom must not be null, because both of its properties are read with no check.
			CheckDigit = copyFrom.CheckDigit;
			ShowCheckDigit = copyFrom.ShowCheckDigit;
		}

		/// <summary>
		/// Specifies if C or K check digit be added.
		/// </summary>
		[DefaultValue(RenlaLia.Web.Code11CheckDigitOptions.None), RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), Description("Add check digit to Code 11 barcode")]
		public RenlaLia.Web.Code11CheckDigitOptions CheckDigit
		{
			get { return m_CheckDigit; }
			set { m_CheckDigit = value; }
		}
		
		/// <summary>
		/// Are the check digits displayed in the human readable text of the barcode or not.
		/// </summary>
		[RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), DefaultValue(true), Description("Show check digit in human readable text")]
		public bool ShowCheckDigit
		{
			get { return m_ShowCheckDigit; }
			set { m_ShowCheckDigit = value; }
		}
		
		/// <summary>
		/// Serializes options to string.
		/// </summary>
		/// <returns>Serialized string.</returns>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal string ToSettingsString()
		{
			// The output looks like "None" plus the list separator plus "False", with the invariant
			// culture's separator, so it reads back under any culture.
			string listSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
			return string.Join(listSeparator, new string[] {CheckDigit.ToString(), ShowCheckDigit.ToString()});
		}

		/// <summary>
		/// Deserializes options to string.
		/// </summary>
		/// <param name="options">Serialized string.</param>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal void ParseSettings(string options)
		{
			// Null input leaves CheckDigit and ShowCheckDigit unchanged.
			if(options == null)
				return;

			// Empty input is ignored in the same way, with no reset to defaults.
			if(options.Length == 0)
				return;
			
			// The invariant culture's list separator, as ToSettingsString writes it, splits the
			// text.
			string[] stringOptions = options.Split(CultureInfo.InvariantCulture.TextInfo.ListSeparator[0]);
			
			// Any field count other than two is dropped without error, and the options keep their
			// current values.
			if(stringOptions.Length != 2)
				return;

            // Enum.Parse throws on an unknown name. Because CheckDigit is assigned first, a
            // failure on the boolean field leaves only CheckDigit changed.
            CheckDigit = (Code11CheckDigitOptions)Enum.Parse(typeof(Code11CheckDigitOptions), stringOptions[0]);
			// Convert.ToBoolean takes "True" or "False" in any case and throws on anything else.
			ShowCheckDigit = System.Convert.ToBoolean(stringOptions[1]);
		}
	}

	/// <summary>
	/// Converts Code11 object to properties used in designed mode
	/// </summary>
	public class Code11OptionsConverter : ExpandableObjectConverter 
	{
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
			// Null converts to a new default Code11Options, so callers always receive an instance.
			if(value == null)
				return new Code11Options();

			string stringValue = value as string;
			if(stringValue != null)
			{
				// An empty string is treated like null and also gives default options.
				if(stringValue.Length == 0)
					return new Code11Options();
				
				// The split uses a fixed comma, the separator that ConvertTo writes.
				string[] s = stringValue.Split(',');
				BooleanConverter booleanConverter = new BooleanConverter();
				EnumConverter checkDigitTypeConverter = new EnumConverter(typeof(Code11CheckDigitOptions));

				// Exactly two fields are required, check digit first and then show flag, matching
				// what ConvertTo writes. Any other count throws an ArgumentException.
				if(s.Length == 2)
				{
					// A fresh instance is filled here rather than modifying the object being
					// edited, so a parse exception leaves the designer's value untouched.
					Code11Options barCodeInstance = new Code11Options();

                    barCodeInstance.CheckDigit = (Code11CheckDigitOptions)checkDigitTypeConverter.ConvertFromString(context, culture, s[0]);
					barCodeInstance.ShowCheckDigit = (bool)booleanConverter.ConvertFromString(context, culture, s[1]);

					return barCodeInstance;
				}
				else
					throw new ArgumentException(RenlaLia.Web.Convert.GetResource("StrSizeOfTheArrayDoesNotMatch"), "value");
			}
			else
				return base.ConvertFrom(context, culture, value);
		}
		
		/// <summary>
		/// Converts the given object to another type. This is an array of two elements: the conversion type and the value.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			// Any non-null value that is not a Code11Options throws, whatever the destination
			// type.
			if (value != null && !(value is Code11Options))
				throw new ArgumentException(RenlaLia.Web.Convert.GetResource("StrUnexpectedObjectType"));
			
			if(destinationType == typeof(string))
			{
				// A null value becomes an empty string, which ConvertFrom turns back into default
				// options.
				if (value == null)
					return string.Empty;

				Code11Options settings = (Code11Options)value;

				TypeConverter booleanConverter = TypeDescriptor.GetConverter(typeof(bool));
				TypeConverter checkDigitTypeConverter = TypeDescriptor.GetConverter(typeof(Code11CheckDigitOptions));

				string[] values = new string[2];

				values[0] = checkDigitTypeConverter.ConvertToString(context, culture, settings.CheckDigit);
				values[1] = booleanConverter.ConvertToString(context, culture, settings.ShowCheckDigit);

				// The result is two comma-joined fields, for example "None,True", which
				// ConvertFrom reads back.
				return string.Join(",",values);
			}
			else if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				if (value == null)
					return null;

				Code11Options settings = (Code11Options)value;

				// The designer writes code that calls the two-argument constructor. Changing its
				// parameter list makes GetConstructor return null and stops code generation for
				// this type.
				ConstructorInfo ctor = typeof(Code11Options).GetConstructor(
					new Type[] {
								   typeof(Code11CheckDigitOptions),
								   typeof(bool)});
				// The argument order must match the Type array above: check digit first, then the
				// show flag.
				object[] args = new object[] {
												 settings.CheckDigit,
												 settings.ShowCheckDigit,
											 };

				// When the constructor is missing, null is returned instead of an instance
				// descriptor.
				if(ctor != null)
				{
					return new System.ComponentModel.Design.Serialization.InstanceDescriptor(ctor, args);
				}
				else
					return null;
			}
			// Any other destination type is handled by ExpandableObjectConverter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
