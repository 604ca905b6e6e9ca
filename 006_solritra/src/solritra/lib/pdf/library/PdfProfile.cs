/*
 * Prepared documents go into tempDataList, their DER signed attributes into otherList and the
 * base64 digests to sign into hashList, all at the same index, and AppendSignautre later walks
 * these lists in that order. Placement strings such as "llx,lly,urx,ury", "x,y" and "w,h" are
 * parsed by _numbers and checked against the reader's pages, and a box can also be found by
 * searching the page text. _draw paints the appearance layers from the profile's picture, icons,
 * font settings and filled-in text. A subclass can change the SubFilter and the signed attributes
 * through the two virtual hooks.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.parser;
using iTextSharp.text.pdf.security;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using PkcsObjectIdentifiers = Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers;
using Time = Org.BouncyCastle.Asn1.Cms.Time;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;
using solritra.lib.common.library;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace solritra.lib.pdf.library
{
    /// <summary>
    /// PDF profile. GenerateHash prepares each PDF in append mode with the signature field
    /// (visible or not, with its extra widgets) and a blank signature of 10240 + ltvSize +
    /// tsaSize bytes, and gives the hash of the CMS signed attributes to sign. AppendSignautre
    /// builds the CMS around the signatures made outside (RSA over those hashes) and writes it into
    /// the reserved Contents. GenerateHash must run before AppendSignautre on the same profile.
    /// </summary>
    public class PdfProfile : Profile
    {
        /// <summary>
        /// When true, GenerateHash also adds the morePositionsText boxes; no method here sets it,
        /// so callers set the field directly.
        /// </summary>
        public bool isArrayPositionIdentifier;
        /// <summary>
        /// Read only for visible signatures; the page list passed to setPagesForInitials starts
        /// with the main page and then lists every other page.
        /// </summary>
        public bool isPlaceAll;
        /// <summary>
        /// When false, GenerateHash uses a zero-size field on page 1, and none of the position or
        /// drawing fields are used.
        /// </summary>
        public bool visibleSignature;
        /// <summary>
        /// Parsed by _page; a blank value means page 1 for a coordinate box, but means a search of
        /// every page for a text box.
        /// </summary>
        public string pageNo = "";
        /// <summary>
        /// Used only when identifier is blank, since a non-blank identifier switches GenerateHash
        /// to the text search.
        /// </summary>
        public string coordinate = "";
        public string rectangleOffset = "";
        public string rectangleSize = "";
        public string identifier = "";
        /// <summary>Extra widgets: {page, coordinate}.</summary>
        public List<string[]> morePositions = new List<string[]>();
        /// <summary>Extra widgets next to a text: {page, offset, size, identifier}.</summary>
        public List<string[]> morePositionsText = new List<string[]>();
        public byte[] image;
        public ImageProfile imageProfile = ImageProfile.IMAGE_LEFT;
        public byte[] background;
        public List<byte[]> icons = new List<byte[]>();
        /// <summary>
        /// Kept parallel to icons by AddLayer0Icon, so _draw pairs icons[i] with iconPositions[i].
        /// </summary>
        public List<string> iconPositions = new List<string>();
        public DefaultFont font = DefaultFont.D_Times;
        public float fontSize = 12;
        public float lineSpacing = 1.5f;
        public TextAlignment alignment = TextAlignment.ALIGN_LEFT;
        public DefaultColor color = DefaultColor.BLACK;
        public string textContent = "";
        public string reason = "";
        public string location = "";
        /// <summary>
        /// A .NET custom date format used for {date}; it is applied with the current culture.
        /// </summary>
        public string dateFormat = "dd/MM/yyyy";

        /// <summary>
        /// Only name, tsa, revocation and lta come from the form; every look and position setting
        /// keeps its default until a setter is called.
        /// </summary>
        public PdfProfile(PdfForm form, Algorithm algorithm) : base(algorithm)
        {
            FormAttribute formAttribute = FormAttribute.Load(form);
            name = formAttribute.name;
            tsa = formAttribute.tsa;
            revocation = formAttribute.revocation;
            lta = formAttribute.lta;
        }

        /// <summary>
        /// Signing time and the format of {date}. DateTime.MinValue (a sign time that was not
        /// given or not understood) means now.
        /// </summary>
        public void SetSigningTime(DateTime date, string format)
        {
            // For example, SetSigningTime(DateTime.MinValue, "dd/MM/yyyy") stores the current
            // local time and shows {date} as day/month/year.
            SetSigningTime(date == DateTime.MinValue ? DateTime.Now : date);
            dateFormat = format;
        }

        /// <summary>Page number and box "llx,lly,urx,ury" in points; an empty page is page 1.</summary>
        public void SetVisibleSignature(string page, string coordinate)
        {
            visibleSignature = true;
            pageNo = page;
            this.coordinate = coordinate;
        }

        /// <summary>
        /// The box of size "width,height" at offset "x,y" from the first place where the text is
        /// found on the page.
        /// </summary>
        public void SetVisibleSignature(string page, string offset, string size, string identifier)
        {
            // This leaves coordinate empty, and the non-blank identifier then makes GenerateHash
            // call _positionText instead of _position.
            SetVisibleSignature(page, "");
            rectangleOffset = offset;
            rectangleSize = size;
            this.identifier = identifier;
        }

        /// <summary>As above, at the first place the text is found in the document.</summary>
        public void SetVisibleSignature(string offset, string size, string identifier)
        {
            // An empty page makes _positionText try pages 1 to N in order and keep the first
            // match.
            SetVisibleSignature("", offset, size, identifier);
        }

        /// <summary>With isPlaceAll the same box is shown on every page.</summary>
        public void SetVisibleSignature(string offset, string size, string identifier, bool isPlaceAll)
        {
            SetVisibleSignature(offset, size, identifier);
            this.isPlaceAll = isPlaceAll;
        }

        /// <summary>
        /// The page and coordinate are only checked by _position during GenerateHash, so a bad
        /// entry throws there and stops the whole batch.
        /// </summary>
        public void AddMoreSignaturePosition(string page, string coordinate)
        {
            morePositions.Add(new[] { page, coordinate });
        }

        /// <summary>Used when isArrayPositionIdentifier is set; an empty page searches the document.</summary>
        public void AddMoreSignaturePositionText(string page, string offset, string size, string identifier)
        {
            morePositionsText.Add(new[] { page, offset, size, identifier });
        }

        /// <summary>The picture beside the text, its side given by the ImageProfile.</summary>
        public void SetImage(byte[] image, ImageProfile imageProfile)
        {
            this.image = image;
            this.imageProfile = imageProfile;
        }

        /// <summary>A picture stretched over the whole box, under everything else.</summary>
        public void SetBackground(byte[] background)
        {
            this.background = background;
        }

        public void SetFont(DefaultFont font, float fontSize, float lineSpacing, TextAlignment alignment, DefaultColor color)
        {
            this.font = font;
            this.fontSize = fontSize;
            this.lineSpacing = lineSpacing;
            this.alignment = alignment;
            this.color = color;
        }

        /// <summary>The text, with {signby} {date} {reason} {location} {email} filled at hashing.</summary>
        public void SetTextContent(string textContent)
        {
            this.textContent = textContent;
        }

        public void SetReason(string reason)
        {
            this.reason = reason;
        }

        public void SetLocation(string location)
        {
            this.location = location;
        }

        /// <summary>An icon in layer 0 at "llx,lly,urx,ury" inside the box; a null icon adds nothing.</summary>
        public void AddLayer0Icon(byte[] icon, string position)
        {
            // Skipping a null icon keeps icons and iconPositions the same length.
            if (icon == null) return;
            icons.Add(icon);
            iconPositions.Add(position);
        }

        /// <summary>The CMS SubFilter.</summary>
        protected virtual PdfName _subFilter()
        {
            return PdfName.ADBE_PKCS7_DETACHED;
        }

        /// <summary>The signed attributes: content type, signing time and message digest.</summary>
        protected virtual Asn1EncodableVector _signedAttributes(byte[] digest, X509Certificate cert)
        {
            // The signing time comes from the same timeMillis ticks as sap.SignDate, so the
            // attribute and the dictionary's M agree; a DateTime built from ticks has an
            // unspecified kind, which ToUniversalTime treats as local time.
            var v = new Asn1EncodableVector();
            v.Add(new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.ContentType, new DerSet(PkcsObjectIdentifiers.Data)));
            v.Add(new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.SigningTime, new DerSet(new Time(new DateTime(timeMillis).ToUniversalTime()))));
            v.Add(new Org.BouncyCastle.Asn1.Cms.Attribute(CmsAttributes.MessageDigest, new DerSet(new DerOctetString(digest))));
            return v;
        }

        public override void GenerateHash(List<byte[]> dataToBeSign)
        {
            // certificates[0] is taken as the signer, both for the {signby} and {email} text and
            // for the signed attributes.
            X509Certificate cert = new X509CertificateParser().ReadCertificate(certificates[0]);
            foreach (byte[] pdf in dataToBeSign)
            {
                PdfReader reader = new PdfReader(pdf);
                MemoryStream baos = new MemoryStream();
                // Append mode writes a new incremental revision, so bytes and signatures already
                // in the file stay unchanged.
                PdfStamperEx stp = PdfStamperEx.CreateSignature(reader, baos, '\0', true);
                PdfSignatureAppearanceEx sap = stp.SignatureAppearanceEx;
                sap.Reason = reason;
                sap.Location = location;
                sap.SignDate = new DateTime(timeMillis);
                // A set signatureId gives every document the same field name; otherwise each
                // document gets a fresh name of "Signature" plus 32 hex digits.
                string fieldName = signatureId ?? "Signature" + Guid.NewGuid().ToString("N");
                if (!visibleSignature)
                {
                    // A zero-size rectangle makes the field invisible while still creating the
                    // signature.
                    sap.SetVisibleSignature(new Rectangle(0, 0), 1, fieldName);
                }
                else
                {
                    SignaturePosition main = identifier.Trim() != ""
                        ? _positionText(reader, pageNo, rectangleOffset, rectangleSize, identifier)
                        : _position(reader, pageNo, coordinate);
                    sap.SetVisibleSignature(main.rectangle, main.page, fieldName);
                    // _draw reads the width and height of layer 0, so it has to run after
                    // SetVisibleSignature has set the rectangle.
                    _draw(sap, cert);
                    // All extra boxes are resolved against the same reader; any bad page, box or
                    // missing text throws before the blank signature is reserved.
                    List<SignaturePosition> positions = morePositions.Select(p => _position(reader, p[0], p[1])).ToList();
                    if (isArrayPositionIdentifier)
                        positions.AddRange(morePositionsText.Select(p => _positionText(reader, p[0], p[1], p[2], p[3])));
                    sap.SetSigPosList(positions);
                    if (isPlaceAll)
                        sap.setPagesForInitials(new[] { main.page }.Concat(Enumerable.Range(1, reader.NumberOfPages).Where(p => p != main.page)).ToArray());
                }
                // The reserved size is in bytes, and the Contents hex string takes twice that;
                // ltvSize and tsaSize add room for revocation data and a time-stamp token.
                MakeSignature.SignExternalContainer(sap, new ExternalBlankSignatureContainer(PdfName.ADOBE_PPKLITE, _subFilter()), 10240 + ltvSize + tsaSize);
                byte[] prepared = baos.ToArray();
                // The range is {0, length before the Contents string, offset after it, length to
                // the end of the file}.
                long[] range = _byteRange(prepared);
                var digest = HashAlgorithm.Create(algorithmAttr.value);
                // Hashing skips the Contents gap. For example, range {0, 1000, 21482, 500} hashes
                // bytes 0 to 999 and 21482 to 21981; a 10240-byte reserve is 20480 hex digits plus
                // the two angle brackets, which puts the second part at 1000 + 20482.
                digest.TransformBlock(prepared, 0, (int)range[1], null, 0);
                digest.TransformFinalBlock(prepared, (int)range[2], (int)range[3]);
                // The outside RSA signature must cover these exact DER bytes, so they are kept in
                // otherList and reused unchanged by AppendSignautre.
                byte[] attributes = new DerSet(_signedAttributes(digest.Hash, cert)).GetDerEncoded();
                // The signer receives only this base64 digest of the attributes, never the
                // document.
                hashList.Add(Convert.ToBase64String(HashAlgorithm.Create(algorithmAttr.value).ComputeHash(attributes)));
                tempDataList.Add(prepared);
                otherList.Add(attributes);
            }
        }

        /// <summary>
        /// signatureList[i] must be the signature over hashList[i], because it is matched to
        /// tempDataList[i] and otherList[i] by index.
        /// </summary>
        public override List<byte[]> AppendSignautre(List<string> signatureList)
        {
            List<byte[]> signedList = new List<byte[]>();
            X509CertificateParser parser = new X509CertificateParser();
            X509Certificate cert = parser.ReadCertificate(certificates[0]);
            // The same identifier, with NULL parameters, goes both in the SignerInfo and in the
            // SignedData digest set.
            AlgorithmIdentifier digestAlgorithm = new AlgorithmIdentifier(new DerObjectIdentifier(algorithmAttr.oid), DerNull.Instance);
            for (int i = 0; i < tempDataList.Count; i++)
            {
                byte[] signature = Convert.FromBase64String(signatureList[i]);
                Asn1Set unsigned = null;
                // The time-stamp covers the signature value and is stored as an unsigned
                // attribute, so it does not change what was signed.
                if (tsa)
                {
                    byte[] token = _timeStampToken(signature);
                    unsigned = new DerSet(new Org.BouncyCastle.Asn1.Cms.Attribute(PkcsObjectIdentifiers.IdAASignatureTimeStampToken, new DerSet(Asn1Object.FromByteArray(token))));
                }
                // The signer is named by issuer and serial, the signed attributes are parsed back
                // from the stored bytes, and the algorithm is recorded as rsaEncryption.
                SignerInfo signerInfo = new SignerInfo(
                    new SignerIdentifier(new IssuerAndSerialNumber(cert.IssuerDN, cert.SerialNumber)),
                    digestAlgorithm,
                    Asn1Set.GetInstance(Asn1Object.FromByteArray(otherList[i])),
                    new AlgorithmIdentifier(PkcsObjectIdentifiers.RsaEncryption, DerNull.Instance),
                    new DerOctetString(signature),
                    unsigned);
                // Every given certificate goes into the CMS, with the signer certificate first.
                Asn1EncodableVector certs = new Asn1EncodableVector();
                foreach (byte[] c in certificates)
                    certs.Add(Asn1Object.FromByteArray(c));
                Asn1EncodableVector crlList = new Asn1EncodableVector();
                // CRLs are added only when revocation is set and crls is non-null; an empty list
                // leaves the CRL field out altogether.
                if (revocation && crls != null)
                    foreach (byte[] c in crls)
                        crlList.Add(Asn1Object.FromByteArray(c));
                // The encapsulated content is Data with no content, which makes the signature
                // detached over the ByteRange.
                SignedData signedData = new SignedData(
                    new DerSet(digestAlgorithm),
                    new ContentInfo(CmsObjectIdentifiers.Data, null),
                    new DerSet(certs),
                    crlList.Count > 0 ? new DerSet(crlList) : null,
                    new DerSet(signerInfo));
                byte[] cms = new ContentInfo(CmsObjectIdentifiers.SignedData, signedData).GetDerEncoded();

                // Working on a clone leaves tempDataList holding the blank version, so calling the
                // method again starts from unsigned bytes.
                byte[] pdf = (byte[])tempDataList[i].Clone();
                long[] range = _byteRange(pdf);
                // The Contents string is "<...>" between the two parts of the ByteRange.
                int start = (int)range[1] + 1;
                // For example, with range[1] = 1000 and range[2] = 21482, writing starts at 1001
                // just after '<', and room is 20480 hex digits, which is 10240 bytes.
                int room = (int)(range[2] - range[1] - 2);
                byte[] hex = Encoding.ASCII.GetBytes(TSAClient.byteArrayToHexString(cms));
                if (hex.Length > room)
                {
                    // The message gives sizes in bytes, since each byte takes two hex digits.
                    throw new Exception("Not enough space for the signature: " + hex.Length / 2 + " bytes, " + room / 2 + " reserved");
                }
                // Writing in place keeps the file length, so the ByteRange and the offsets in the
                // revision stay valid; any unused part of the gap keeps the padding written when
                // the space was reserved.
                Array.Copy(hex, 0, pdf, start, hex.Length);
                signedList.Add(pdf);
            }
            return signedList;
        }

        /// <summary>
        /// The ByteRange of the signature just prepared: the last one in the file, because the
        /// revision is appended.
        /// </summary>
        static long[] _byteRange(byte[] pdf)
        {
            // ASCII decoding gives one character per byte, so string indexes are also byte offsets
            // in the file.
            string text = Encoding.ASCII.GetString(pdf);
            int at = text.LastIndexOf("/ByteRange", StringComparison.Ordinal);
            int open = text.IndexOf('[', at);
            string inner = text.Substring(open + 1, text.IndexOf(']', open) - open - 1);
            // For example, "[0 1000 21482 500 ]" gives {0, 1000, 21482, 500}; extra spaces are
            // dropped before parsing.
            return inner.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => long.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>The time-stamp token over the signature value, from iTSAClient or tsaData.</summary>
        byte[] _timeStampToken(byte[] signature)
        {
            // A configured client is used first, and the imprint uses that client's own digest
            // rather than algorithmAttr.
            if (iTSAClient != null)
            {
                var digest = iTSAClient.GetMessageDigest();
                byte[] imprint = new byte[digest.GetDigestSize()];
                digest.BlockUpdate(signature, 0, signature.Length);
                digest.DoFinal(imprint, 0);
                return iTSAClient.GetTimeStampToken(imprint);
            }
            // Otherwise a request is posted to the URL in tsaData[0], hashed with algorithmAttr,
            // with a nonce from the current ticks; SetCertReq asks the TSA to put its certificate
            // in the token.
            var generator = new Org.BouncyCastle.Tsp.TimeStampRequestGenerator();
            generator.SetCertReq(true);
            var request = generator.Generate(algorithmAttr.oid, HashAlgorithm.Create(algorithmAttr.value).ComputeHash(signature), Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.Now.Ticks));
            byte[] body = request.GetEncoded();
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(tsaData[0]);
            http.Method = "POST";
            http.ContentType = "application/timestamp-query";
            // Basic authentication is added when tsaData[1] holds a user name, with tsaData[2] as
            // the password.
            if (tsaData[1] != null)
            {
                http.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(tsaData[1] + ":" + tsaData[2])));
            }
            using (Stream stream = http.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (WebResponse response = http.GetResponse())
            {
                var tsr = new Org.BouncyCastle.Tsp.TimeStampResponse(response.GetResponseStream());
                // Validate throws when the response does not match this request, for example a
                // different imprint or nonce.
                tsr.Validate(request);
                return tsr.TimeStampToken.GetEncoded();
            }
        }

        /// <summary>A page of the document and a box "llx,lly,urx,ury" that lies on it.</summary>
        static SignaturePosition _position(PdfReader reader, string page, string coordinate)
        {
            // For example, "100,50,300,120" on a 595 x 842 page passes, while "300,50,100,120"
            // fails because llx is not below urx.
            int p = _page(reader, page);
            float[] c = _numbers(coordinate, 4);
            Rectangle size = reader.GetPageSize(p);
            if (c == null || c[0] >= c[2] || c[1] >= c[3] || c[0] < size.Left || c[1] < size.Bottom || c[2] > size.Right || c[3] > size.Top)
            {
                throw new Exception("Coordinate \"" + coordinate + "\" is not a box on page " + p);
            }
            return new SignaturePosition(p, new Rectangle(c[0], c[1], c[2], c[3]));
        }

        /// <summary>The box of the given size at the offset from the first place the text is found.</summary>
        static SignaturePosition _positionText(PdfReader reader, string page, string offset, string size, string identifier)
        {
            // The offset may be negative, but both sizes must be positive. For example, text at
            // (72, 700) with offset "0,-60" and size "200,50" gives the box 72,640,272,690.
            float[] o = _numbers(offset, 2);
            float[] s = _numbers(size, 2);
            if (o == null || s == null || s[0] <= 0 || s[1] <= 0)
            {
                throw new Exception("Offset \"" + offset + "\" or size \"" + size + "\" of the signature is wrong");
            }
            // A blank page searches pages 1 to N in order, and the first page with a match wins.
            IEnumerable<int> pages = page.Trim() == "" ? Enumerable.Range(1, reader.NumberOfPages) : new[] { _page(reader, page) };
            foreach (int p in pages)
            {
                TextLocation found = _findText(reader, p, identifier);
                if (found != null)
                {
                    return new SignaturePosition(p, new Rectangle(found.X + o[0], found.Y + o[1], found.X + o[0] + s[0], found.Y + o[1] + s[1]));
                }
            }
            throw new Exception("Text \"" + identifier + "\" not found");
        }

        static int _page(PdfReader reader, string page)
        {
            int p;
            // A non-blank page must be an integer from 1 to NumberOfPages, otherwise the method
            // throws.
            if (page.Trim() == "") return 1;
            if (!int.TryParse(page.Trim(), out p) || p < 1 || p > reader.NumberOfPages)
            {
                throw new Exception("Page \"" + page + "\" doesn't exist: the document has " + reader.NumberOfPages + " pages");
            }
            return p;
        }

        /// <summary>
        /// The text must split on commas into exactly count parts, each read with invariant
        /// culture, otherwise the result is null. For example, "1.5, 2" with count 2 gives {1.5,
        /// 2}, while "1,5" with count 4 gives null.
        /// </summary>
        static float[] _numbers(string text, int count)
        {
            float[] values = new float[count];
            string[] parts = text.Split(',');
            if (parts.Length != count) return null;
            for (int i = 0; i < count; i++)
            {
                if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return null;
            }
            return values;
        }

        /// <summary>
        /// The first place on the page where the pieces of text, put together without spaces,
        /// start with the identifier.
        /// </summary>
        static TextLocation _findText(PdfReader reader, int page, string identifier)
        {
            // The strategy collects the pieces of text during extraction; myPoints is read in the
            // order the strategy stored them.
            MyLocationTextExtractionStrategy strategy = new MyLocationTextExtractionStrategy(page);
            PdfTextExtractor.GetTextFromPage(reader, page, strategy);
            List<TextLocation> points = strategy.myPoints;
            // Whitespace is removed from both the identifier and the pieces, so differences in
            // spacing or in how the text is split do not block a match.
            string target = new string(identifier.Where(ch => !char.IsWhiteSpace(ch)).ToArray());
            FoundedPoint founded = null;
            // Each start index i joins the following pieces until the result starts with the
            // target. For example, pieces "Sig", "ned by", "x" with the target "Signedby" match at
            // i = 0 across 2 pieces.
            for (int i = 0; i < points.Count && founded == null; i++)
            {
                string text = "";
                for (int j = i; j < points.Count; j++)
                {
                    text += new string(points[j].Text.Where(ch => !char.IsWhiteSpace(ch)).ToArray());
                    if (text.StartsWith(target, StringComparison.Ordinal))
                    {
                        founded = new FoundedPoint(i, j - i + 1);
                        break;
                    }
                    // The start is dropped as soon as the joined text stops being a prefix of the
                    // target.
                    if (!target.StartsWith(text, StringComparison.Ordinal)) break;
                }
            }
            // The result is the location of the first piece of the match.
            return founded == null ? null : points[founded.point];
        }

        /// <summary>
        /// Layer 0: background and icons; layer 2: the picture and the text lines, each line
        /// wrapped to the width of the text part.
        /// </summary>
        void _draw(PdfSignatureAppearanceEx sap, X509Certificate cert)
        {
            PdfTemplate n0 = sap.GetLayer(0);
            float w = n0.Width, h = n0.Height;
            if (background != null)
            {
                // The matrix w,0,0,h at 0,0 stretches the picture over the whole box, ignoring its
                // aspect ratio.
                n0.AddImage(Image.GetInstance(background), w, 0, 0, h, 0, 0);
            }
            for (int i = 0; i < icons.Count; i++)
            {
                float[] c = _numbers(iconPositions[i], 4);
                if (c == null)
                {
                    throw new Exception("Icon position \"" + iconPositions[i] + "\" is wrong");
                }
                // For example, "10,10,40,40" draws a 30 x 30 icon with its corner at (10,10).
                n0.AddImage(Image.GetInstance(icons[i]), c[2] - c[0], 0, 0, c[3] - c[1], c[0], c[1]);
            }
            PdfTemplate n2 = sap.GetLayer(2);
            Rectangle text = new Rectangle(0, 0, w, h);
            if (image != null)
            {
                Rectangle box;
                // Type 1 puts the picture in the left half, 2 in the right half, 3 in the bottom
                // half and 4 in the top half, with the text in the other half; any other type puts
                // the picture under the whole text box.
                switch (ImageProfileAttr.Load(imageProfile).type)
                {
                    case 1: box = new Rectangle(0, 0, w / 2, h); text = new Rectangle(w / 2, 0, w, h); break;
                    case 2: box = new Rectangle(w / 2, 0, w, h); text = new Rectangle(0, 0, w / 2, h); break;
                    case 3: box = new Rectangle(0, 0, w, h / 2); text = new Rectangle(0, h / 2, w, h); break;
                    case 4: box = new Rectangle(0, h / 2, w, h); text = new Rectangle(0, 0, w, h / 2); break;
                    default: box = new Rectangle(0, 0, w, h); break;
                }
                Image img = Image.GetInstance(image);
                // The scale keeps the aspect ratio. For example, a 200 x 100 picture in a 100 x 80
                // box gets scale 0.5, becomes 100 x 50, and sits 15 points up so it is centred.
                float scale = Math.Min(box.Width / img.Width, box.Height / img.Height);
                n2.AddImage(img, img.Width * scale, 0, 0, img.Height * scale,
                    box.Left + (box.Width - img.Width * scale) / 2, box.Bottom + (box.Height - img.Height * scale) / 2);
            }
            // Identity-H encoding with an embedded font lets any glyph in the font file appear in
            // the text.
            BaseFont bf = BaseFont.CreateFont(_fontFile(font), BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            int align = TextAlignmentAttr.Load(alignment).alignment;
            float margin = 2;
            // Alignment 1 anchors each line at the centre of the text part and 2 at its right edge
            // minus the margin; any other value anchors at the left edge plus the margin.
            float x = align == 1 ? (text.Left + text.Right) / 2 : align == 2 ? text.Right - margin : text.Left + margin;
            // The first baseline sits one ascent below the top margin, so the first line fits
            // inside the box.
            float y = text.Top - margin - bf.GetFontDescriptor(BaseFont.ASCENT, fontSize);
            n2.BeginText();
            n2.SetFontAndSize(bf, fontSize);
            n2.SetColorFill(DefaultColorAttr.Load(color));
            foreach (string line in _lines(_fill(cert), bf, text.Width - 2 * margin))
            {
                n2.ShowTextAligned(align, line, x, y, 0);
                // Lines go downward with no check against the bottom of the box.
                y -= fontSize * lineSpacing;
            }
            n2.EndText();
        }

        string _fill(X509Certificate cert)
        {
            // Each placeholder is replaced everywhere it appears; {date} uses the signing time in
            // dateFormat.
            return textContent
                .Replace("{signby}", _subject(cert, X509Name.CN))
                .Replace("{email}", _subject(cert, X509Name.EmailAddress))
                .Replace("{date}", new DateTime(timeMillis).ToString(dateFormat))
                .Replace("{reason}", reason)
                .Replace("{location}", location);
        }

        static string _subject(X509Certificate cert, DerObjectIdentifier oid)
        {
            var values = cert.SubjectDN.GetValueList(oid);
            // Only the first value of the subject attribute is used, and a missing attribute gives
            // an empty string.
            return values.Count > 0 ? values[0].ToString() : "";
        }

        /// <summary>The lines of the text, each broken at spaces to fit the width.</summary>
        List<string> _lines(string content, BaseFont bf, float width)
        {
            // Lines break at '\n' and at spaces. A single word wider than the width still gets its
            // own line unbroken, because a line that is still empty always takes the next word.
            List<string> lines = new List<string>();
            foreach (string paragraph in content.Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string next = line == "" ? word : line + " " + word;
                    if (line != "" && bf.GetWidthPoint(next, fontSize) > width)
                    {
                        lines.Add(line);
                        next = word;
                    }
                    line = next;
                }
                // The last line of every paragraph is added even when empty, so blank lines keep
                // their vertical space.
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// The TrueType file of the font: the Windows font, else a like font of the system
        /// (Liberation, DejaVu).
        /// </summary>
        static string _fontFile(DefaultFont font)
        {
            // The candidate names are tried in order, and a file with a matching name anywhere
            // under the searched folders is used.
            string[] names;
            switch (font)
            {
                case DefaultFont.D_Arial: names = new[] { "arial.ttf", "LiberationSans-Regular.ttf", "DejaVuSans.ttf" }; break;
                case DefaultFont.D_Georigia: names = new[] { "georgia.ttf", "DejaVuSerif.ttf" }; break;
                case DefaultFont.D_Tahoma: names = new[] { "tahoma.ttf", "DejaVuSans.ttf" }; break;
                case DefaultFont.D_Verdana: names = new[] { "verdana.ttf", "DejaVuSans.ttf" }; break;
                case DefaultFont.S_Scripture: names = new[] { "scripture.ttf", "DejaVuSerif-Italic.ttf", "DejaVuSerif.ttf" }; break;
                default: names = new[] { "times.ttf", "LiberationSerif-Regular.ttf", "DejaVuSerif.ttf" }; break;
            }
            string[] dirs = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts" };
            // Folders that are empty paths or do not exist are skipped, and every .ttf file below
            // the rest is listed recursively.
            List<string> files = dirs.Where(d => d != "" && Directory.Exists(d)).SelectMany(d => Directory.GetFiles(d, "*.ttf", SearchOption.AllDirectories)).ToList();
            foreach (string n in names)
            {
                // File names are compared ignoring case.
                string file = files.FirstOrDefault(f => string.Equals(Path.GetFileName(f), n, StringComparison.OrdinalIgnoreCase));
                if (file != null) return file;
            }
            // The method throws when no candidate is found in any of the searched folders.
            throw new Exception("No font file for " + font);
        }
    }
}
