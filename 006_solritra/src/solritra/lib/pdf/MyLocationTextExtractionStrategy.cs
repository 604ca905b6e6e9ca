/*
 * Extends iTextSharp's location-based text extraction. Besides the normal text gathering, it
 * collects each rendered text chunk's lower-left position, its text and the page number given at
 * construction in myPoints.
 */
using iTextSharp.text.pdf.parser;
using System.Collections.Generic;
using iTextSharp.text;

namespace solritra.lib.pdf
{
    public class MyLocationTextExtractionStrategy : LocationTextExtractionStrategy
    {
        private int Page;
        internal List<TextLocation> myPoints = new List<TextLocation>();

        public MyLocationTextExtractionStrategy(int page)
        {
            Page = page;
        }

        public override void RenderText(TextRenderInfo renderInfo)
        {
            try
            {
                // The base call runs first, so the inherited text extraction still sees every
                // chunk.
                base.RenderText(renderInfo);
                var bottomLeft = renderInfo.GetDescentLine().GetStartPoint();
                Vector topRight = renderInfo.GetAscentLine().GetEndPoint();
                // The rectangle spans from the start of the descent line to the end of the ascent
                // line, so its Left and Bottom give the chunk's lower-left corner.
                Rectangle rect = new Rectangle(bottomLeft[Vector.I1],
                    bottomLeft[Vector.I2], topRight[Vector.I1], topRight[Vector.I2]);
                this.myPoints.Add(new TextLocation(rect.Left, rect.Bottom, renderInfo.GetText(), Page));
            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
