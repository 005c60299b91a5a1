/*
 * Holds four Unit sides (left, top, right and bottom) as a mutable object that compares by value.
 * Constructors take one, two or four values: one value fills every side, and a pair fills
 * horizontal then vertical. ParseValues reads comma-separated text and FormatValues writes the
 * four-part form it accepts. ToString hands formatting to the TypeConverter registered for the
 * type, and equality, hashing and both operators compare all four sides.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI.WebControls;

namespace RenlaLia.Web
{
	[Serializable]
	[TypeConverter(typeof(ThicknessConverter))]
	public class Thickness
	{
		private Unit leftSide;

		private Unit topSide;

		private Unit rightSide;

		private Unit bottomSide;

		/// <summary>
		/// The default of 0px matches what the parameterless constructor sets, so a new instance
		/// shows no side as changed.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[DefaultValue(typeof(Unit), "0px")]
		public Unit Left
		{
			get
			{
				return leftSide;
			}
			set
			{
				leftSide = value;
			}
		}

		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Unit), "0px")]
		public Unit Top
		{
			get
			{
				return topSide;
			}
			set
			{
				topSide = value;
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Unit), "0px")]
		[NotifyParentProperty(true)]
		public Unit Right
		{
			get
			{
				return rightSide;
			}
			set
			{
				rightSide = value;
			}
		}

		[DefaultValue(typeof(Unit), "0px")]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		public Unit Bottom
		{
			get
			{
				return bottomSide;
			}
			set
			{
				bottomSide = value;
			}
		}

		/// <summary>
		/// Unit equality checks unit type as well as value, so a side of 0% is not equal to 0px and
		/// makes this false.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEmpty
		{
			get
			{
				return Left == Unit.Pixel(0) && Top == Unit.Pixel(0) && Right == Unit.Pixel(0) && Bottom == Unit.Pixel(0);
			}
		}

		public Thickness(Unit allSides)
			: this(allSides, allSides)
		{
		}

		/// <summary>
		/// Horizontal fills left and right and vertical fills top and bottom, so (5px, 2px) gives
		/// 5px, 2px, 5px, 2px.
		/// </summary>
		public Thickness(Unit horizontal, Unit vertical)
			: this(horizontal, vertical, horizontal, vertical)
		{
		}

		public Thickness(Unit left, Unit top, Unit right, Unit bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Chains through the int overloads, so every side starts at 0 pixels through the implicit
		/// int-to-Unit conversion.
		/// </summary>
		public Thickness()
			: this(0)
		{
		}

		public Thickness(int allSides)
			: this(allSides, allSides)
		{
		}

		public Thickness(int horizontal, int vertical)
			: this(horizontal, vertical, horizontal, vertical)
		{
		}

		public Thickness(int left, int top, int right, int bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public Thickness(Thickness copyFrom)
		{
			Left = copyFrom.Left;
			Top = copyFrom.Top;
			Right = copyFrom.Right;
			Bottom = copyFrom.Bottom;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal void ParseValues(string value)
		{
			// Null or empty input leaves the current sides unchanged.
			if (value == null)
			{
				return;
			}
			if (value.Length == 0)
			{
				return;
			}
			string text = value;
			char[] separator = new char[1] { ',' };
			// One part sets every side, two set horizontal then vertical, and four set left, top,
			// right, bottom. Three parts, or more than four, throw.
			string[] array = text.Split(separator);
			Thickness thickness;
			switch (array.Length)
			{
			case 1:
				thickness = new Thickness(new Unit(array[0]));
				break;
			case 2:
				thickness = new Thickness(new Unit(array[0]), new Unit(array[1]));
				break;
			case 4:
				thickness = new Thickness(new Unit(array[0]), new Unit(array[1]), new Unit(array[2]), new Unit(array[3]));
				break;
			default:
				throw new ArgumentException("Invalid Thickness string.", "value");
			}
			// Sides are copied only after the whole string has parsed, so a bad part count or an
			// unparsable Unit throws before this instance changes.
			Left = thickness.Left;
			Right = thickness.Right;
			Top = thickness.Top;
			Bottom = thickness.Bottom;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal string FormatValues()
		{
			return Left.ToString() + ", " + Top.ToString() + ", " + Right.ToString() + ", " + Bottom.ToString();
		}

		public override string ToString()
		{
			return ToString(CultureInfo.InvariantCulture);
		}

		public string ToString(CultureInfo culture)
		{
			return TypeDescriptor.GetConverter(GetType()).ConvertToString(null, culture, this);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is Thickness))
			{
				return false;
			}
			Thickness thickness = (Thickness)obj;
			if (Left == thickness.Left && Top == thickness.Top && Right == thickness.Right)
			{
				return Bottom == thickness.Bottom;
			}
			return false;
		}

		public bool Equals(Thickness thickness)
		{
			// Casting to object compares the reference with null directly instead of going through
			// the overloaded operator.
			if ((object)thickness == null)
			{
				return false;
			}
			if (Left == thickness.Left && Top == thickness.Top && Right == thickness.Right)
			{
				return Bottom == thickness.Bottom;
			}
			return false;
		}

		public override int GetHashCode()
		{
			Unit left = Left;
			// Hashes the same four sides that Equals compares, so equal instances give equal
			// hashes.
			return left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
		}

		public static bool operator ==(Thickness a, Thickness b)
		{
			// The same reference is equal, which covers two nulls; after that, a single null is
			// unequal. The object casts keep these checks from re-entering this operator.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			if ((object)a == null || (object)b == null)
			{
				return false;
			}
			if (a.Left == b.Left && a.Top == b.Top && a.Right == b.Right)
			{
				return a.Bottom == b.Bottom;
			}
			return false;
		}

		public static bool operator !=(Thickness a, Thickness b)
		{
			return !(a == b);
		}
	}
}
