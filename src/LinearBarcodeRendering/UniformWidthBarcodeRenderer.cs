/*
 * Draws symbols whose encoded text gives each element's width in modules as a digit. Elements
 * alternate bar, space, bar, starting with a bar, and only bars become rectangles. For "2131" with
 * XDimension 1, bars sit at x 0 (width 2) and x 3 (width 3), and ComputeUnits returns 7.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.WebControls;
using Utilities;

namespace LinearBarcodeRendering
{
    abstract class UniformWidthBarcodeRenderer : BarcodeRendering.BarcodeRenderer
    {
        protected UniformWidthBarcodeRenderer(BarcodeConfiguration.BarcodeImage image)
            : base(image)
        {
        }

        protected override List<RectangleF> BuildBars()
        {
            List<RectangleF> rects = new List<RectangleF>();
            float xDimension = (float)image.Options.XDimension.Value;
            // The height is truncated to an int before use, so 50.7 draws as 50.
            float height = (int)image.Options.BarcodeHeight.Value;
            float x = 0f;
            bool isBar = true;
            foreach (char c in EncodedText())
            {
                int units = ValueHelper.DigitValue(c);
                float width = (float)(units * xDimension);
                if (isBar)
                {
                    rects.Add(new RectangleF(x, 0f, width, height));
                }
                isBar = !isBar;
                // x advances for spaces too, so each space leaves a gap of its width.
                x += width;
            }
            return rects;
        }

        protected override double ComputeUnits()
        {
            double total = 0;
            foreach (char c in EncodedText())
            {
                int units = ValueHelper.DigitValue(c);
                total += units;
            }
            return total;
        }
    }
}
