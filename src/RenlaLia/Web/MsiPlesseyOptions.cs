using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Imaging;
using System.Globalization;

namespace RenlaLia.Web
{
	/// <summary>
	/// MSI Plessey barcode custom options.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(MsiPlesseyOptionsConverter))]
	public class MsiPlesseyOptions
	{
		MsiPlesseyCheckDigit m_CheckDigit;
		bool m_ShowCheckDigit;

		/// <summary>
		/// Constructor. Default values are:
		/// <pre>
		/// CheckDigit = MsiPlesseyCheckDigit.None;
		/// ShowCheckDigit = true;
		/// </pre>
		/// </summary>
		public MsiPlesseyOptions() : this(MsiPlesseyCheckDigit.None, true)
		{
		}

		/// <summary>
		/// Constructor for setting MsiPlesseyOptions.
		/// </summary>
		/// <param name="addCheckDigit"> Specifies if MOD 10, MOD 11, MOD 11/10, or MOD 11-IBM check digit be added.</param>
		/// <param name="showCheckDigit">Are the check digits displayed in the human readable text of the barcode or not.</param>
		public MsiPlesseyOptions(MsiPlesseyCheckDigit addCheckDigit, bool showCheckDigit)
		{
			CheckDigit = addCheckDigit;
			ShowCheckDigit = showCheckDigit;
		}

		/// <summary>
		/// Constructor for creating MsiPlesseyOptions.
		/// </summary>
		public MsiPlesseyOptions(MsiPlesseyOptions copyFrom)
		{
			CheckDigit = copyFrom.CheckDigit;
			ShowCheckDigit = copyFrom.ShowCheckDigit;
		}
		
		/// <summary>
		/// Specifies if MOD 10, MOD 11, MOD 11/10, or MOD 11-IBM check digit be added.
		/// </summary>
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), DefaultValue(RenlaLia.Web.MsiPlesseyCheckDigit.None), Description("Add check digit to MSI Plessey barcode")]
		public RenlaLia.Web.MsiPlesseyCheckDigit CheckDigit
		{
			get { return m_CheckDigit; }
			set { m_CheckDigit = value; }
		}
		
		/// <summary>
		/// Are the check digits displayed in the human readable text of the barcode or not. 
		/// </summary>
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.All), DefaultValue(true), Description("Show check digit in human readable text")]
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
			// The fields are joined with the invariant culture's list separator, so ParseSettings
			// splits them the same way under any culture.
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
			// A null string leaves every option at its current value rather than resetting it.
			if(options == null)
				return;

			// An empty string is likewise ignored, so CheckDigit and ShowCheckDigit keep their
			// current values.
			if(options.Length == 0)
				return;
			
			// The invariant culture's list separator splits the text.
			string[] stringOptions = options.Split(CultureInfo.InvariantCulture.TextInfo.ListSeparator[0]);

            // Text with any field count other than two is ignored without error, and both options
            // stay as they were.
            if (stringOptions.Length != 2)
				return;

			// Enum.Parse is case-sensitive here and throws on a name that is not a member of
			// MsiPlesseyCheckDigit. CheckDigit is assigned before ShowCheckDigit is parsed, so if
			// the second field fails, the first change remains.
			CheckDigit = (MsiPlesseyCheckDigit)Enum.Parse(typeof(MsiPlesseyCheckDigit), stringOptions[0]);
			// Convert.ToBoolean accepts only "True" or "False" (any case), which matches what
			// bool.ToString writes in ToSettingsString.
			ShowCheckDigit = System.Convert.ToBoolean(stringOptions[1]);
		}
	}
}
