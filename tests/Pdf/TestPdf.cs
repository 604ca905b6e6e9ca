/*
 * Builds small PDFs in memory from lines of text, and runs poppler's command-line tools on PDF
 * bytes saved to temporary files. Make gives the catalog object 1, the page tree object 2 and the
 * font object 3, then adds a content stream and a page for each page. It fills in the page tree
 * once every page is known, and writes the cross-reference table from the offsets it recorded.
 * PdfSig and Ink both go through Run, which waits for the process and returns its standard output
 * followed by its standard error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests.Pdf
{
    /// <summary>
    /// Test PDFs written by hand (Helvetica text at given places, A4 pages), and the checks of poppler: pdfsig and pdftoppm.
    /// </summary>
    static class TestPdf
    {
        /// <summary>One page per entry; each entry is lines "x y text".</summary>
        public static byte[] Make(params string[][] pages)
        {
            var objs = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var kids = new List<string>();
            foreach (string[] lines in pages)
            {
                // Each line is split into at most three parts, so the text keeps its spaces: "72
                // 700 Hello world" becomes "BT /F1 12 Tf 72 700 Td (Hello world) Tj ET". A line
                // with fewer than three parts throws.
                string content = string.Concat(lines.Select(l => l.Split(new[] { ' ' }, 3)).Select(p => "BT /F1 12 Tf " + p[0] + " " + p[1] + " Td (" + p[2] + ") Tj ET\n"));
                // The length counts characters, which equals bytes because the result is encoded
                // as ASCII, one byte per character.
                objs.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "endstream");
                // At this point objs.Count is the 1-based number of the stream just added. For the
                // first page it is 4, giving "/Contents 4 0 R"; the page itself then becomes
                // object 5.
                objs.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + objs.Count + " 0 R >>");
                kids.Add(objs.Count + " 0 R");
            }
            // Slot 1 was held as null so that the page tree stays object 2, which every page's
            // /Parent names; it can only be written once all the kids are known.
            objs[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + kids.Count + " >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Count; i++)
            {
                // Offsets are taken before each object's "n 0 obj" line and serve as byte offsets
                // for the same one-byte-per-character reason.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // There are Count + 1 entries, because entry 0 is the head of the free list.
            pdf.Append("xref\n0 ").Append(objs.Count + 1).Append("\n0000000000 65535 f \n");
            // Each entry must be exactly 20 bytes: a 10-digit offset, a 5-digit generation, "n"
            // and the line end.
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objs.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        public static string Run(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false });
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        /// <summary>What pdfsig says of the signatures of the PDF.</summary>
        public static string PdfSig(byte[] pdf)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, pdf);
            // The temp file is deleted even when Run throws.
            try { return Run("pdfsig", path); }
            finally { File.Delete(path); }
        }

        /// <summary>
        /// The share of dark pixels inside the box (PDF points, from the bottom left) of a page
        /// rendered by pdftoppm at 72 dpi in grey.
        /// </summary>
        public static double Ink(byte[] pdf, int page, float llx, float lly, float urx, float ury)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, pdf);
            try
            {
                // With -singlefile, and the path as the output root, pdftoppm writes path +
                // ".pgm".
                Run("pdftoppm", "-r 72 -gray -singlefile -f " + page + " -l " + page + " " + path + " " + path);
                byte[] pgm = File.ReadAllBytes(path + ".pgm");
                File.Delete(path + ".pgm");
                // P5 header: "P5\n<w> <h>\n255\n"
                string[] head = Encoding.ASCII.GetString(pgm, 0, 40).Split(new[] { '\n', ' ' }, 5);
                int w = int.Parse(head[1]), h = int.Parse(head[2]);
                // At 255 levels each pixel is one byte, so the pixels are the last w*h bytes and
                // the header's length need not be known.
                int start = pgm.Length - w * h, dark = 0, all = 0;
                // PDF y counts up from the bottom and image rows count down from the top of an A4
                // page 842 points high, one pixel per point at 72 dpi. For example, lly 700 and
                // ury 712 give rows 130 to 141.
                for (int y = (int)(842 - ury); y < (int)(842 - lly); y++)
                    for (int x = (int)llx; x < (int)urx; x++, all++)
                        if (pgm[start + y * w + x] < 160) dark++;
                // An empty box leaves all at 0, and 0.0/0 gives NaN.
                return (double)dark / all;
            }
            finally { File.Delete(path); }
        }
    }
}
