/*
 * Holds the Interleaved 2 of 5 settings: whether a check digit is added and shown, the bearer bar
 * type and thickness, leading-zero insertion and the wide-to-narrow ratio. It also turns them to
 * and from a six-part comma-separated string. Serialize and Deserialize give an internal round
 * trip. Interleaved2Of5OptionsConverter does the same for property grids and markup, and can also
 * describe an instance as a call to the six-argument constructor for code generation. Every path
 * reads and writes the fields in one fixed order, so the segment order, the constructor parameters
 * and the converter arrays must change together.
 */
using System;

namespace RenlaLia.Web
{
	/// <summary>
	/// The TypeConverter attribute makes designers and markup parsing use
	/// Interleaved2Of5OptionsConverter, which shows the six properties as expandable children and
	/// converts the whole object to and from one string.
	/// </summary>
	[ Serializable ]
	[ System.ComponentModel.TypeConverter ( typeof ( Interleaved2Of5OptionsConverter ) ) ]
	public class Interleaved2Of5Options
	{
		/// <summary>
		/// Gives the values in the DefaultValue attributes.
		/// </summary>
		public Interleaved2Of5Options ( )
			: this ( false, true, Interleaved2Of5BearerBars.None, System.Web.UI.WebControls.Unit.Pixel ( 5 ), true, 3.0 )
		{
		}

		/// <summary>
		/// This parameter order is the one the converter's InstanceDescriptor path looks up by type
		/// list and fills from its args array. Reordering or retyping a parameter makes
		/// GetConstructor return null there.
		/// </summary>
		public Interleaved2Of5Options ( bool addCheckDigit, 
			bool showCheckDigit, 
			Interleaved2Of5BearerBars bearerBars, 
			System.Web.UI.WebControls.Unit bearerWidth, 
			bool insertZero, 
			double wideToNarrowRatio )
		{
			this.AddCheckDigit = addCheckDigit;
			this.ShowCheckDigit = showCheckDigit;
			this.BearerBars = bearerBars;
			this.BearerBarsWidth = bearerWidth;
			this.InsertLeadingZero = insertZero;
			// This goes through the clamping setter, so a ratio such as 4.0 is stored as 3.0.
			this.WideToNarrowRatio = wideToNarrowRatio;
		}

		/// <summary>
		/// Copies each of the six values. copyFrom must not be null, because its properties are
		/// read directly.
		/// </summary>
		public Interleaved2Of5Options ( Interleaved2Of5Options copyFrom )
		{
			this.AddCheckDigit = copyFrom.AddCheckDigit;
			this.ShowCheckDigit = copyFrom.ShowCheckDigit;
			this.BearerBars = copyFrom.BearerBars;
			this.BearerBarsWidth = copyFrom.BearerBarsWidth;
			this.InsertLeadingZero = copyFrom.InsertLeadingZero;
			this.WideToNarrowRatio = copyFrom.WideToNarrowRatio;
		}

		/// <summary>
		/// Each DefaultValue matches what the parameterless constructor passes. Designers persist a
		/// property only when it differs from this value and reset it to this value, so the
		/// attribute and the constructor must change together.
		/// </summary>
		[ System.ComponentModel.DefaultValue ( false ) ]
		[ System.ComponentModel.NotifyParentProperty ( true ) ]
		[ System.ComponentModel.Description ( "Add check digit to Interleaved 2 of 5 barcodes" ) ]
		[ System.ComponentModel.RefreshProperties ( System.ComponentModel.RefreshProperties.All ) ]
		public bool AddCheckDigit { get; set; }

		[ System.ComponentModel.DefaultValue ( true ) ]
		[ System.ComponentModel.NotifyParentProperty ( true ) ]
		[ System.ComponentModel.Description ( "Show check digit in human readable text" ) ]
		[ System.ComponentModel.RefreshProperties ( System.ComponentModel.RefreshProperties.All ) ]
		public bool ShowCheckDigit { get; set; }

		[ System.ComponentModel.DefaultValue ( Interleaved2Of5BearerBars.None ) ]
		[ System.ComponentModel.NotifyParentProperty ( true ) ]
		[ System.ComponentModel.Description ( "Type of bearer bars to use. Use the QuietZone Left and Right properties to control horizontal extent of bearer bars." ) ]
		[ System.ComponentModel.RefreshProperties ( System.ComponentModel.RefreshProperties.All ) ]
		public Interleaved2Of5BearerBars BearerBars { get; set; }

