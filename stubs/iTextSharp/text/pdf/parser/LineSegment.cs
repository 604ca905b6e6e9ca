// Replacement for iTextSharp 5's iTextSharp.text.pdf.parser.LineSegment.
namespace iTextSharp.text.pdf.parser
{
    public class LineSegment
    {
        private readonly Vector startPoint;
        private readonly Vector endPoint;

        public LineSegment(Vector startPoint, Vector endPoint)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        public Vector GetStartPoint()
        {
            return startPoint;
        }

        public Vector GetEndPoint()
        {
            return endPoint;
        }
    }
}
