namespace Interleaved2Of5Rendering
{
	internal class Interleaved2Of5Renderer : WideNarrowBarcodeRendering.WideNarrowBarcodeRenderer
	{
		public Interleaved2Of5Renderer ( BarcodeConfiguration.BarcodeImage image ): base ( image )
		{
			WideToNarrowRatio = image.Options.Interleaved2Of5Options.WideToNarrowRatio;
			InsertLeadingZero = image.Options.Interleaved2Of5Options.InsertLeadingZero;
			SetAddCheckDigit ( image.Options.Interleaved2Of5Options.AddCheckDigit );
			SetShowCheckDigit ( image.Options.Interleaved2Of5Options.ShowCheckDigit );
		}

		protected override bool CheckValidity ( )
		{
			// With leading zero insertion on, parity is fixed later in PrepareData, so only the
			// digit check applies here.
			if ( InsertLeadingZero == false )
			{
				// with a check digit added it must have an odd number of digits
				if ( ( Utilities.ValueHelper.IsEven ( SymbolData ( ).GetCodes ( ).Count ) == true )
					&& ( GetAddCheckDigit ( ) == true ) )
					return ( false );

				// if it has no check digit must have even number of digits
				if ( ( Utilities.ValueHelper.IsEven ( SymbolData ( ).GetCodes ( ).Count ) == false )
					&& ( GetAddCheckDigit ( ) == false ) )
					return ( false );
			}
			return ( Utilities.ValueHelper.ContainsAllChars ( SymbolData ( ).GetCodes ( ), "0123456789" ) );
		}

		protected override void PrepareData ( )
		{
			bool evenDigits = Utilities.ValueHelper.IsEven ( SymbolData ( ).GetCodes ( ).Count );
			// if the digit count including any check digit would be odd, add leading 0
			if ( InsertLeadingZero == true )
			{
				// Pads when the final count would be odd: an even count plus a check digit, or an
				// odd count without one. For example "123" with no check digit becomes "0123".
				if ( ( evenDigits && GetAddCheckDigit ( ) ) ||
					( ( evenDigits == false ) && ( GetAddCheckDigit ( ) == false ) ) )
					SymbolData ( ).Update ( "0" + SymbolData ( ).GetResultText ( ), true );
			}
			// factor in the adding of check digit when going forward with pattern generation
			SymbolData ( ).AppendSymbol ( GetAddCheckDigit ( ), CalculateCheckDigit ( ), GetShowCheckDigit ( ) );
		}

		protected override string Encode ( )
		{
			// Even index will be bars, odd index will be spaces
			System.Text.StringBuilder bars = new System.Text.StringBuilder ( );
			System.Text.StringBuilder spaces = new System.Text.StringBuilder ( );
			System.Collections.Generic.List<int> list = GetAddCheckDigit ( ) ? SymbolData ( ).GetExtendedCodes ( ) : SymbolData ( ).GetCodes ( );
			for ( int i = 0; i < list.Count; i++ )
			{
				// Characters hold character codes, so subtracting 48 maps '0'..'9' to 0..9 as an
				// index into DigitPatterns.
				int index = list [i] - 48;
				if ( Utilities.ValueHelper.IsEven ( i ) )
				{
					// even index, bar
					bars.Append ( DigitPatterns [index] );
				}
				else
				{
					spaces.Append ( DigitPatterns [index] );
				}
			}
			// Each digit pair gives five bar widths and five space widths, alternated bar then
			// space, so a pair yields ten pattern characters after the start: narrow bar, narrow
			// space, narrow bar, narrow space.
			System.Text.StringBuilder combined = new System.Text.StringBuilder ( "0000" );
			for ( int i = 0; i < bars.Length; i++ )
			{
				combined.Append ( bars [i] );
				// Assumes bars and spaces hold equal lengths, which needs an even digit count;
				// CheckValidity or PrepareData must make sure of that first.
				combined.Append ( spaces [i] );
			}
			// The stop is wide bar, narrow space, narrow bar; the flags then become 'n' and 'w'.
			combined.Append ( "100" );
			return ( combined.ToString ( ).Replace ( '0', 'n' ).Replace ( '1', 'w' ) );
		}

		/// <summary>
		/// https://en.wikipedia.org/wiki/Interleaved_2_of_5#Interleaved_2_of_5_check_digit
		/// </summary>
		private char CalculateCheckDigit ( )
		{
			// the value starts at 0
			int sum = 0;
			// weight which is alternated between 3x and 1x
			bool oddIndex = true;
			// take a look at the current barcode data
			int nBarcodeDataLen = SymbolData ( ).GetCodes ( ).Count;
			// Weights run from the rightmost digit, 3 then 1 alternating. For "1234": 4*3 + 3 +
			// 2*3 + 1 = 22, so check = (10 - 2) % 10 = 8.
			for ( int nIndex = nBarcodeDataLen - 1; nIndex >= 0; nIndex-- )
			{
				// apply the weight
				int value = SymbolData ( ).GetCodes ( ) [nIndex] - 48;
				sum += oddIndex ? value * 3 : value;
				// alternate
				oddIndex = oddIndex == false;
			}
			// calculate the checksum
			int check = ( 10 - ( sum % 10 ) ) % 10;
			return ( ( char ) ( check + 48 ) );
		}

		/// <summary>
		/// One five-element width pattern per digit 0 to 9, indexed by digit value.
		/// </summary>
		private static readonly string[] DigitPatterns = new string[]
		{
			"00110",
			"10001",
			"01001",
			"11000",
			"00101",
			"10100",
			"01100",
			"00011",
			"10010",
			"01010"
		};

		public bool InsertLeadingZero { get; set; }
		private bool addCheckDigit;

		public bool GetAddCheckDigit ( )
		{
			return ( addCheckDigit );
		}

		public void SetAddCheckDigit ( bool value )
		{
			addCheckDigit = value;
		}

		private bool showCheckDigit;

		public bool GetShowCheckDigit ( )
		{
			return ( showCheckDigit );
		}

		public void SetShowCheckDigit ( bool value )
		{
			showCheckDigit = value;
		}
	}
}