		[ System.ComponentModel.DefaultValue ( typeof ( System.Web.UI.WebControls.Unit ), "5px" ) ]
		[ System.ComponentModel.NotifyParentProperty ( true ) ]
		[ System.ComponentModel.Description ( "Thickness of the bearer bars, if present. " ) ]
		[ System.ComponentModel.RefreshProperties ( System.ComponentModel.RefreshProperties.All ) ]
		public System.Web.UI.WebControls.Unit BearerBarsWidth { get; set; }

		[ System.ComponentModel.DefaultValue ( true ) ]
		[ System.ComponentModel.NotifyParentProperty ( true ) ]
		[ System.ComponentModel.Description ( "Add the digit 0 to beginning of barcode if the number of digits is not even" ) ]
		[ System.ComponentModel.RefreshProperties ( System.ComponentModel.RefreshProperties.All ) ]
		public bool InsertLeadingZero { get; set; }

		[ System.ComponentModel.DefaultValue ( 3.0 ) ]
		[ System.ComponentModel.NotifyParentProperty ( true ) ]
		[ System.ComponentModel.Description ( "The ratio of the wide bars to narrow bars in a barcode. Value should be between 2.0 and 3.0. For best readability use 3.0 or 2.5" ) ]
		[ System.ComponentModel.RefreshProperties ( System.ComponentModel.RefreshProperties.All ) ]
		public double WideToNarrowRatio
		{
			get
			{
				return ( wideToNarrowRatio );
			}
			// Out-of-range values are clamped rather than rejected: 1.5 becomes 2.0, 3.5 becomes
			// 3.0, and 2.5 is kept as given.
			set
			{
				if ( value < 2.0 )
				{
					wideToNarrowRatio = 2.0;
				}
				else if ( value > 3.0 )
				{
					wideToNarrowRatio = 3.0;
				}
				else
				{
					wideToNarrowRatio = value;
				}
			}
		}
		private double wideToNarrowRatio;


		/// <summary>
		/// Browsable false and hidden serialization visibility keep this helper out of the property
		/// grid and generated code.
		/// </summary>
		[ System.ComponentModel.Browsable ( false ) ]
		[ System.ComponentModel.DesignerSerializationVisibility ( System.ComponentModel.DesignerSerializationVisibility.Hidden ) ]
		internal string Serialize ( )
		{
			// The separator and the ratio are the invariant culture's, so the string splits into
			// six parts under any culture.
			string listSeparator = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator;

			// The six fields are written in constructor order. With the defaults the joined result
			// is False,True,None,5px,True,3, which Deserialize reads back.
			string [] segments = new string [6];
			segments [0] = AddCheckDigit.ToString ( );
			segments [1] = ShowCheckDigit.ToString ( );
			segments [2] = BearerBars.ToString ( );
			segments [3] = BearerBarsWidth.ToString ( System.Globalization.CultureInfo.InvariantCulture );
			segments [4] = InsertLeadingZero.ToString ( );
			segments [5] = WideToNarrowRatio.ToString ( System.Globalization.CultureInfo.InvariantCulture );

			return ( String.Join ( listSeparator, segments ) );
		}

		[ System.ComponentModel.Browsable ( false ) ]
		[ System.ComponentModel.DesignerSerializationVisibility ( System.ComponentModel.DesignerSerializationVisibility.Hidden ) ]
		internal void Deserialize ( string value )
		{
			// Null, empty, or a string that does not split into exactly six parts leaves every
			// property unchanged instead of throwing.
			if ( value == null )
			{ return; }
			if ( value.Length == 0 )
			{ return; }

			string [] array = value.Split ( System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator [ 0 ] );
			if ( array.Length != 6 )
			{ return; }

			// Once the count matches, a malformed part throws from Convert, Enum.Parse or the Unit
			// constructor. Properties assigned before that part keep their new values.
			AddCheckDigit = System.Convert.ToBoolean ( array [ 0 ] );
			ShowCheckDigit = System.Convert.ToBoolean ( array [ 1 ] );
			BearerBars = ( Interleaved2Of5BearerBars ) Enum.Parse ( typeof ( Interleaved2Of5BearerBars ), array [ 2 ] );
			BearerBarsWidth = new System.Web.UI.WebControls.Unit ( array [ 3 ], System.Globalization.CultureInfo.InvariantCulture );
			InsertLeadingZero = System.Convert.ToBoolean ( array [ 4 ] );
			WideToNarrowRatio = System.Convert.ToDouble ( array [ 5 ], System.Globalization.CultureInfo.InvariantCulture );
		}
	}

