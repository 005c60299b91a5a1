/*
 * Reports an add-on's module width, its BarSegment text spans, their count and quiet margins.
 */
namespace Metrics
{
    internal interface IAddOnBarcode
    {
        double GetModuleWidth();

        Geometry.BarSegment[] GetElements();

        int GetElementCount();

        double GetQuietMargin();

        double GetRightQuietMargin();
    }
}
