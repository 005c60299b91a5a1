/*
 * Turns a source string into integer codes, where caret escapes become numbers and other
 * characters their char values, and keeps a printable text built from those codes. Load stores the
 * source (optionally), parses the codes, then rebuilds the result text. The Append methods parse
 * the stored source plus extra text into extendedCodes without touching sourceText or codes.
 * FillPlaceholders then reshapes the current result text, which the next Load or Append call
 * replaces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RenlaLia.Web;
using System.Text.RegularExpressions;
using System.Drawing.Text;
using System.Windows.Forms;

namespace SymbolModel
{
	internal class CodeSequence
	{
		private string sourceText;

		private List<int> codes;

		private List<int> altCodes;

		private List<int> extendedCodes;

		private string resultText;

		public string GetSourceText()
		{
			return sourceText;
		}

		private void SetSourceText(string value)
		{
			sourceText = value;
		}

		public List<int> GetCodes()
		{
			return codes;
		}

		private void SetCodes(List<int> value)
		{
			codes = value;
		}

		public List<int> GetAltCodes()
		{
			return altCodes;
		}

		public void SetAltCodes(List<int> value)
		{
			altCodes = value;
		}

		public List<int> GetExtendedCodes()
		{
			return extendedCodes;
		}

		private void SetExtendedCodes(List<int> value)
		{
			extendedCodes = value;
		}

		public string GetResultText()
		{
			return resultText;
		}

		public void SetResultText(string value)
		{
			resultText = value;
		}

		public CodeSequence(string text)
		{
			Load(text, true);
		}

		/// <summary>
		/// With storeSource false, sourceText keeps its earlier value, and later Append calls
		/// extend that older text rather than this one.
		/// </summary>
		private void Load(string text, bool storeSource)
		{
			if (storeSource)
			{
				SetSourceText(text);
			}
			SetCodes(ParseCodes(text));
			SetResultText(ToPrintableText(GetCodes()));
		}

		public void Update(string text, bool storeSource = true)
		{
			Load(text, storeSource);
		}

		/// <summary>
		/// With extend false, the result is only rebuilt from codes, which drops any earlier
		/// extension or placeholder filling.
		/// </summary>
		public void AppendSymbol(bool extend, char symbol, bool useExtended)
		{
			if (extend)
			{
				SetExtendedCodes(ParseCodes(GetSourceText() + symbol.ToString()));
				SetResultText(ToPrintableText(useExtended ? GetExtendedCodes() : GetCodes()));
			}
			else
			{
				SetResultText(ToPrintableText(GetCodes()));
			}
		}

		public void AppendText(bool extend, string text, bool useExtended)
		{
			if (extend)
			{
				SetExtendedCodes(ParseCodes(GetSourceText() + text));
				SetResultText(ToPrintableText(useExtended ? GetExtendedCodes() : GetCodes()));
			}
			else
			{
				SetResultText(ToPrintableText(GetCodes()));
			}
		}

		private static List<int> ParseCodes(string text)
		{
			List<int> list = new List<int>();
			// A caret followed by three digits or a keyword, in any case, is one token, and every
			// other character is its own token. The dot does not match a newline, so newlines are
			// dropped.
			MatchCollection matchCollection = Regex.Matches(text, "\\^(\\d{3}|FNC1|C40|TEXT|X12|EDIT|SHIFT)|.", RegexOptions.IgnoreCase);
			foreach (Match item in matchCollection)
			{
				if (!string.IsNullOrEmpty(item.Value))
				{
					list.Add(GetCodeValue(item.Value));
				}
			}
			return list;
		}

		public string ToPrintableText(IEnumerable<int> input)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (int item in input)
			{
				// Only printable ASCII is kept: codes [65, 29, 1001, 66] give "AB".
				if (item >= 32 && item <= 126)
				{
					stringBuilder.Append((char)item);
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// A plain character, a lone caret among them, maps to its char value. For "^" followed by
		/// three digits, those digits are the code, so "^029" gives 29. Escape words are read in any
		/// case. An escape that this method doesn't map gives -1.
		/// </summary>
		private static int GetCodeValue(string token)
		{
			if (token[0] != '^' || token.Length == 1)
			{
				return token[0];
			}
			int result = -1;
			switch (token.ToUpperInvariant())
			{
			case "^C40":
			case "^C402":
				return 94;
			case "^TEXT":
			case "^TEXT2":
				return 1001;
			case "^X12":
			case "^X122":
				return 1002;
			case "^EDIT":
			case "^EDIT2":
				return 1003;
			case "^SHIFT":
			case "^SHIFT2":
				return 1004;
			}
			// Every escape reaching here has at least three characters after the caret. "^FNC1"
			// reads "FNC", fails to parse and gives -1.
			if (!int.TryParse(token.Substring(1, 3), out result))
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// Each '?' takes the next result character and other pattern characters are copied; once
		/// the result runs out, the rest of the pattern is dropped, and any unused result
		/// characters are appended. Result "ABCD" with pattern "?-?" gives "A-BCD".
		/// </summary>
		public void FillPlaceholders(string pattern)
		{
			int length = GetResultText().Length;
			int index = 0;
			string text = "";
			foreach (char c in pattern)
			{
				if (index >= length)
				{
					break;
				}
				switch (c)
				{
				case '?':
					text += GetResultText()[index++];
					break;
				default:
					text += c;
					break;
				}
			}
			if (index < length)
			{
				text += GetResultText().Substring(index);
			}
			SetResultText(text);
		}
	}
}
