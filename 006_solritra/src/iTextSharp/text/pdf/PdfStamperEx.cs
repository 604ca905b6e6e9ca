/*
 * Stamper subclass whose CreateSignature wires in PdfSignatureAppearanceEx instead of the base
 * appearance. It sends all output to an in-memory buffer, and the signature appearance later uses
 * that buffer to write the final bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

using iTextSharp.text;
using iTextSharp.text.error_messages;
using iTextSharp.text.exceptions;
using iTextSharp.text.io;
using iTextSharp.text.pdf.intern;
using iTextSharp.text.xml;

namespace iTextSharp.text.pdf
{
	class PdfStamperEx : PdfStamper
	{
		protected PdfSignatureAppearanceEx sigAppEx;
		public PdfSignatureAppearanceEx SignatureAppearanceEx {
			get {
				return sigAppEx;
			}
		}

		public PdfStamperEx(PdfReader reader, Stream os, char pdfVersion, bool append) : base(reader, os, pdfVersion, append)
		{
		}

		public static new PdfStamperEx CreateSignature(PdfReader reader, Stream os, char pdfVersion, bool append)
		{
			ByteBuffer bout = new ByteBuffer();
			PdfStamperEx stp = new PdfStamperEx(reader, bout, pdfVersion, append);
			// The appearance gets the inner writer, and then the outer stamper through SetStamper.
			// Sigout is the buffer, and Originalout is the caller's stream.
			stp.sigAppEx = new PdfSignatureAppearanceEx(stp.stamper);
			stp.sigAppEx.Sigout = bout;
			stp.sigAppEx.Originalout = os;
			stp.sigAppEx.SetStamper(stp);
			stp.hasSignature = true;
			PdfDictionary catalog = reader.Catalog;
			PdfDictionary acroForm = (PdfDictionary)PdfReader.GetPdfObject(catalog.Get(PdfName.ACROFORM), catalog);
			if (acroForm != null) {
				// NeedAppearances is removed so that a viewer does not regenerate field
				// appearances in the signed file.
				acroForm.Remove(PdfName.NEEDAPPEARANCES);
				stp.stamper.MarkUsed(acroForm);
			}
			return stp;
		}
	}
}
