// Replacement for iTextSharp 5's iTextSharp.text.pdf.parser.Vector: a point (x, y, 1).
namespace iTextSharp.text.pdf.parser
{
    public class Vector
    {
        public const int I1 = 0;
        public const int I2 = 1;
        private readonly float[] vals;

        public Vector(float x, float y, float z)
        {
            vals = new[] { x, y, z };
        }

        public float this[int index]
        {
            get { return vals[index]; }
        }
    }
}
