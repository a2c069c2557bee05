// Stand-in for the Clipper library: IntPoint, a point with 64-bit integer coordinates.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y) { X = x; Y = y; }
    }
}
