using System;
using System.Collections.Generic;
using Code39BarcodeGeneration;

namespace Code39BarcodeGeneration
{
	/// <summary>
	/// Encodes a string into a Code-39 barcode.
	/// </summary>
	internal class Code39Barcode : WideNarrowBarcodeRendering.WideNarrowBarcodeRenderer
	{

		#region Variables

		/// <summary>
		/// Contains the Code39 values.
		/// </summary>
        private static readonly string[] code39Keys;
		/// <summary>
		/// The 43 characters in the order of their rows in code39Keys and of their modulo-43 values.
		/// </summary>
		private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		private bool showStartStopInText = false;
		private bool addCheckDigit = false;
		private bool showCheckDigit = false;

		#endregion

		#region Properties

		/// <summary>
		/// Gets/Sets whether or not to show Code39's start and stop values.
		/// </summary>
		public bool ShowStartStopInText
		{
			get{ return showStartStopInText; }
			set{ showStartStopInText = value; }
		}

		/// <summary>
		/// Gets whether a check digit is added to the encoded values.
		/// </summary>
		protected bool GetAddCheckDigit()
		{
			return addCheckDigit;
		}

		/// <summary>
		/// Sets whether a check digit is added to the encoded values.
		/// </summary>
		protected void SetAddCheckDigit(bool value)
		{
			addCheckDigit = value;
		}

		/// <summary>
		/// Gets whether the check digit is shown in the text.
		/// </summary>
		protected bool GetShowCheckDigit()
		{
			return showCheckDigit;
		}

		/// <summary>
		/// Sets whether the check digit is shown in the text.
		/// </summary>
		protected void SetShowCheckDigit(bool value)
		{
			showCheckDigit = value;
		}

		#endregion

		#region Constructors

		public Code39Barcode(BarcodeConfiguration.BarcodeImage image) : base(image)
		{
			// The check-digit settings are read here, before any encoding, because PrepareData and
			// Encode depend on them.
			SetAddCheckDigit(image.Options.Code39Options.AddCheckDigit);
			SetShowCheckDigit(image.Options.Code39Options.ShowCheckDigit);
			WideToNarrowRatio = image.Options.Code39Options.WideToNarrowRatio;
		}

		static Code39Barcode()
		{
            // Each pattern holds nine elements, alternating bar and space starting with a bar;
            // exactly three are wide. Rows follow the alphabet order, so inserting or reordering
            // one shifts every later character.
            code39Keys = new string[] { "nnnwwnwnn", //0
							   		    "wnnwnnnnw", //1
									    "nnwwnnnnw", //2
									    "wnwwnnnnn", //3
									    "nnnwwnnnw", //4
									    "wnnwwnnnn", //5
									    "nnwwwnnnn", //6
									    "nnnwnnwnw", //7
									    "wnnwnnwnn", //8
									    "nnwwnnwnn", //9
									    "wnnnnwnnw", //A
									    "nnwnnwnnw", //B
									    "wnwnnwnnn", //C
									    "nnnnwwnnw", //D
									    "wnnnwwnnn", //E
									    "nnwnwwnnn", //F
									    "nnnnnwwnw", //G
									    "wnnnnwwnn", //H
									    "nnwnnwwnn", //I
									    "nnnnwwwnn", //J
									    "wnnnnnnww", //K
									    "nnwnnnnww", //L
									    "wnwnnnnwn", //M
									    "nnnnwnnww", //N
									    "wnnnwnnwn", //O
									    "nnwnwnnwn", //P
									    "nnnnnnwww", //Q
									    "wnnnnnwwn", //R
									    "nnwnnnwwn", //S
									    "nnnnwnwwn", //T
									    "wwnnnnnnw", //U
									    "nwwnnnnnw", //V
									    "wwwnnnnnn", //W
									    "nwnnwnnnw", //X
									    "wwnnwnnnn", //Y
									    "nwwnwnnnn", //Z
									    "nwnnnnwnw", //-
									    "wwnnnnwnn", //.
									    "nwwnnnwnn", //space
									    "nwnwnwnnn", //$
									    "nwnwnnnwn", ///
									    "nwnnnwnwn", //+
									    "nnnwnwnwn" //%
									  };
        }

