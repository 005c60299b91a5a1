/*
 * Base renderer that turns a barcode image's code data into filled rectangles. Generate runs the
 * subclass steps in a set order: CheckValidity, then PrepareData, Encode, ComputeUnits and
 * BuildBars, storing each result in a field. Draw only paints the stored rectangles, so it must
 * follow a successful Generate; before that, bars is unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BarcodeRendering
{
    abstract class BarcodeRenderer
    {
        protected readonly BarcodeConfiguration.BarcodeImage image;

        private string encodedText;
        protected string EncodedText()
        {
            return encodedText;
        }
        private void SetEncodedText(string value)
        {
            encodedText = value;
        }

        private double unitCount;
        public double UnitCount()
        {
            return unitCount;
        }
        /// <summary>
        /// Public, unlike the other setters here; each successful Generate overwrites it.
        /// </summary>
        public void SetUnitCount(double value)
        {
            unitCount = value;
        }

        private double totalWidth;
        public double TotalWidth()
        {
            return totalWidth;
        }
        private void SetTotalWidth(double value)
        {
            totalWidth = value;
        }

        private bool isValid;
        public bool IsValid()
        {
            return isValid;
        }
        private void SetIsValid(bool value)
        {
            isValid = value;
        }

        /// <summary>
        /// Subclasses read and rewrite the image's shared code sequence through this, so changes
        /// made in PrepareData are what Encode later sees.
        /// </summary>
        protected SymbolModel.CodeSequence SymbolData()
        {
            return image.BarcodeData;
        }

        protected BarcodeRenderer(BarcodeConfiguration.BarcodeImage image)
        {
            this.image = image;
        }

        public bool Generate()
        {
            // On failure the method returns before any other step, and the other fields keep
            // whatever an earlier run set.
            SetIsValid(CheckValidity());
            if (!IsValid())
            {
                return false;
            }
            // PrepareData must run before Encode because subclasses use it to rewrite the codes
            // that Encode reads.
            PrepareData();
            SetEncodedText(Encode());
            SetUnitCount(ComputeUnits());
            // Width is units times XDimension, truncated to an int: 10.5 units at 1.5 gives 15.75,
            // stored as 15.
            SetTotalWidth((int)(UnitCount() * image.Options.XDimension.Value));
            bars = BuildBars();
            return true;
        }

        private List<System.Drawing.RectangleF> bars;
        /// <summary>
        /// Shifts every stored rectangle by origin, fills them all in one call with one solid
        /// brush, then disposes the brush.
        /// </summary>
        public void Draw(System.Drawing.Graphics graphics, System.Drawing.Color color, System.Drawing.PointF origin)
        {
            List<System.Drawing.RectangleF> rects = new List<System.Drawing.RectangleF>(bars.Count);
            for (int i = 0; i < bars.Count; i++)
            {
                rects.Add(new System.Drawing.RectangleF(origin.X + bars[i].X, origin.Y + bars[i].Y, bars[i].Width, bars[i].Height));
            }
            System.Drawing.Brush brush = new System.Drawing.SolidBrush(color);
            graphics.FillRectangles(brush, rects.ToArray());
            brush.Dispose();
        }

        /// <summary>
        /// Does nothing by default; subclasses override it when codes need adjusting before
        /// encoding.
        /// </summary>
        protected virtual void PrepareData()
        {
        }
        protected abstract string Encode();
        protected abstract List<System.Drawing.RectangleF> BuildBars();
        protected abstract double ComputeUnits();
        protected abstract bool CheckValidity();
    }
}
