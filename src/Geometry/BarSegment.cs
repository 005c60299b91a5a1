using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Security;

namespace Geometry
{
    /// <summary>
    /// As a struct, a segment is copied on assignment; changing a copy leaves the array element
    /// unchanged.
    /// </summary>
    internal struct BarSegment
    {
        // The span of human-readable text, in modules, and how many characters it holds.
        public double StartModule;
        public double EndModule;
        public int CharacterCount;

        // 'R', 'L' or 'C': where each character sits against its position; 'S' takes the smaller
        // font, 'N' the normal one.
        public char Anchor;
        public char FontSize;
    }
}
