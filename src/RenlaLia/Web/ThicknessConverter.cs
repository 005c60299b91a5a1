/*
 * Lets a designer edit a Thickness as expandable sub-properties and convert it to and from a
 * comma-separated string or an InstanceDescriptor for code serialization. ConvertFrom splits the
 * text and parses each piece with UnitConverter. ConvertTo writes one, two or four values,
 * depending on which sides are equal. GetProperties fixes the order of the sub-properties shown in
 * the grid.
 */
using ResourceStrings;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Web.UI.WebControls;
using System.Runtime.CompilerServices;

namespace RenlaLia.Web
{
	public class ThicknessConverter : ExpandableObjectConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Lists the properties of the Thickness type itself, not of the value passed in, and
			// orders them by four names from the string table.
			return TypeDescriptor.GetProperties(typeof(Thickness), attributes).Sort(new string[4]
			{
				StringTable.Get(33772),
				StringTable.Get(33784),
				StringTable.Get(33794),
				StringTable.Get(33808)
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Strings are accepted here; any other source type is left to the base converter.
			if (sourceType != typeof(string))
			{
				return base.CanConvertFrom(context, sourceType);
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Both null and an empty string give a default Thickness instead of failing.
			if (value == null)
			{
				return new Thickness();
			}
			string left = value as string;
			if (left != null)
			{
				string text = left;
				if (text.Length == 0)
				{
					return new Thickness();
				}
				char[] separator = new char[1]
				{
					','
				};
				string[] array = text.Split(separator);
				UnitConverter unitConverter = new UnitConverter();
				// Only one, two or four comma-separated parts are accepted. For example,
				// "1px,2px,3px" splits into three parts and falls to the ArgumentException. Each
				// part goes through UnitConverter with the caller's culture, so a bad unit throws
				// from there.
				switch (array.Length)
				{
				case 1:
					return new Thickness((Unit)unitConverter.ConvertFromString(context, culture, array[0]));
				case 2:
					return new Thickness((Unit)unitConverter.ConvertFromString(context, culture, array[0]), (Unit)unitConverter.ConvertFromString(context, culture, array[1]));
				case 4:
					return new Thickness((Unit)unitConverter.ConvertFromString(context, culture, array[0]), (Unit)unitConverter.ConvertFromString(context, culture, array[1]), (Unit)unitConverter.ConvertFromString(context, culture, array[2]), (Unit)unitConverter.ConvertFromString(context, culture, array[3]));
				default:
					throw new ArgumentException(StringTable.Get(33824), StringTable.Get(33866));
				}
			}
			return base.ConvertFrom(context, culture, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Any non-null value that is not a Thickness is rejected before the destination type
			// is checked.
			if (value != null && !(value is Thickness))
			{
				throw new ArgumentException(StringTable.Get(33888));
			}
			if (destinationType == typeof(string))
			{
				if (value == null)
				{
					return string.Empty;
				}
				Thickness thickness = (Thickness)value;
				TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
				// Picks the shortest form. All four sides equal writes one value. Left equal to
				// Right and Top equal to Bottom writes Left then Top. Otherwise it writes Left,
				// Top, Right, Bottom. Each value is formatted by the converter obtained for int.
				if (thickness.Left == thickness.Right && thickness.Right == thickness.Top && thickness.Top == thickness.Bottom)
				{
					return string.Join(StringTable.Get(33918), new string[1]
					{
						converter.ConvertToString(context, culture, thickness.Left)
					});
				}
				if (thickness.Left == thickness.Right && thickness.Top == thickness.Bottom)
				{
					return string.Join(StringTable.Get(33924), new string[2]
					{
						converter.ConvertToString(context, culture, thickness.Left),
						converter.ConvertToString(context, culture, thickness.Top)
					});
				}
				return string.Join(StringTable.Get(33930), new string[4]
				{
					converter.ConvertToString(context, culture, thickness.Left),
					converter.ConvertToString(context, culture, thickness.Top),
					converter.ConvertToString(context, culture, thickness.Right),
					converter.ConvertToString(context, culture, thickness.Bottom)
				});
			}
			if (destinationType == typeof(InstanceDescriptor))
			{
				if (value == null)
				{
					return null;
				}
				System.Reflection.MemberInfo memberInfo = null;
				object[] arguments = null;
				Thickness thickness2 = (Thickness)value;
				// An empty Thickness is described by the parameterless constructor with no
				// arguments. Any other value uses the four-Unit constructor, given Left, Top,
				// Right, Bottom in that order.
				if (thickness2.IsEmpty)
				{
					memberInfo = typeof(Thickness).GetConstructor(new Type[0]);
				}
				else
				{
					Type typeFromHandle = typeof(Unit);
					memberInfo = typeof(Thickness).GetConstructor(new Type[4]
					{
						typeFromHandle,
						typeFromHandle,
						typeFromHandle,
						typeFromHandle
					});
					arguments = new object[4]
					{
						thickness2.Left,
						thickness2.Top,
						thickness2.Right,
						thickness2.Bottom
					};
				}
				// If no matching constructor is found, null is returned instead of a descriptor.
				if (memberInfo != null)
				{
					return new InstanceDescriptor(memberInfo, arguments);
				}
				return null;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