		#endregion

		#region Methods
		
		/// <summary>
		/// Code39 specific implemenation for calculating the width of the barcode.
		/// </summary>
		/// <returns>Returns the width of the barcode.</returns>
		protected override double ComputeUnits()
		{
			double val = 0;
			string key = EncodedText();

			// Only 'n' and 'w' add width. A narrow element counts as one unit and a wide one as
			// WideToNarrowRatio units, so with ratio 3 a character of six narrow and three wide
			// elements measures 15 units.
			for(int x=0;x < key.Length;x++)
			{
				switch (key[x])
				{
					case 'n':
						val += 1;
						break;
					case 'w':
						val += this.WideToNarrowRatio;
						break;
				}
			}
			return val;
		}


		/// <summary>
		/// Checks to see if the encoded string is a valid Code39 formatted text.
		/// </summary>
		/// <returns>True if it can be encoded, false if otherwise.</returns>
		protected override bool CheckValidity()
		{
			// Characters outside this set must be rejected here, since GetCharacterPattern and
			// CalculateCheckSum cannot look them up.
			return Utilities.ValueHelper.ContainsAllChars(SymbolData().GetCodes(), Alphabet);
		}

		/// <summary>
		/// Generates the encoded value (barcode).
		/// </summary>
		protected override void PrepareData()
		{
			// The check character is computed from the plain values before encoding values are
			// generated, so it never includes itself.
			SymbolData().AppendSymbol(GetAddCheckDigit(), CalculateCheckSum(), GetShowCheckDigit());
		}

		/// <summary>
		/// Builds the narrow/wide pattern of the data between the start and stop '*', with the
		/// check character when one is added.
		/// </summary>
		/// <returns>Returns the pattern of the whole symbol.</returns>
		protected override string Encode()
		{
			//Add on the starting '*'s
			System.Text.StringBuilder pattern = new System.Text.StringBuilder();
			pattern.Append(GetCharacterPattern('*'));
			// A narrow space separates character patterns.
			pattern.Append("n");

			System.Collections.Generic.List<int> codes;
			// When a check digit is added, the list holding it is encoded instead of the plain
			// values.
			if (GetAddCheckDigit())
				codes = SymbolData().GetExtendedCodes();
			else
				codes = SymbolData().GetCodes();
			
			foreach (int code in codes)
			{
				pattern.Append(GetCharacterPattern((char)code));
				pattern.Append("n");
			}
			//Add on the ending '*'
			pattern.Append(GetCharacterPattern('*'));
			return  pattern.ToString();
		}

		/// <summary>
		/// Returns the value of the character c from the array based on code39Keys.
		/// </summary>
		/// <param name="c">The character (A-Z, 0-9 or '*')</param>
		/// <returns>Returns values from the called certin character from the array <value>code39Keys</value></returns>
		protected static string GetCharacterPattern(char c)
		{
			// The start/stop marker is handled apart from the table because '*' has no index in
			// the alphabet string.
			if (c == '*')
				return "nwnnwnwnn";
			else
			{
				// The alphabet string sets each character's index, which selects its row in
				// code39Keys and is its modulo-43 value, so its order must match the table. A
				// character outside it gives -1 and the array access throws.
				int val = Alphabet.IndexOf(c);
				return code39Keys[val];
			}
		}

		/// <summary>
		/// Calculate the checksum character.
		/// </summary>
		/// <returns>Returns a checksum character.</returns>
		private char CalculateCheckSum()
		{
			int val = 0;
			foreach (int code in SymbolData().GetCodes())
			{
				// This index lookup must use the same alphabet order as GetCharacterPattern, or
				// the check character will not match the encoded one.
				val += Alphabet.IndexOf((char)code);
			}
			// The check value is the sum of the characters' alphabet indexes modulo 43. For "AB":
			// 10 + 11 = 21, giving 'L'.
			val %= 43;
			return Alphabet[val];
		}
		#endregion
	}
}
