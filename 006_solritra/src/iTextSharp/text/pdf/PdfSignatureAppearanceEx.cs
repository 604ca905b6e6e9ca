/*
 * Lets one signature dictionary be shown by several signature widgets, and does the pre-close step
 * of signing: it builds or updates the fields, reserves placeholders in the crypto dictionary,
 * closes the writer and then writes the final /ByteRange. Widgets come from the existing field
 * named FieldName, or else from a new field at PageRect plus one per entry of sigPosList, or else
 * one per page in pagesForInitials. The private fields and methods of PdfSignatureAppearance and
 * PdfStamperImp are reached by name through reflection, so every accessor below depends on those
 * names staying the same. SetSigPosList or setPagesForInitials must be called before PreClose, and
 * PreClose runs once per instance.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text;
using iTextSharp.text.error_messages;
using System.Reflection;
using System.IO;
using iTextSharp.text.pdf.intern;
using iTextSharp.text.xml.xmp;
using System.Linq;
using solritra.lib.pdf;

namespace iTextSharp.text.pdf
{
	/// <summary>
	/// Extends the signature appearance so that one signature dictionary can back several widgets:
	/// extra positions from sigPosList, or a field on each page in pagesForInitials. The
	/// base class's private state is reached by field name through reflection.
	/// </summary>
	class PdfSignatureAppearanceEx :PdfSignatureAppearance
	{
		/// <summary>
		/// Each get or set looks the base field up again by name; if no such field exists, GetField
		/// returns null and the access throws NullReferenceException.
		/// </summary>
		private bool preClosed {
			get {
				return (bool)typeof(PdfSignatureAppearance).GetField("preClosed", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("preClosed", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		private PdfStamperImp writer {
			get {
				return (PdfStamperImp)typeof(PdfSignatureAppearance).GetField("writer", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("writer", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		private PdfStamper stamper {
			get {
				return (PdfStamper)typeof(PdfSignatureAppearance).GetField("stamper", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
		}

		private Dictionary<PdfName, PdfLiteral> exclusionLocations {
			get {
				return (Dictionary<PdfName, PdfLiteral>)typeof(PdfSignatureAppearance).GetField("exclusionLocations", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("exclusionLocations", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		private PdfDictionary cryptoDictionary {
			get {
				return (PdfDictionary)typeof(PdfSignatureAppearance).GetField("cryptoDictionary", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
		}

		private int certificationLevel {
			get {
				return (int)typeof(PdfSignatureAppearance).GetField("certificationLevel", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
		}

		private long[] range {
			get {
				return (long[])typeof(PdfSignatureAppearance).GetField("range", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("range", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		private byte[] bout {
			get {
				return (byte[])typeof(PdfSignatureAppearance).GetField("bout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("bout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		private ByteBuffer sigout {
			get {
				return (ByteBuffer)typeof(PdfSignatureAppearance).GetField("sigout", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
		}

		private int boutLen {
			get {
				return (int)typeof(PdfSignatureAppearance).GetField("boutLen", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("boutLen", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		private string tempFile {
			get {
				return (string)typeof(PdfSignatureAppearance).GetField("tempFile", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
		}

		private System.IO.FileStream raf {
			get {
				return (System.IO.FileStream)typeof(PdfSignatureAppearance).GetField("raf", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(this);
			}
			set {
				typeof(PdfSignatureAppearance).GetField("raf", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, value);
			}
		}

		/// <summary>
		/// Starts empty, so PreClose adds no extra widgets unless SetSigPosList is called.
		/// </summary>
		List<SignaturePosition> sigPosList = new List<SignaturePosition>();
		public PdfSignatureAppearanceEx(PdfStamperImp writer) : base(writer) { }

		public void SetSigPosList(List<SignaturePosition> sigPosList)
		{
			// The caller's list is kept by reference, so later changes to it before PreClose are
			// seen.
			this.sigPosList = sigPosList;
		}

		public PdfSignatureAppearanceEx(PdfStamperEx pdfStamper, PdfStamperImp writer) : base(writer)
		{
			// Writes the base class's private stamper field, which PreClose later reads for
			// MergeVerification and MoreInfo.
			typeof(PdfSignatureAppearance).GetField("stamper", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).SetValue(this, pdfStamper);
		}

		private void MergeVerification(PdfStamper stamper)
		{
			var methods = stamper.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				// Takes the first method with this name on the stamper's runtime type. If no such
				// method exists, FirstOrDefault yields null and Invoke throws a
				// NullReferenceException that the catch below does not handle.
				methods.FirstOrDefault(m => m.Name.Equals("MergeVerification", StringComparison.InvariantCulture)).Invoke(stamper, null);
			}
			catch (TargetInvocationException e)
			{
				// Only exceptions thrown inside MergeVerification are caught here; they are
				// printed and signing goes on.
				Console.WriteLine(e);
			}
		}

		/// <summary>
		/// When set, this replaces sigPosList. The array must not be empty, because element 0
		/// becomes the page of the field named FieldName.
		/// </summary>
		int[] pagesForInitials;

		public void setPagesForInitials(int[] pages)
		{
			// The array is stored as given; PreClose reads element 0 as the page of the field that
			// keeps FieldName.
			pagesForInitials = pages;
		}

		AcroFields GetAcroFields(PdfStamperImp writer)
		{
			var methods = writer.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

			// Invokes the first method named GetAcroFields, whatever its parameters, with no
			// arguments.
			return (AcroFields)methods.FirstOrDefault(m => m.Name.Equals("GetAcroFields", StringComparison.InvariantCulture)).Invoke(writer, null);
		}

		void AddAnnotation(PdfStamperImp writer, PdfFormField field, int page)
		{
			// Selects the overload taking (PdfAnnotation, int) by exact parameter types.
			var method = writer.GetType().GetMethod("AddAnnotation", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(PdfAnnotation), typeof(int) }, null);
			method.Invoke(writer, new object[] { field, page });
		}

		PdfVersionImp GetPdfVersion(PdfStamperImp writer)
		{
			var method = writer.GetType().GetMethod("GetPdfVersion", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return method.Invoke(writer, null) as PdfVersionImp;
		}

		/// <summary>
		/// Builds a signature reference dictionary using the DocMDP transform, with P set to
		/// certificationLevel. It stores the dictionary as the only entry of the crypto
		/// dictionary's /Reference array.
		/// </summary>
		void AddDocMDP(PdfDictionary crypto)
		{
			var reference = new PdfDictionary();
			var param = new PdfDictionary();
			param.Put(PdfName.P, new PdfNumber(certificationLevel));
			param.Put(PdfName.V, new PdfName("1.2"));
			param.Put(PdfName.TYPE, PdfName.TRANSFORMPARAMS);
			reference.Put(PdfName.TRANSFORMMETHOD, PdfName.DOCMDP);
			reference.Put(PdfName.TYPE, PdfName.SIGREF);
			reference.Put(PdfName.TRANSFORMPARAMS, param);
			// Version is a char, so this compares the header's minor digit: for example '5' is
			// below '6' and gets the digest placeholders, while '7' does not.
			if (GetPdfVersion(writer).Version < '6')
			{
				reference.Put(new PdfName("DigestValue"), new PdfString("aa"));
				var loc = new PdfArray();
				loc.Add(new PdfNumber(0));
				loc.Add(new PdfNumber(0));
				reference.Put(new PdfName("DigestLocation"), loc);
				reference.Put(new PdfName("DigestMethod"), new PdfName("MD5"));
			}
			var reader = (PdfReader)typeof(PdfStamperImp).GetField("reader", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).GetValue(writer);
			// Points /Data at the document catalog, taken from the reader trailer's /Root.
			reference.Put(PdfName.DATA, reader.Trailer.Get(PdfName.ROOT));
			var types = new PdfArray();
			types.Add(reference);
			crypto.Put(PdfName.REFERENCE, types);
		}

		void AddFieldMDP(PdfDictionary crypto, PdfDictionary fieldLock)
		{
			var methods = typeof(PdfSignatureAppearance).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Delegates to the base class's private AddFieldMDP, picked by name.
			methods.FirstOrDefault(m => m.Name.Equals("AddFieldMDP", StringComparison.InvariantCulture)).Invoke(this, new object[] { crypto, fieldLock });
		}

		void Close(PdfStamperImp writer, IDictionary < string, string> moreInfo)
		{
			var method = writer.GetType().GetMethod("Close", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IDictionary<string, string>) }, null);
			// Runs the writer's close; PdfLiteral positions are known only after this call.
			method.Invoke(writer, new object[] { moreInfo });
		}

		public override void PreClose(Dictionary<PdfName, int> exclusionSizes)
		{
			// A second call on the same instance throws here.
			if (preClosed)
				throw new DocumentException(MessageLocalization.GetComposedMessage("document.already.pre.closed"));
			MergeVerification(stamper);
			preClosed = true;
			var af = GetAcroFields(writer);
			string name = FieldName;
			bool fieldExists = af.DoesSignatureFieldExist(name);
			PdfIndirectReference refSig = writer.PdfIndirectReference;
			// Sets PDF SigFlags bits 1 and 2: SignaturesExist and AppendOnly.
			writer.SigFlags = 3;
			PdfDictionary fieldLock = null;
			if (fieldExists) {
				// An existing field is merged through its first widget only; sigPosList and
				// pagesForInitials are not used on this path.
				var widget = af.GetFieldItem(name).GetWidget(0);
				writer.MarkUsed(widget);
				fieldLock = widget.GetAsDict(PdfName.LOCK);
				// A lock already on the widget wins; FieldLockDict is attached only when the
				// widget has none.
				if (fieldLock == null && FieldLockDict != null) {
					widget.Put(PdfName.LOCK, writer.AddToBody(FieldLockDict).IndirectReference);
					fieldLock = FieldLockDict;
				}
				// merging existing field with signature
				widget.Put(PdfName.P, writer.GetPageReference(Page));
				widget.Put(PdfName.V, refSig);
				PdfObject obj = PdfReader.GetPdfObjectRelease(widget.Get(PdfName.F));
				int flags = 0;
				if (obj != null && obj.IsNumber())
					flags = ((PdfNumber)obj).IntValue;
				// Existing annotation flags are kept, and only the locked bit is added.
				flags |= PdfAnnotation.FLAGS_LOCKED;
				widget.Put(PdfName.F, new PdfNumber(flags));
				PdfDictionary ap = new PdfDictionary();

				ap.Put(PdfName.N, GetAppearance().IndirectReference);
				widget.Put(PdfName.AP, ap);
			} else {
				if(pagesForInitials == null)
				{
					// New field at Page and PageRect; when the signature is invisible, it gets a
					// zero-size widget instead.
					var field = PdfFormField.CreateSignature(writer);
					field.FieldName = name;
					field.Put(PdfName.V, refSig);
					field.Flags = PdfAnnotation.FLAGS_PRINT | PdfAnnotation.FLAGS_LOCKED;
					if (FieldLockDict != null)
					{
						field.Put(PdfName.LOCK, writer.AddToBody(FieldLockDict).IndirectReference);
						fieldLock = FieldLockDict;
					}
					int p = Page;
					if (!IsInvisible())
					{
						field.SetWidget(PageRect, null);
					}
					else
					{
						field.SetWidget(new Rectangle(0, 0), null);
					}
					field.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, GetAppearance());
					field.Page = p;
					AddAnnotation(writer, field, p);
					// Each extra position becomes a separate field whose V is the same refSig, so
					// all widgets show one signature.
					foreach (SignaturePosition sigPos in sigPosList)
					{
						Rectangle rectangle = sigPos.rectangle;
						var fld = PdfFormField.CreateSignature(writer);
						// Page and coordinates are joined with no separator. For example,
						// FieldName "Sig" with page 2 and rectangle (10,20,110,60) gives
						// "Sig_2102011060".
						fld.FieldName = name + "_" + sigPos.page.ToString() + rectangle.Left.ToString() + rectangle.Bottom.ToString() + rectangle.Right.ToString() + rectangle.Top.ToString();
						fld.Put(PdfName.V, refSig);
						fld.Flags = PdfAnnotation.FLAGS_PRINT | PdfAnnotation.FLAGS_LOCKED;
						if(FieldLockDict != null)
						{
							// Each field adds FieldLockDict to the body again, so every field gets
							// its own indirect copy.
							fld.Put(PdfName.LOCK, writer.AddToBody(FieldLockDict).IndirectReference);
							fieldLock = FieldLockDict;
						}
						if (!IsInvisible())
						{
							fld.SetWidget(sigPos.rectangle, null);
						}
						else
						{
							fld.SetWidget(new Rectangle(0, 0), null);
						}
						fld.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, GetAppearance());
						fld.Page = sigPos.page;
						AddAnnotation(writer, fld, sigPos.page);
					}
				}
				else
				{
					// Each listed page gets a field of its own whose widget sits on that page; the first
					// keeps the name, the others add "_" and the page, and all point V at refSig.
					for(int i = 0; i < pagesForInitials.Length; i++)
					{
						var field = PdfFormField.CreateSignature(writer);
						// For pages {3,5} this gives "Sig" on page 3 and "Sig_5" on page 5. Both
						// widgets use the same PageRect.
						field.FieldName = i == 0 ? name : name + "_" + pagesForInitials[i].ToString();
						field.Put(PdfName.V, refSig);
						field.Flags = PdfAnnotation.FLAGS_PRINT | PdfAnnotation.FLAGS_LOCKED;
						if (FieldLockDict != null)
						{
							field.Put(PdfName.LOCK, writer.AddToBody(FieldLockDict).IndirectReference);
							fieldLock = FieldLockDict;
						}
						if (!IsInvisible())
						{
							field.SetWidget(PageRect, null);
						}
						else
						{
							field.SetWidget(new Rectangle(0, 0), null);
						}
						field.SetAppearance(PdfAnnotation.APPEARANCE_NORMAL, GetAppearance());
						field.Page = pagesForInitials[i];
						AddAnnotation(writer, field, pagesForInitials[i]);
					}
				}
			}

			// Each PdfLiteral reserves a fixed number of bytes in the output; Close fills in its
			// Position, which is used below.
			exclusionLocations = new Dictionary<PdfName, PdfLiteral>();
			if (cryptoDictionary == null) {
				throw new DocumentException("No crypto dictionary defined.");
			} else {
				// 80 bytes are reserved for the /ByteRange array text that is written over it
				// after Close.
				PdfLiteral lit = new PdfLiteral(80);
				exclusionLocations[PdfName.BYTERANGE] = lit;
				cryptoDictionary.Put(PdfName.BYTERANGE, lit);
				foreach (KeyValuePair<PdfName, int> entry in exclusionSizes) {
					PdfName key = entry.Key;
					lit = new PdfLiteral(entry.Value);
					exclusionLocations[key] = lit;
					cryptoDictionary.Put(key, lit);
				}
				if (certificationLevel > 0)
					AddDocMDP(cryptoDictionary);
				if (fieldLock != null)
					AddFieldMDP(cryptoDictionary, fieldLock);
				// Writes the crypto dictionary under refSig, the reference already used as V by
				// every field above.
				writer.AddToBody(cryptoDictionary, refSig, false);
			}
			if (certificationLevel > 0) {
				// add DocMDP entry to root
				PdfDictionary docmdp = new PdfDictionary();

				docmdp.Put(new PdfName("DocMDP"), refSig);
				var fldReader = typeof(PdfStamperImp).GetField("reader", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
				var rdr = (PdfReader)fldReader.GetValue(writer);
				// /Perms goes into the reader's catalog so that Close writes it with the root.
				// Setting the field back stores the same object again.
				rdr.Catalog.Put(new PdfName("Perms"), docmdp);
				fldReader.SetValue(writer, rdr);
			}
			Close(writer, stamper.MoreInfo);

			// The array holds pairs of signed offset and length. Index 0 keeps its default of 0,
			// and the remaining slots first hold the start and end of each exclusion other than
			// /ByteRange.
			range = new long[exclusionLocations.Count * 2];
			long byteRangePosition = exclusionLocations[PdfName.BYTERANGE].Position;
			exclusionLocations.Remove(PdfName.BYTERANGE);
			int idx = 1;
			foreach (PdfLiteral lit in exclusionLocations.Values) {
				long n = lit.Position;
				range[idx++] = n;
				range[idx++] = lit.PosLength + n;
			}
			// Sorts the inner start and end values so that segments follow file order; this
			// assumes exclusions do not overlap.
			Array.Sort(range, 1, range.Length - 2);
			// Turns each later start into a length. For example, [0,s1,e1,s2,e2,x] becomes
			// [0,s1,e1,s2-e1,e2,x]. With one exclusion at 1000 of length 8194, the array is
			// [0,1000,9194,total-9194].
			for (int k = 3; k < range.Length - 2; k += 2)
				range[k] -= range[k - 1];
			if (tempFile == null) {
				bout = sigout.Buffer;
				boutLen = sigout.Size;
				// The last length runs from the end of the final exclusion to the end of the
				// in-memory output.
				range[range.Length - 1] = boutLen - range[range.Length - 2];
				ByteBuffer bf = new ByteBuffer();
				bf.Append('[');
				for (int k = 0; k < range.Length; ++k)
					bf.Append(range[k]).Append(' ');
				bf.Append(']');
				// The bracketed text is copied over the placeholder at byteRangePosition in the
				// buffered output.
				Array.Copy(bf.Buffer, 0, bout, byteRangePosition, bf.Size);
			} else {
				try {
					// The temp-file stream is stored in the base field and left open here.
					raf = new FileStream(tempFile, FileMode.Open, FileAccess.ReadWrite);
					long fileLength = raf.Length;
					range[range.Length - 1] = fileLength - range[range.Length - 2];
					ByteBuffer bf = new ByteBuffer();
					bf.Append('[');
					for (int k = 0; k < range.Length; ++k)
						bf.Append(range[k]).Append(' ');
					bf.Append(']');
					raf.Seek(byteRangePosition, SeekOrigin.Begin);
					raf.Write(bf.Buffer, 0, bf.Size);
				} catch (IOException ioe) {
					// On a write failure, the stream is closed and the temp file deleted before
					// the exception is rethrown.
					try { raf.Close(); } catch { }
					try { File.Delete(tempFile); } catch { }
					throw ioe;
				}
			}
		}
	}
}