	public class Interleaved2Of5OptionsConverter : System.ComponentModel.ExpandableObjectConverter
	{
		public override System.ComponentModel.PropertyDescriptorCollection GetProperties ( System.ComponentModel.ITypeDescriptorContext context, 
			object value, 
			Attribute [] attributes )
		{
			// The descriptors are sorted into the serialized segment order, so an expanded
			// property grid lists them that way instead of alphabetically.
			System.ComponentModel.PropertyDescriptorCollection pdc = System.ComponentModel.TypeDescriptor.GetProperties ( typeof ( Interleaved2Of5Options ), attributes );
			return ( pdc.Sort ( new string [] 
			{
				"AddCheckDigit",
				"ShowCheckDigit",
				"BearerBars",
				"BearerBarsWidth",
				"InsertLeadingZero",
				"WideToNarrowRatio"
			} ) );
		}

		public override bool CanConvertFrom ( System.ComponentModel.ITypeDescriptorContext context, 
			Type sourceType )
		{
			// Strings are accepted as a source so markup or a property grid entry such as
			// False,True,None,5px,True,3 can be parsed.
			if ( sourceType == typeof ( string ) )
			{
				return ( true );
			}
			return ( base.CanConvertFrom ( context, sourceType ) );
		}

		public override bool CanConvertTo ( System.ComponentModel.ITypeDescriptorContext context, 
			Type destinationType )
		{
			// InstanceDescriptor support lets code serialization write the object as a constructor
			// call, which ConvertTo builds.
			if ( ( destinationType == typeof ( string ) )
				|| ( destinationType == typeof ( System.ComponentModel.Design.Serialization.InstanceDescriptor ) ) )
			{
				return ( true );
			}
			return ( base.CanConvertTo ( context, destinationType ) );
		}

		public override object ConvertFrom ( System.ComponentModel.ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, 
			object value )
		{
			// A null or empty input yields a default instance. This is also what the empty string
			// that ConvertTo produces for null turns back into.
			if ( value == null )
			{
				return ( new Interleaved2Of5Options ( ) );
			}

			string s = value as string;
			if ( s != null )
			{
				if ( s.Length == 0 )
				{
					return ( new Interleaved2Of5Options ( ) );
				}

				// Splits on a literal comma, the invariant list separator that ConvertTo joins with.
				string [] segments = s.Split ( ',' );
				// Converters are created per call, and each part is read by the converter for its
				// own type.
				System.ComponentModel.BooleanConverter booleanConverter = new System.ComponentModel.BooleanConverter ( );
				System.ComponentModel.EnumConverter bearerConverter = new System.ComponentModel.EnumConverter ( typeof ( Interleaved2Of5BearerBars ) );
				System.Web.UI.WebControls.UnitConverter unitConverter = new System.Web.UI.WebControls.UnitConverter ( );
				System.ComponentModel.DoubleConverter doubleConverter = new System.ComponentModel.DoubleConverter ( );
				if ( segments.Length == 6 )
				{
					Interleaved2Of5Options returnValue = new Interleaved2Of5Options ( );
					returnValue.AddCheckDigit = ( bool ) booleanConverter.ConvertFromString ( context, culture, segments [ 0 ] );
					returnValue.ShowCheckDigit = ( bool ) booleanConverter.ConvertFromString ( context, culture, segments [ 1 ] );
					returnValue.BearerBars = ( Interleaved2Of5BearerBars ) bearerConverter.ConvertFromString ( context, culture, segments [ 2 ] );
					// The unit and the ratio are read with the invariant culture to match
					// ConvertTo, so a value such as 2.5 parses the same under every culture. The
					// boolean and enum parts use the supplied culture.
					returnValue.BearerBarsWidth = ( System.Web.UI.WebControls.Unit ) unitConverter.ConvertFromString ( context, System.Globalization.CultureInfo.InvariantCulture, segments [ 3 ] );
					returnValue.InsertLeadingZero = ( bool ) booleanConverter.ConvertFromString ( context, culture, segments [ 4 ] );
					returnValue.WideToNarrowRatio = ( double ) doubleConverter.ConvertFromString ( context, System.Globalization.CultureInfo.InvariantCulture, segments [ 5 ] );
					return ( returnValue );
				}
				else
				{
					// Any count other than six throws here, whereas Deserialize ignores such
					// input.
					throw new ArgumentException ( "Invalid count of serlialized segments", "Interleaved2Of5OptionsConverter.ConvertFrom" );
				}
			}

