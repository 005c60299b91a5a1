/*
 * Draws symbols whose encoded text spells each element as 'n' for narrow or 'w' for wide. Narrow
 * is XDimension, and wide is WideToNarrowRatio times that. With ratio 2.5 and XDimension 2, "nwn"
 * counts 4.5 units and gives bars at x 0 and x 7, each 2 wide.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.WebControls;

namespace WideNarrowBarcodeRendering
{
    abstract class WideNarrowBarcodeRenderer : BarcodeRendering.BarcodeRenderer
    {
        /// <summary>
        /// Stays 0 until a subclass constructor sets it, and at 0 wide elements have no width.
        /// </summary>
        private double wideToNarrowRatio;
        protected double WideToNarrowRatio {
            get
            {
                return wideToNarrowRatio;
            }
            set
            {
                wideToNarrowRatio = value;
            }
        }

        protected WideNarrowBarcodeRenderer(BarcodeConfiguration.BarcodeImage image)
            : base(image)
        {
        }

        protected override double ComputeUnits()
        {
            double total = 0;
            foreach (char c in EncodedText())
            {
                // Only 'n' and 'w' count; any other character adds nothing to the total.
                if (c == 'n')
                {
                    total += 1;
                }
                else if (c == 'w')
                {
                    total += WideToNarrowRatio;
                }
            }
            return total;
        }

        protected override List<RectangleF> BuildBars()
        {
            List<RectangleF> rects = new List<RectangleF>();
            float narrow = (float)image.Options.XDimension.Value;
            float wide = (float)(WideToNarrowRatio * narrow);
            // The height is truncated to an int as in the uniform-width renderer.
            float height = (int)image.Options.BarcodeHeight.Value;
            float x = 0f;
            bool isBar = true;
            foreach (char c in EncodedText())
            {
                float width;
                // Every character other than 'n' is drawn wide.
                if (c == 'n')
                {
                    width = narrow;
                }
                else
                {
                    width = wide;
                }
                if (isBar)
                {
                    rects.Add(new RectangleF(x, 0f, width, height));
                }
                isBar = !isBar;
                x += width;
            }
            return rects;
        }
    }
}
