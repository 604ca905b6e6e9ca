/*
 * Signs Office Open XML packages in two steps, with the signature value computed outside.
 * CreateXmlSignatureData opens the package and collects what the main document relationships
 * reach. It lets PackageDigitalSignatureManager sign that content with a throw-away key to get the
 * manifest, then rewrites the XML with the signer certificate, the signing time and the office and
 * XAdES objects. It returns that skeleton and the hash of its canonical SignedInfo.
 * ImportSignature puts the outside value into the skeleton, adds timestamp and validation data for
 * T and X-L, stores it as a signature part linked from the origin part, and closes the package to
 * write the zip. OfficeVerifier reads every signature back and reports the highest form it can
 * confirm.
 */
using Org.BouncyCastle.X509;
using solritra.lib.common.library;
using solritra.lib.office.Properties;
using solritra.lib.xml;
using solritra.lib.xml.dsig;
using solritra.lib.xml.exsig;
using solritra.lib.xml.xades;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Transform = System.Security.Cryptography.Xml.Transform;

namespace solritra.lib.office
{
    class OfficeSigner
    {
        /// <summary>
        /// Opened once, from the stream of the first call; later calls on the same instance reuse
        /// it and ignore their own stream.
        /// </summary>
        public Package package;
        public bool error;

        /// <summary>
        /// Content types and relationship types that ImportSignature gives the signature part and
        /// the shared origin part.
        /// </summary>
        const String xmlSignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        const String originContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
        const String signatureRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        const String originRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        /// <summary>
        /// Relationship type from the package root to the main document; the walk over parts to
        /// sign starts from it.
        /// </summary>
        const String RT_OfficeDocument = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

        /// <summary>
        /// Written as the text of the Format attribute; the time value itself is formatted with
        /// timeFormat.
        /// </summary>
        const string timeFormatOffice = "YYYY-MM-DDThh:mm:ssTZD";
        /// <summary>
        /// 'T' and 'Z' are not .NET format specifiers, so they come out as literal letters;
        /// CreateXmlSignatureData applies this format to a date already turned into UTC.
        /// </summary>
        const string timeFormat = "yyyy-MM-ddTHH:mm:ssZ";

        public ArrayList InvalidDigitalSignatureHolderNames = new ArrayList();

        internal OfficeSigner()
        {
        }

