/*
 * Holds a pair of integers, a point and a level, set once by the constructor.
 */
namespace solritra.lib.pdf
{
    class FoundedPoint
    {
        internal int point;
        internal int level;

        internal FoundedPoint(int point, int level)
        {
            this.point = point;
            this.level = level;
        }
    }
}
