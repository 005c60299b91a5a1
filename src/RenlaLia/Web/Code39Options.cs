using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;

namespace RenlaLia.Web
{
	/// <summary>
	/// Code 39 and Code 39 extended specific barcode Options.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(Code39OptionsConverter))]
	public class Code39Options
	{
		double m_WideToNarrowRatio;
		bool m_AddCheckDigit;
		bool m_ShowCheckDigit;

		/// <summary>
		/// Constructor. Default values are:
		/// <pre>
		/// AddCheckDigit = false;
		/// ShowCheckDigit = true;
		/// WideToNarrowRatio = 3.0;
		/// </pre>
		/// </summary>
		public Code39Options() : this(false, true, 3.0)
		{
		}

		/// <summary>
		/// Constructor for setting Code39Options.
		/// </summary>
		/// <param name="addCheckDigit">Specifies if Mod43 check digit be added.</param>
		/// <param name="showCheckDigit">Specifies if the check digit is displayed in human readable text or not.</param>
		/// <param name="wideToNarrowRatio">Ratio between thick and thin lines.</param>
		public Code39Options(bool addCheckDigit, bool showCheckDigit, double wideToNarrowRatio)
		{
			AddCheckDigit = addCheckDigit;
			ShowCheckDigit = showCheckDigit;
			WideToNarrowRatio = wideToNarrowRatio;
		}

		/// <summary>
		/// Constructor for creating Code 39 options.
		/// </summary>
		/// <param name="copyFrom">Source to copy options from.</param>
		public Code39Options(Code39Options copyFrom)
		{
			// copyFrom must be non-null. The ratio is copied through the setter, so it is clamped
			// again to the range 2.0 to 3.0.
			AddCheckDigit = copyFrom.AddCheckDigit;
			ShowCheckDigit = copyFrom.ShowCheckDigit;
			WideToNarrowRatio = copyFrom.WideToNarrowRatio;
		}
		