        /// <summary>
        /// Walks relationships depth-first. Every relationship met is added as a selector by Id,
        /// including external ones, but only internal targets add a part and recurse. A part
        /// already listed stops the walk, which also ends cycles. For example, document to styles,
        /// both internal, gives two selectors and two parts, and then follows the relationships of
        /// styles.
        /// </summary>
        static private void AddSignableItems(
          PackageRelationship relationship,
          List<Uri> partsToSign,
          List<PackageRelationshipSelector> relationshipsToSign)
        {
            PackageRelationshipSelector relationshipSelector =
              new PackageRelationshipSelector(
                relationship.SourceUri,
                PackageRelationshipSelectorType.Id,
                relationship.Id);
            relationshipsToSign.Add(relationshipSelector);
            if (relationship.TargetMode != System.IO.Packaging.TargetMode.Internal)
                return;
            // ResolvePartUri turns the target, which is relative to the source part, into an
            // absolute part URI.
            PackagePart partFromRelationship =
              relationship.Package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri));
            if (partsToSign.Contains(partFromRelationship.Uri))
                return;
            partsToSign.Add(partFromRelationship.Uri);
            foreach (PackageRelationship relationship1 in partFromRelationship.GetRelationships())
                OfficeSigner.AddSignableItems(relationship1, partsToSign, relationshipsToSign);
        }

        internal String[] CreateXmlSignatureData(Stream os, X509Certificate2 certificate, OfficeProfile profile)
        {
            // The package signature manager signs with this throw-away key to give the manifest
            // of the signed parts; the signer certificate and the outside signature replace it.
            X509Certificate2 certStore = new X509Certificate2(Resources.certStore, "password", X509KeyStorageFlags.Exportable);
            if (package == null)
            {
                try
                {
                    package = Package.Open(os, FileMode.Open, FileAccess.ReadWrite);
                }
                catch (NullReferenceException e)
                {
                    throw new NullReferenceException(e.Message, e.InnerException);
                }
                catch (FileFormatException e)
                {
                    throw new FileFormatException(e.Message, e.InnerException);
                }
            }

            // Returns null only after the package is opened, so the cached package stays set.
            if (certificate == null)
                return null;
            List<Uri> partsToSign = new List<Uri>();
            List<PackageRelationshipSelector> relationshipsToSign = new List<PackageRelationshipSelector>();
            // Only what the main document relationships reach is signed.
            foreach (PackageRelationship relationship in package.GetRelationshipsByType(OfficeSigner.RT_OfficeDocument))
            {
                OfficeSigner.AddSignableItems(relationship, partsToSign, relationshipsToSign);
            }

            PackageDigitalSignatureManager sigMgr = new PackageDigitalSignatureManager(package);
            // The throw-away certificate goes into the signature part here; the rewrite below
            // takes out its name and key value.
            sigMgr.CertificateOption = CertificateEmbeddingOption.InSignaturePart;
            // The same digest URI is used for the manifest, the office object and every SignedInfo
            // reference built below.
            sigMgr.HashAlgorithm = profile.AlgorithmAttr.xmlDigestMethod;

            try
            {
                // TimeMillis holds ticks, taken as local time and turned into UTC.
                DateTime signDate = new DateTime(profile.TimeMillis);
                signDate = TimeZone.CurrentTimeZone.ToUniversalTime(signDate);
                // Built before signing so that the manager includes it as an Object next to its
                // package object.
                DataObject officeObject = CreateOfficeObject("idPackageSignature", profile.AlgorithmAttr.xmlDigestMethod);

                // This one algorithm hashes the certificate for XAdES and, at the end, the
                // canonical SignedInfo.
                HashAlgorithm md = HashAlgorithm.Create(profile.AlgorithmAttr.value);
                String certHash = Convert.ToBase64String(md.ComputeHash(certificate.GetRawCertData()));
                // The hexadecimal serial number is written in decimal.
                String certSN = "" + BigInteger.Parse(certificate.SerialNumber, System.Globalization.NumberStyles.AllowHexSpecifier);

                // Stays null for a profile name other than the four below, and the manager then
                // signs with no extra objects.
                DataObject[] dataObject = null;
                // DSIG carries the office object alone; EPES, T and X-L add the XAdES object.
                switch (profile.name)
                {
                    case "DSIG":
                        dataObject = new DataObject[] { officeObject };
                        break;
                    case "EPES":
                    case "T":
                    case "X-L":
                        // The XAdES signing time is the same UTC string later written as
                        // SignatureTime.
                        DataObject xadesObject = CreateXadesEPES(signDate.ToString(OfficeSigner.timeFormat),
                            profile.AlgorithmAttr.xmlDigestMethod, certHash, certificate.Issuer, certSN);
                        dataObject = new DataObject[] { officeObject, xadesObject };
                        break;
                }

                // The signature Id matches the Target of the SignatureProperty set below.
                PackageDigitalSignature digSig = sigMgr.Sign(partsToSign, certStore, relationshipsToSign, "idPackageSignature", dataObject, null);
                String xml = digSig.Signature.GetXml().OuterXml;

                // Parsed into the library model so that KeyInfo, the objects and SignedInfo can be
                // replaced and written back.
                OfficeXadesSignature xades = Serializer.Deserialize<OfficeXadesSignature>(xml);
                // The throw-away key's name and value go; the signer certificate comes in below.
                xades.KeyInfo.KeyName = null;
                xades.KeyInfo.KeyValue = null;

                solritra.lib.xml.dsig.Signature.SignatureProperties spros = new solritra.lib.xml.dsig.Signature.SignatureProperties();
                // The Id embeds the signing date, so it differs between signing times.
                spros.Id = "id-signature-time-" + signDate.ToString("ddd MMM dd HH:mm:ss ICT yyyy");
                spros.SignatureProperty = new solritra.lib.xml.dsig.Signature.SignatureProperty();
                spros.SignatureProperty.Id = "idSignatureTime";
                spros.SignatureProperty.Target = "#idPackageSignature";
                spros.SignatureProperty.SignatureTime = new solritra.lib.xml.dsig.Signature.SignatureTime();
                spros.SignatureProperty.SignatureTime.Format = timeFormatOffice;
                spros.SignatureProperty.SignatureTime.Value = signDate.ToString(OfficeSigner.timeFormat);
                // Replaces whatever SignatureProperties the manager wrote into the office object.
                xades.OfficeObject.SignatureProperties = spros;

                xades.KeyInfo.X509Datas = new List<X509Data>();
                xades.KeyInfo.X509Datas.Add(new X509Data(certificate));

                // SignedInfo is rebuilt: the package object, the office object and, for XAdES, the
                // signed properties.
                xades.SignedInfo.Reference = new List<solritra.lib.xml.dsig.Reference>();
                // Only the Transforms of the manifest references change; the digests the manager
                // computed stay as they are.
                foreach (solritra.lib.xml.dsig.Reference reference in xades.OfficeObject.Manifest.Reference)
                {
                    // An empty Transforms list would be written as an empty element.
                    if (reference.Transforms.Count == 0)
                    {
                        reference.Transforms = null;
                    }
                }

                // Built once so that the references below get an owner document holding their
                // targets.
                XmlElement rootEle = xades.GetXml();
                solritra.lib.xml.dsig.Reference sigRef = XmlUtils.GetReference(null, "#idPackageObject",
                    "http://www.w3.org/2000/09/xmldsig#Object", profile.AlgorithmAttr.xmlDigestMethod, rootEle.OwnerDocument, null);
                xades.SignedInfo.Reference.Add(sigRef);
                // The list was emptied above, so indexes 0 and 1 are the two references just
                // added; both are left with no Transforms.
                xades.SignedInfo.Reference[0].Transforms = null;

                solritra.lib.xml.dsig.Reference officeRef = XmlUtils.GetReference(null, "#idOfficeObject", null,
                    profile.AlgorithmAttr.xmlDigestMethod, rootEle.OwnerDocument, null);
                xades.SignedInfo.Reference.Add(officeRef);
                xades.SignedInfo.Reference[1].Transforms = null;

                switch (profile.name)
                {
                    case "EPES":
                    case "T":
                    case "X-L":
                        // Unlike the other two references, this one is canonicalized with C14N.
                        solritra.lib.xml.dsig.Reference propertyRef = XmlUtils.GetReference(null, "#idSignedProperties", null,
                            profile.AlgorithmAttr.xmlDigestMethod, rootEle.OwnerDocument, new Transform[] { new XmlDsigC14NTransform() });
                        propertyRef.Type = "http://uri.etsi.org/01903#SignedProperties";
                        // Verify looks for this reference to accept a XAdES signature.
                        xades.SignedInfo.Reference.Add(propertyRef);
                        break;
                }

                // Rebuilt after all references are in place, so the hashed SignedInfo holds all of
                // them.
                rootEle = xades.GetXml();
                // The hash the caller signs: of the canonical SignedInfo.
                Byte[] data = SignedXmlImp.GetCanonicalizedOctetStream(rootEle.FirstChild as XmlElement, new XmlDsigC14NTransform());
                Byte[] hash = md.ComputeHash(data);
                // The caller signs this hash and passes the value and this XML back to
                // ImportSignature.
                return new String[] { rootEle.OuterXml, Utils.ToBase64String(hash) };
            }
            catch (Exception)
            {
                // Any failure, from a bad algorithm name to a malformed template, ends up as this
                // one message with no inner exception.
                throw new Exception("Can't create Package Digital Signature");
            }
        }

        /// <summary>
        /// ms must hold the same original bytes the skeleton was built from, because the package is
        /// opened from it again. The same stream is returned, holding the signed package.
        /// </summary>
        internal MemoryStream ImportSignature(MemoryStream ms, string signature, String xmlData, OfficeProfile profile)
        {
            try
            {
                X509Certificate2 certificate = new X509Certificate2(profile.Certificates[0]);

                if (package == null)
                {
                    try
                    {
                        package = Package.Open(ms, FileMode.Open, FileAccess.ReadWrite);
                    }
                    catch (NullReferenceException e)
                    {
                        throw new NullReferenceException(e.Message, e.InnerException);
                    }
                    catch (FileFormatException e)
                    {
                        throw new FileFormatException(e.Message, e.InnerException);
                    }
                }
                // The part name mixes a new GUID with the certificate serial number, so each
                // signature gets a part of its own.
                String sigName = "sig-" + Guid.NewGuid().ToString("N") + "-" + certificate.SerialNumber + ".sig";
                // Signature parts live under /_xmlsignatures/, next to the shared origin part.
                Uri sigPartUri = PackUriHelper.CreatePartUri(new Uri("/_xmlsignatures/" + sigName, UriKind.Relative));
                Uri originPartUri = PackUriHelper.CreatePartUri(new Uri("/_xmlsignatures/origin.sigs", UriKind.Relative));
                PackagePart sigPart;

                try
                {
                    // A part that cannot be fetched is created in the catch below with the XML
                    // signature content type.
                    sigPart = package.GetPart(sigPartUri);

                    if (sigPart == null)
                    {
                        throw new Exception("sigPart already exist");
                    }
                }
                catch (Exception)
                {
                    sigPart = package.CreatePart(sigPartUri, xmlSignatureContentType);
                }

                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xmlData);
                    // The second child of the root is SignatureValue; its text, which holds the
                    // throw-away key's value, becomes the outside signature.
                    doc.DocumentElement.FirstChild.NextSibling.LastChild.Value = signature;

                    // DSIG and EPES need nothing more. T adds a signature timestamp, and X-L also
                    // adds certificates, CRLs and a second timestamp.
                    switch (profile.name)
	                {
                        case "T":
                            EnrichT(doc.DocumentElement, profile.AlgorithmAttr, profile.TSAData);
                            break;
                        case "X-L":
                            EnrichXL(doc.DocumentElement, new XmlDsigExcC14NTransform(), profile.AlgorithmAttr, profile.TSAData, profile.Certificates);
                            break;                       
	                }
                    
                    String sigXmlString = doc.OuterXml;
                    MemoryStream packageMs = new MemoryStream(Encoding.UTF8.GetBytes(sigXmlString));
                    // The stream of the part gets the whole document as UTF-8 bytes.
                    Stream sigStream = sigPart.GetStream();
                    packageMs.WriteTo(sigStream);
                    sigStream.Close();
                }
                catch (Exception e)
                {
                    throw new Exception("Unable to write signature document", e);
                }

                // The origin part is shared by all signatures: it is fetched when present and
                // otherwise created in the catch.
                PackagePart originPart;
                try
                {
                    originPart = package.GetPart(originPartUri);
                    if (sigPart == null)
                    {
                        throw new Exception("sigPart already exist");
                    }
                }
                catch (Exception)
                {
                    originPart = package.CreatePart(originPartUri, originContentType);
                }
                // Copied to a list first, because deleting relationships while enumerating the
                // live collection would fail; one root link to the origin part remains.
                foreach (PackageRelationship relationship in System.Linq.Enumerable.ToList(package.GetRelationshipsByType(originRelationshipType)))
                {
                    package.DeleteRelationship(relationship.Id);
                }
                package.CreateRelationship(originPartUri, System.IO.Packaging.TargetMode.Internal, originRelationshipType);
                // Each signature adds its own link from the origin part, so earlier signatures
                // stay linked next to the new one.
                originPart.CreateRelationship(sigPartUri, System.IO.Packaging.TargetMode.Internal, signatureRelationshipType);
                // Closed, not only flushed: System.IO.Packaging writes the zip into ms on close.
                package.Close();
            }
            catch (Exception)
            {
                throw new Exception("Can't create Package Digital Signature");
            }
            // The position of ms is not reset; the caller reads it with ToArray.
            return ms;
        }

        /// <summary>
        /// The template is filled with the signature Id as {0} and the digest URI as {1}.
        /// </summary>
        private DataObject CreateOfficeObject(string signatureID, string manifestHashAlgorithm)
        {
            XmlDocument doc = new XmlDocument();
            // The Id must match the #idOfficeObject reference of SignedInfo.
            doc.LoadXml(String.Format(Resources.OfficeObject, signatureID, manifestHashAlgorithm));
            DataObject officeObject = new DataObject();
            officeObject.LoadXml(doc.DocumentElement);
            officeObject.Id = "idOfficeObject";
            return officeObject;
        }

        private DataObject CreateXadesEPES(string time, 
            string digestAlgorithm, string digest,
            string certificateIssuer, string certificateSerialNumber)
        {
            XmlDocument doc = new XmlDocument();
            // The placeholders are filled in this order: time, digest URI, certificate digest,
            // issuer name, decimal serial.
            doc.LoadXml(String.Format(Resources.XadesEPES,
                time, digestAlgorithm, digest, certificateIssuer, certificateSerialNumber));
            DataObject xadesObject = new DataObject();
            xadesObject.LoadXml(doc.DocumentElement);
            return xadesObject;
        }

        /// <summary>
        /// Asks the TSA for a token over the canonical SignatureValue and appends it as a
        /// SignatureTimeStamp inside UnsignedProperties.
        /// </summary>
        private void EnrichT(XmlElement sigElement, AlgorithmAttr algorithmAttr, String[] tsaData)
        {
            // The timestamp covers the exclusive-C14N SignatureValue, the second child.
            Byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(sigElement.FirstChild.NextSibling as XmlElement, new XmlDsigExcC14NTransform());
            UnsignedProperties unsignedProperties = new UnsignedProperties();
            TimeStamp sigTimestamp = new TimeStamp();
            sigTimestamp.CanonicalizationMethod.Algorithm = "http://www.w3.org/2001/10/xml-exc-c14n#";
            // The token comes back as text and is stored as the EncapsulatedTimeStamp, fetched
            // with the profile's TSA settings.
            sigTimestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(signatureValue, algorithmAttr, tsaData);
            unsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp = sigTimestamp;
            // Appended to the QualifyingProperties, the first child of the last Object.
            sigElement.LastChild.FirstChild.AppendChild(unsignedProperties.GetXml(sigElement));
        }

        private void EnrichXL(XmlElement sigElement, Transform transform, AlgorithmAttr algorithmAttr, String[] tsaData, List<byte[]> certificates)
        {
            // The first step is the same as in EnrichT: a signature timestamp over the
            // exclusive-C14N SignatureValue.
            Byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(sigElement.FirstChild.NextSibling as XmlElement, new XmlDsigExcC14NTransform());

            UnsignedProperties unsignedProperties = new UnsignedProperties();
            TimeStamp sigTimestamp = new TimeStamp();
            sigTimestamp.CanonicalizationMethod.Algorithm = "http://www.w3.org/2001/10/xml-exc-c14n#";
            sigTimestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(signatureValue, algorithmAttr, tsaData);
            unsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp = sigTimestamp;

            CertificateValues certVals = new CertificateValues();
            CompleteCertificateRefs certificateRefs = new CompleteCertificateRefs();
            certificateRefs.CertRefs = new CertRefs();
            List<Org.BouncyCastle.X509.X509Certificate> certList = new List<Org.BouncyCastle.X509.X509Certificate>();
            // Every certificate is referenced and embedded, in list order.
            foreach (byte[] raw in certificates)
            {
                // Parsed with BouncyCastle, so that both the reference digest and the CRL lookup
                // work on the same objects.
                Org.BouncyCastle.X509.X509Certificate certificate = new X509CertificateParser().ReadCertificate(raw);
                certList.Add(certificate);
                certificateRefs.CertRefs.Cert.Add(new X509(certificate, algorithmAttr));
                certVals.EncapsulatedX509Certificate.Add(Convert.ToBase64String(raw));
            }
            // The CRLs come from the parsed certificates and are embedded below.
            List<X509Crl> revocationData = Utils.GetCrlFormCerts(certList);

            CompleteRevocationRefs revocationRef = new CompleteRevocationRefs();
            RevocationValues revocationVal = new RevocationValues();
            revocationRef.CRLRefs = new CRLRefs();
            foreach (X509Crl crl in revocationData)
            {
                // Each CRL is referenced with the digest algorithm and times in timeFormat, and
                // embedded as Base64 DER.
                revocationRef.CRLRefs.CRLRef.Add(new X509(crl, algorithmAttr, timeFormat));
                revocationVal.CRLValues.EncapsulatedCRLValue.Add(Convert.ToBase64String(crl.GetEncoded()));
            }

            unsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs = certificateRefs;
            unsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs = revocationRef;
            unsignedProperties.UnsignedSignatureProperties.CertificateValues = certVals;
            unsignedProperties.UnsignedSignatureProperties.RevocationValues = revocationVal;
            unsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp = new TimeStamp();
            unsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.CanonicalizationMethod.Algorithm = "http://www.w3.org/2001/10/xml-exc-c14n#";
            // The empty token is filled in once the input it covers is built.
            unsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.EncapsulatedTimeStamp = "";

            // Appended before the second token exists, so that the canonical forms below are taken
            // from the final element layout.
            sigElement.LastChild.FirstChild.AppendChild(unsignedProperties.GetXml(sigElement));

            // The signature timestamp and, after it, the two complete-reference elements, in the
            // order UnsignedProperties writes them.
            XmlNode signatureTimeStampNode = sigElement.LastChild.FirstChild.LastChild.FirstChild.FirstChild;
            // The three nodes are canonicalized with the caller's transform, while signatureValue
            // above always uses exclusive C14N.
            Byte[] signatureTimeStampBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode as XmlElement, transform);
            Byte[] completeCertificateRefsBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode.NextSibling as XmlElement, transform);
            Byte[] completeRevocationRefsBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode.NextSibling.NextSibling as XmlElement, transform);
            // Joined as UTF-8 text: signature value, then the three nodes, as VerifyXL rebuilds it.
            String sigAndRefContent = Encoding.UTF8.GetString(signatureValue) + Encoding.UTF8.GetString(signatureTimeStampBytes) + Encoding.UTF8.GetString(completeCertificateRefsBytes) + Encoding.UTF8.GetString(completeRevocationRefsBytes);
            Byte[] sigAndRefContentBytes = Encoding.UTF8.GetBytes(sigAndRefContent);

            // Child 3 is the SigAndRefsTimeStamp.
            XmlElement sigAndRefsTimeStampElement = (XmlElement)sigElement.LastChild.FirstChild.LastChild.FirstChild.ChildNodes[3];
            // The last child of SigAndRefsTimeStamp, the empty EncapsulatedTimeStamp, gets the
            // token over the joined bytes.
            sigAndRefsTimeStampElement.LastChild.InnerText = TSA.GetTimeToken(sigAndRefContentBytes, algorithmAttr, tsaData);
        }

        internal class OfficeVerifier
        {
            /// <summary>
            /// Returns one result per signature found in the package, each judged on its own.
            /// </summary>
            public List<solritra.lib.common.library.VerifyResult> Verify(Stream input, bool revocation)
            {
                List<solritra.lib.common.library.VerifyResult> results = new List<solritra.lib.common.library.VerifyResult>();

                using (Package package = Package.Open(input, FileMode.Open, FileAccess.ReadWrite))
                {
                    PackageDigitalSignatureManager signatureManager = new PackageDigitalSignatureManager(package);
                    signatureManager.CertificateOption = CertificateEmbeddingOption.InSignaturePart;

                    foreach (PackageDigitalSignature signature in signatureManager.Signatures)
                    {
                        String id = null;
                        String formName = null;
                        String timestamp = null;
                        Boolean valid = false;
                        X509Certificate2 signerCert = null;
                        String signatureMethod = null;
                        try
                        {
                            // The part URI identifies the signature in the result.
                            id = signature.SignaturePart.Uri.ToString();
                            // The signature as stored: SignedXml.GetXml rebuilds it, with KeyInfo
                            // in its own order and the objects out of their namespace context.
                            XmlDocument signedDoc = new XmlDocument { PreserveWhitespace = true };
                            using (Stream part = signature.SignaturePart.GetStream(FileMode.Open, FileAccess.Read))
                                signedDoc.Load(part);
                            XmlElement signedEle = signedDoc.DocumentElement;
                            // The package-level check of the signature value and the manifest
                            // digests.
                            System.IO.Packaging.VerifyResult result = signature.Verify();
                            // Only a package-level success is looked at further.
                            valid = result.Equals(System.IO.Packaging.VerifyResult.Success);
                            if (!valid)
                                throw new Exception(result.ToString());
                            OfficeXadesSignature xades = Serializer.Deserialize<OfficeXadesSignature>(signedEle.OuterXml);
                            signatureMethod = xades.SignedInfo.SignatureMethod.Algorithm;
                            try
                            {
                                // The signer is the first certificate of the first X509Data. If
                                // parsing fails it stays null, and a revocation check that is
                                // reached later then fails and marks the result invalid.
                                signerCert = new X509Certificate2(Utils.ParseBase64String(xades.KeyInfo.X509Datas[0].GetCertList()[0]));
                            }
                            catch (Exception) { }
                            // The level rises step by step: DSIG, BES with XAdES properties, T after
                            // a verified timestamp, X-L when the revocation data checks out.
                            formName = FormAttribute.Load(XmlForm.DSIG).ToString();
                            // A DSIG signature is reported with its SignatureTime value.
                            timestamp = xades.OfficeObject.SignatureProperties.SignatureProperty.SignatureTime.Value;
                            if (xades.XadesObject != null)
                            {
                                XadesObject xadesObject = xades.XadesObject;
                                String signedID = xadesObject.QualifyingProperties.SignedProperties.GetId();
                                if (signedID == null)
                                    throw new Exception("BES id not found");
                                bool besTargetFound = false;
                                foreach (solritra.lib.xml.dsig.Reference reference in xades.SignedInfo.Reference)
                                {
                                    // The signed properties count only when SignedInfo covers them.
                                    if (reference.URI != null && signedID.Equals(reference.URI.Replace("#", "")))
                                        besTargetFound = true;
                                }
                                if (!besTargetFound)
                                    throw new Exception("BES target not found");
                                // A signature that reaches BES takes its signing time from the
                                // XAdES signed properties.
                                timestamp = xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime;
                                formName = FormAttribute.Load(XmlForm.BES).ToString();
                                if (xadesObject.QualifyingProperties.UnsignedProperties != null)
                                {
                                    String canonName = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.CanonicalizationMethod.Algorithm;
                                    String timestampToken = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.EncapsulatedTimeStamp;
                                    // The canonicalization method named in the timestamp chooses
                                    // the transform, and X-L verification uses it too.
                                    Transform transform = XmlUtils.GetTransform(canonName);

                                    DateTime verifyT = XmlProfile.VerifyT(signedEle, transform, timestampToken);
                                    // The time read from the verified token replaces the signing
                                    // time and is written as UTC.
                                    timestamp = verifyT.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                                    formName = FormAttribute.Load(XmlForm.T).ToString();
                                    // A T signature has no SigAndRefsTimeStamp: it stays at T.
                                    if (xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp != null)
                                    {
                                        String sigAndRefsToken = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.EncapsulatedTimeStamp;
                                        DateTime verifyXl = XmlProfile.VerifyXL(signedEle, transform, sigAndRefsToken);
                                        List<byte[]> certs = new List<byte[]>();
                                        foreach (String p in xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues.EncapsulatedX509Certificate)
                                            certs.Add(Utils.ParseBase64String(p));
                                        List<byte[]> crl = new List<byte[]>();
                                        foreach (String p in xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.CRLValues.EncapsulatedCRLValue)
                                            crl.Add(Utils.ParseBase64String(p));
                                        // The signature is raised to X-L only if the embedded
                                        // certificates and CRLs pass the check at the second
                                        // token's time. Otherwise it stays at T and stays valid.
                                        if (Utils.CheckCertificateRevocation(signerCert.RawData, verifyXl, certs, crl))
                                        {
                                            timestamp = verifyXl.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                                            formName = FormAttribute.Load(XmlForm.X_L).ToString();
                                        }
                                    }
                                }
                            }
                            // With a revocation check asked for, a signature below X-L is valid
                            // only if the online check gives at least one CRL.
                            if (revocation && !formName.Equals(FormAttribute.Load(XmlForm.X_L).ToString()))
                            {
                                valid = false;
                                // An online check of the signer certificate that yields one or
                                // more CRLs makes the signature valid again.
                                if (Utils.CheckCertificateRevocation(signerCert.RawData).Count > 0)
                                    valid = true;
                            }
                        }
                        catch (Exception)
                        {
                            // Only this signature is reported invalid; the others are still checked.
                            valid = false;
                        }
                        // Added even for a failed signature, with whatever was filled in before
                        // the failure. For example, a package-level failure leaves the form,
                        // certificate and time null.
                        results.Add(new solritra.lib.common.library.VerifyResult(id, formName, signerCert, signatureMethod, timestamp, valid));
                    }
                }
                return results;
            }
        }
    }
}