			// Source types other than string go to the base converter.
			return ( base.ConvertFrom ( context, culture, value ) );
		}

		public override object ConvertTo ( System.ComponentModel.ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, 
			object value, 
			Type destinationType )
		{
			// The type check runs before the destination is examined, so a value of the wrong type
			// throws for every destination.
			if ( ( value != null )
				&& ( value is Interleaved2Of5Options ) == false )
			{
				throw new ArgumentException ( "Value is the wrong type " + value.GetType ( ).ToString ( ) );
			}

			if ( destinationType == typeof ( string ) )
			{
				Interleaved2Of5Options color;
				if ( value == null )
				{
					return ( String.Empty );
				}
				else
				{
					color = ( Interleaved2Of5Options ) value;
				}

				System.ComponentModel.TypeConverter colorConverter = System.ComponentModel.TypeDescriptor.GetConverter ( typeof ( bool ) );
				System.ComponentModel.TypeConverter bearerConverter = System.ComponentModel.TypeDescriptor.GetConverter ( typeof ( Interleaved2Of5BearerBars ) );
				System.ComponentModel.TypeConverter unitConverter = System.ComponentModel.TypeDescriptor.GetConverter ( typeof ( System.Web.UI.WebControls.Unit ) );
				System.ComponentModel.TypeConverter doubleConverter = System.ComponentModel.TypeDescriptor.GetConverter ( typeof ( double ) );
				// The six parts are joined in the order ConvertFrom reads them. The unit and ratio
				// use the invariant culture, whose decimal point cannot be confused with the comma
				// separator.
				return String.Join ( System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator,
					new string []
					{
						colorConverter.ConvertToString ( context,
							culture,
							color.AddCheckDigit ),
						colorConverter.ConvertToString ( context,
							culture,
							color.ShowCheckDigit ),
						bearerConverter.ConvertToString ( context,
							culture,
							color.BearerBars ),
						unitConverter.ConvertToString ( context,
							System.Globalization.CultureInfo.InvariantCulture,
							color.BearerBarsWidth ),
						colorConverter.ConvertToString ( context,
							culture, 
							color.InsertLeadingZero ),
						doubleConverter.ConvertToString ( context, 
							System.Globalization.CultureInfo.InvariantCulture, 
							color.WideToNarrowRatio )
					}
					);
			}
			else
			if ( destinationType == typeof ( System.ComponentModel.Design.Serialization.InstanceDescriptor ) )
			{
				Interleaved2Of5Options color;
				if ( value == null )
					return ( null );
				else
					color = ( Interleaved2Of5Options ) value;

				// Looks up the six-argument constructor by exact parameter types. The args array
				// below must follow the same order.
				System.Reflection.MemberInfo mi = typeof ( Interleaved2Of5Options ).GetConstructor ( new Type []
					{
						typeof ( bool ),
						typeof ( bool ),
						typeof ( Interleaved2Of5BearerBars ),
						typeof ( System.Web.UI.WebControls.Unit ),
						typeof ( bool ),
						typeof ( double ) 
					} );
				object [] args = new object [ ] 
				{
					color.AddCheckDigit,
					color.ShowCheckDigit,
					color.BearerBars,
					color.BearerBarsWidth,
                    color.InsertLeadingZero,
                    color.WideToNarrowRatio
				};

				// If no constructor matches that signature, null is returned instead of a
				// descriptor.
				return ( mi == null ? null : new System.ComponentModel.Design.Serialization.InstanceDescriptor ( mi, args ) );
			}

			// Destinations other than string and InstanceDescriptor fall through to the base
			// converter.
			return ( base.ConvertTo ( context, culture, value, destinationType ) );
		}
	}

}
