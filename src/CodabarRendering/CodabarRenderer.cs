/*
 * Renders Codabar symbols on top of the wide/narrow base. The constructor copies the ratio, text
 * flag and start/stop choices from CodabarOptions. PrepareData adds a configured start or stop
 * character when the data lacks one, storing the full list as alt codes and setting the printable
 * text. Encode then turns each alt code into its seven-element pattern, and the base class
 * converts the resulting 'n'/'w' string into widths and rectangles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI.WebControls;

namespace CodabarRendering
{
    class CodabarRenderer : WideNarrowBarcodeRendering.WideNarrowBarcodeRenderer
    {
        /// <summary>
        /// Patterns are indexed by a character's position in Alphabet: seven
        /// elements each, four bars and three spaces, as 'n' (narrow) and 'w' (wide).
        /// </summary>
        private const string Alphabet = "0123456789-$:/.+ABCD";
        private static readonly string[] Patterns = new string[]{"nnnnnww", "nnnnwwn", "nnnwnnw", "wwnnnnn", "nnwnnwn", "wnnnnwn", "nwnnnnw", "nwnnwnn", "nwwnnnn", "wnnwnnn", "nnnwwnn", "nnwwnnn", "wnnnwnw", "wnwnnnw", "wnwnwnn", "nnwnwnw", "nnwwnwn", "nwnwnnw", "nnnwnww", "nnnwwwn"};
        private bool showStartStopInText;
        private bool ShowStartStopInText {
            get
            {
                return showStartStopInText;
            }
            set
            {
                showStartStopInText = value;
            }
        }
        private RenlaLia.Web.CodabarStartStopChar startChar;
        private RenlaLia.Web.CodabarStartStopChar GetStartChar()
        {
            return startChar;
        }
        private void SetStartChar(RenlaLia.Web.CodabarStartStopChar value)
        {
            startChar = value;
        }
        private RenlaLia.Web.CodabarStartStopChar stopChar;
        private RenlaLia.Web.CodabarStartStopChar GetStopChar()
        {
            return stopChar;
        }
        private void SetStopChar(RenlaLia.Web.CodabarStartStopChar value)
        {
            stopChar = value;
        }

        /// <summary>
        /// Must set WideToNarrowRatio here, because the base class reads it when computing units
        /// and building bars.
        /// </summary>
        public CodabarRenderer(BarcodeConfiguration.BarcodeImage image)
            : base(image)
        {
            WideToNarrowRatio = image.Options.CodabarOptions.WideToNarrowRatio;
            ShowStartStopInText = image.Options.CodabarOptions.ShowStartStopInText;
            SetStartChar(image.Options.CodabarOptions.StartChar);
            SetStopChar(image.Options.CodabarOptions.StopChar);
        }

        /// <summary>
        /// Maps the option enum to its letter; a value outside A to D throws
        /// InvalidEnumArgumentException.
        /// </summary>
        private char ToChar(RenlaLia.Web.CodabarStartStopChar startStopChar)
        {
            switch (startStopChar)
            {
                case RenlaLia.Web.CodabarStartStopChar.CharacterA:
                    {
                        return 'A';
                    }
                case RenlaLia.Web.CodabarStartStopChar.CharacterB:
                    {
                        return 'B';
                    }
                case RenlaLia.Web.CodabarStartStopChar.CharacterC:
                    {
                        return 'C';
                    }
                case RenlaLia.Web.CodabarStartStopChar.CharacterD:
                    {
                        return 'D';
                    }
                default:
                    {
                        throw new System.ComponentModel.InvalidEnumArgumentException("startStopChar");
                    }
            }
        }

        protected override bool CheckValidity()
        {
            // The first and last codes may be a start/stop character or a data character;
            // PrepareData adds a missing start or stop.
            bool startValid = Utilities.ValueHelper.ContainsChar(SymbolData().GetCodes()[0], Alphabet);
            // Indexes the first and last code, so at least one code is required; with exactly one
            // code, both checks test the same code and the inner check is skipped.
            bool stopValid = Utilities.ValueHelper.ContainsChar(SymbolData().GetCodes()[SymbolData().GetCodes().Count - 1], Alphabet);
            bool innerValid = true;
            if (SymbolData().GetCodes().Count > 1)
            {
                // Covers everything between the ends: with 5 codes, GetRange(1, 3) checks indexes
                // 1 to 3; with 2 codes the range is empty. Inner codes may not be start/stop
                // letters.
                innerValid = Utilities.ValueHelper.ContainsAllChars(SymbolData().GetCodes().GetRange(1, SymbolData().GetCodes().Count - 2), "0123456789-$:/.+");
            }
            // True only when the ends and the inner codes all pass.
            if (innerValid)
            {
                if (startValid)
                {
                    return stopValid;
                }
            }
            return false;
        }

        protected override void PrepareData()
        {
            // Two copies: codes gains any added start/stop for encoding, and textCodes loses any
            // start/stop already present in the data, for the text.
            List<int> codes = new List<int>(SymbolData().GetCodes());
            List<int> textCodes = new List<int>(codes);
            if (!Utilities.ValueHelper.ContainsChar(codes[0], "A, B, C, or D"))
            {
                codes.Insert(0, ToChar(GetStartChar()));
            }
            else
            {
                textCodes.RemoveAt(0);
            }
            // Tests the last original code; an insert at the front does not change which code is
            // last. With data "123" and start A, stop B, alt codes become "A123B" and the text
            // "123".
            if (!Utilities.ValueHelper.ContainsChar(SymbolData().GetCodes()[SymbolData().GetCodes().Count - 1], "A, B, C, or D"))
            {
                codes.Add(ToChar(GetStopChar()));
            }
            else
            {
                textCodes.RemoveAt(textCodes.Count - 1);
            }
            SymbolData().SetAltCodes(codes);
            // The printable text includes the start and stop only when ShowStartStopInText is set.
            SymbolData().SetResultText(SymbolData().ToPrintableText(this.ShowStartStopInText ? codes : textCodes));
        }

        /// <summary>
        /// Each pattern ends on a bar, so one narrow 'n' space between characters keeps bars and
        /// spaces alternating; with none after the last. Three characters give 7+1+7+1+7 = 23
        /// elements.
        /// </summary>
        protected override string Encode()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Encodes GetAltCodes, the codes with start and stop that PrepareData set.
            for (int i = 0; i < SymbolData().GetAltCodes().Count; i++)
            {
                int code = SymbolData().GetAltCodes()[i];
                builder.Append(GetPattern((char)code));
                if (i < SymbolData().GetAltCodes().Count - 1)
                {
                    builder.Append('n');
                }
            }
            return builder.ToString();
        }

        private static string GetPattern(char c)
        {
            // A char outside Alphabet gives index -1, and Patterns[-1] throws
            // IndexOutOfRangeException.
            int index = Alphabet.IndexOf(c);
            return Patterns[index];
        }
    }
}
