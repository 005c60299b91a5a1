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
        public double XPosition;
        public double YPosition;
        public int Rotation;

        public char StartChar;
        public char StopChar;
    }
}