		/// <summary>
		/// Specifies if Mod43 check digit be added.
		/// </summary>
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), DefaultValue(false), Description("Add Mod 43 check digit to Code 39 and Code 39 Extended barcodes")]
		public bool AddCheckDigit
		{
			get { return m_AddCheckDigit; }
			set { m_AddCheckDigit = value; }
		}
		
		/// <summary>
		/// Specifies if the check digit is displayed in human readable text or not.
		/// </summary>
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), DefaultValue(true), Description("Show check digit in human readable text")]
		public bool ShowCheckDigit
		{
			get { return m_ShowCheckDigit; }
			set { m_ShowCheckDigit = value; }
		}
		
		/// <summary>
		/// Ratio between thick and thin lines.
		/// </summary>
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), DefaultValue(3.0), Description("The ratio of the wide bars to narrow bars in a barcode. Value should be between 2.0 and 3.0. For best readability use 3.0, 2.0, or 2.5.")]
		public double WideToNarrowRatio
		{
			get { return m_WideToNarrowRatio; }
			set
			{
				// Every value set through the property is clamped to the range 2.0 to 3.0. For
				// example, 1.5 becomes 2.0, 3.7 becomes 3.0, and 2.5 is stored unchanged.
				double newValue = value;
				// NaN fails both comparisons, so it is stored unchanged.
				if(newValue < 2.0)
					newValue = 2.0;
				if(newValue > 3.0)
					newValue = 3.0;
				m_WideToNarrowRatio = newValue;
			}
		}
		
		/// <summary>
		/// Serializes options to string.
		/// </summary>
		/// <returns>Serialized string.</returns>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal string ToSettingsString()
		{
			// The separator and the ratio are written in the invariant culture, so the text reads
			// back under any culture.
			string listSeparator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
			return string.Join(listSeparator, new string[] {
	                                                                AddCheckDigit.ToString(),
	                                                                ShowCheckDigit.ToString(),
	                                                                WideToNarrowRatio.ToString(CultureInfo.InvariantCulture)});
		}

		/// <summary>
		/// Deserializes options to string.
		/// </summary>
		/// <param name="options">Serialized string.</param>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal void ParseSettings(string options)
		{
			// Null input leaves all three options as they are.
			if(options == null)
				return;

			// Empty input is ignored, and the current values are kept.
			if(options.Length == 0)
				return;
			
			// Splitting uses the invariant culture's list separator, as ToSettingsString writes it.
			string[] stringOptions = options.Split(CultureInfo.InvariantCulture.TextInfo.ListSeparator[0]);
            // Text with any field count other than three is silently ignored.
            if (stringOptions.Length != 3)
				return;
            
			
			// The fields are assigned one after another, so a failure in a later field leaves the
			// earlier ones already changed.
			AddCheckDigit = System.Convert.ToBoolean(stringOptions[0]);
			ShowCheckDigit = System.Convert.ToBoolean(stringOptions[1]);
			WideToNarrowRatio = System.Convert.ToDouble(stringOptions[2], CultureInfo.InvariantCulture);
		}
	}
	
	/// <summary>
	/// Converts Code39 object to properties used in designed mode
	/// </summary>
	public class Code39OptionsConverter : ExpandableObjectConverter 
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
			// Null converts to a default Code39Options.
			if(value == null)
				return new Code39Options();

			string stringValue = value as string;
			if(stringValue != null)
			{
				if(stringValue.Length == 0)
					return new Code39Options();

				// A fixed comma separates the fields. The ratio is written and read in the invariant
				// culture, so a decimal comma never gives more than three pieces.
				string[] s = stringValue.Split(',');
				BooleanConverter booleanConverter = new BooleanConverter();
				DoubleConverter doubleConverter = new DoubleConverter();
				
				// The order is add check digit, show check digit, ratio, matching ConvertTo. Any
				// other count throws.
				if(s.Length == 3)
				{
					Code39Options barCodeInstance = new Code39Options();
					
					barCodeInstance.AddCheckDigit = (bool)booleanConverter.ConvertFromString(context, culture, s[0]);
					barCodeInstance.ShowCheckDigit = (bool)booleanConverter.ConvertFromString(context, culture, s[1]);
					// The parsed ratio goes through the setter, so a value outside the range 2.0
					// to 3.0 is clamped rather than rejected.
					barCodeInstance.WideToNarrowRatio = (double)doubleConverter.ConvertFromString(context, CultureInfo.InvariantCulture, s[2]);
					
					return barCodeInstance;
				}
				else
					throw new ArgumentException("Size of array does not match");
			}
			else
				return base.ConvertFrom(context, culture, value);
		}
		
		/// <summary>
		/// Converts the given object to another type. This is an array of two elements: the conversion type and the value.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			// A non-null value of another type is rejected before any conversion is attempted.
			if (value != null && !(value is Code39Options))
				throw new ArgumentException(RenlaLia.Web.Convert.GetResource("StrUnexpectedObjectType"));

			if(destinationType == typeof(string))
			{
				if (value == null)
					return string.Empty;

				Code39Options settings = (Code39Options)value;

				TypeConverter doubleConverter = TypeDescriptor.GetConverter(typeof(double));
				TypeConverter booleanConverter = TypeDescriptor.GetConverter(typeof(bool));

				string[] values = new string[3];

				values[0] = booleanConverter.ConvertToString(context, culture, settings.AddCheckDigit);
				values[1] = booleanConverter.ConvertToString(context, culture, settings.ShowCheckDigit);
				values[2] = doubleConverter.ConvertToString(context, CultureInfo.InvariantCulture, settings.WideToNarrowRatio);
				
				// For example, the settings produce "False,True,3" with the invariant culture.
				return string.Join(",",values);
			}
			else if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				if (value == null)
					return null;

				Code39Options settings = (Code39Options)value;

				Type booleanType = typeof(bool);
				
				// Generated code calls the constructor that takes (bool, bool, double). Its
				// parameter order must stay in step with the args array below.
				ConstructorInfo ctor = typeof(Code39Options).GetConstructor(
					new Type[] {
								   booleanType,
								   booleanType,
                                   typeof(double)});
				// The values must follow the constructor's parameter order: add check digit, show
				// check digit, ratio.
				object[] args = new object[] {
												 settings.AddCheckDigit,
												 settings.ShowCheckDigit,
                                                 settings.WideToNarrowRatio,
											 };

				// If the constructor cannot be found, null is returned and no instance descriptor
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
