/*
 * Builds and verifies XML signatures inside Office Open XML packages with System.IO.Packaging.
 * CreateXmlSignatureData lets PackageDigitalSignatureManager sign the parts reachable from the
 * officeDocument relationship. It then rewrites the resulting XML (KeyInfo, signing time,
 * SignedInfo references) and returns it with a hash of its canonical SignedInfo. ImportSignature
 * takes that XML back with an externally computed SignatureValue, optionally adds T or X-L data,
 * and stores it as a new signature part linked from the origin part. OfficeVerifier checks every
 * signature in a package and grades it DSIG, BES, T or X-L.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Org.BouncyCastle.X509;
using lib.privatra.dsig;
using lib.privatra.exsig;
using lib.privatra.exsig.xml;
using lib.privatra.office.Properties;
using lib.privatra.xades;
using lib.privatra.xml.lib.privatra.exsig;
using Transform = System.Security.Cryptography.Xml.Transform;

namespace lib.privatra.office
{
    /// <summary>
    /// Each instance keeps one opened Package. Both entry methods open it only while the field is
    /// still null, so an instance keeps working on the first stream it was given.
    /// </summary>
    class OfficeSigner
    {
        /// <summary>
        /// These content types and relationship types describe the OPC signature parts.
        /// ImportSignature creates the signature part and the origin part with the first two, and
        /// links package to origin and origin to signature with the next two.
        /// </summary>
        private const String xmlSignatureContentType = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        private const String originContentType = "application/vnd.openxmlformats-package.digital-signature-origin";
        private const String signatureRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        private const String originRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        /// <summary>
        /// This is the package-level relationship to the main document; signing and verification
        /// both start their part walk from it.
        /// </summary>
        private const String RT_OfficeDocument = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

        /// <summary>
        /// This text is written verbatim into SignatureTime's Format as the declared pattern; no
        /// DateTime is formatted with it.
        /// </summary>
        private const String timeFormatOffice = "YYYY-MM-DDThh:mm:ssTZD";
        /// <summary>
        /// Used for the signing time and for CRL references. 'T' and 'Z' are not .NET format
        /// specifiers, so they are copied into the output as literal characters.
        /// </summary>
        private const String timeFormat = "yyyy-MM-ddTHH:mm:ssZ";

        public Package package = null;
        public bool error = false;

        public ArrayList InvalidDigitalSignatureHolderNames = new ArrayList();

        /**
         * Recursively get all signable items from the relationship.
         */
        private static void AddSignableItems(PackageRelationship relationship, List<Uri> partsToSign, List<PackageRelationshipSelector> relationshipsToSign)
        {
            // Every relationship met is selected by its source URI and Id, even when its target
            // part was already collected.
            PackageRelationshipSelector prs = new PackageRelationshipSelector(relationship.SourceUri,
                                                                              PackageRelationshipSelectorType.Id,
                                                                              relationship.Id);
            relationshipsToSign.Add(prs);

            // An external target is selected only as a relationship, since there is no package
            // part to hash.
            if (relationship.TargetMode == TargetMode.Internal)
            {
                PackagePart part = relationship.Package.GetPart(PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri));

                // The Contains check stops recursion at parts already visited, so cycles end. For
                // example, two parts that both link the same image add that image once but add
                // both relationships.
                if (!partsToSign.Contains(part.Uri))
                {
                    partsToSign.Add(part.Uri);

                    foreach (PackageRelationship childRelationship in part.GetRelationships())
                    {
                        AddSignableItems(childRelationship, partsToSign, relationshipsToSign);
                    }
                }
            }
        }

        internal OfficeSigner() { }
        /**
         * First request, create XML signature and data for signing
         * @param Stream requested document
         * @param X509Certificate2 signer certificate
         * @param OfficeProfile profile
         * @return String[] XML signature and its hash
         */
        internal String[] CreateXmlSignatureData(Stream os, X509Certificate2 certificate, lib.privatra.exsig.office.OfficeProfile profile)
        {
            // Office signatures name their ids "Id", whatever an XML signing before left in the shared setting.
            DefautElement.idType = "Id";
            // Sign needs a certificate with a private key, and this one comes from an embedded PFX
            // resource. The certificate argument is the one that finally appears in KeyInfo.
            X509Certificate2 certStore = new X509Certificate2(lib.privatra.exsig.Properties.Resources.certStore, "password", X509KeyStorageFlags.Exportable);
            // A package already opened by this instance is reused. Otherwise the stream is opened
            // read-write, and this method never closes the package.
            if(this.package == null){
		        try
		        {
		            package = Package.Open(os, FileMode.Open, FileAccess.ReadWrite);
		        }
		        catch (NullReferenceException e)
		        {
		            // Both catches rethrow the same exception type with the original message and
		            // inner exception.
		            throw new NullReferenceException(e.Message, e.InnerException);
		        }
		        catch (FileFormatException e)
		        {
                    throw new FileFormatException(e.Message, e.InnerException);
		        }
            }

            // With no certificate, nothing is built and null is returned.
            if (certificate != null)
            {
                List<Uri> partsToSign = new List<Uri>();
		        List<PackageRelationshipSelector> relationshipsToSign = new List<PackageRelationshipSelector>();

		        // Only relationships of the officeDocument type seed the walk; parts reachable
		        // from nowhere else are not signed.
		        foreach (PackageRelationship relationship in package.GetRelationshipsByType(OfficeSigner.RT_OfficeDocument))
		        {
		            OfficeSigner.AddSignableItems(relationship, partsToSign, relationshipsToSign);
		        }

                PackageDigitalSignatureManager sigMgr = new PackageDigitalSignatureManager(package);
		        // Embeds the certificate in the signature part. KeyInfo is rewritten below anyway.
		        sigMgr.CertificateOption = CertificateEmbeddingOption.InSignaturePart;
		        // The XML digest URI from the profile sets the digest of every package reference
		        // that Sign creates.
		        sigMgr.HashAlgorithm = profile.AlgorithmAttr.xmlDigestMethod;

                String withAlgorithm = profile.AlgorithmAttr.xmlDigestMethod;
                try
                {
                    // The value is treated as local time and converted to UTC; every time written
                    // below comes from signDate.
                    DateTime signDate = new DateTime(profile.TimeMillis);
                    signDate = TimeZone.CurrentTimeZone.ToUniversalTime(signDate);
                    // "idPackageSignature" is shared by the Sign call and by the SignatureProperty
                    // Target below. The office object gets the Id "idOfficeObject", which
                    // officeRef points at later.
                    DataObject officeObject = CreateOfficeObject("idPackageSignature", profile.AlgorithmAttr.xmlDigestMethod);

                    // One hash instance, named by AlgorithmAttr.value, digests both the
                    // certificate and the canonical SignedInfo, so both use the same algorithm.
                    HashAlgorithm md = HashAlgorithm.Create(profile.AlgorithmAttr.value);
                    String certHash = Convert.ToBase64String(md.ComputeHash(certificate.GetRawCertData()));
                    // The hex serial from X509Certificate2 becomes decimal text for the XAdES
                    // template, for example "0A" becomes "10".
                    String certSN = "" + BigInteger.Parse(certificate.SerialNumber, System.Globalization.NumberStyles.AllowHexSpecifier);

                    DataObject[] dataObject = null;
                    // DSIG carries only the office object, while EPES, T and X-L add the XAdES
                    // object. Any other name leaves dataObject null.
                    switch (profile.name)
                    {
                        case "DSIG":
                            dataObject = new DataObject[] { officeObject };
                            break;
                        case "EPES":
                        case "T":
                        case "X-L":
                            DataObject xadesObject = CreateXadesEPES(signDate.ToString(OfficeSigner.timeFormat),
                                withAlgorithm, certHash, certificate.Issuer, certSN);
                            dataObject = new DataObject[] { officeObject, xadesObject };
                            break;
                        default:
                            break;
                    }

                    // Sign produces a complete signature in the package, but only its XML is used
                    // from here on.
                    PackageDigitalSignature digSig = sigMgr.Sign(partsToSign, certStore, relationshipsToSign, "idPackageSignature", dataObject, null);

                    // process xml signature to get xml signature format
                    XmlElement rootEle = digSig.Signature.GetXml();
                    String xml = digSig.Signature.GetXml().OuterXml;

                    //remove KeyInfo Id
                    OfficeXadesSignature xades = Serializer.Deserialize<OfficeXadesSignature>(xml);

                    // KeyName and KeyValue are dropped, and X509Data is then set to the
                    // certificate argument, so KeyInfo describes the signer and not certStore.
                    xades.KeyInfo.KeyName = null;
                    xades.KeyInfo.KeyValue = null;

                    // add signature time        
                    lib.privatra.dsig.Signature.SignatureProperties spros = new lib.privatra.dsig.Signature.SignatureProperties();
                    // The properties Id is built from signDate with a custom pattern. The property
                    // targets the signature through its Id.
                    spros.Id = "id-signature-time-" + signDate.ToString("ddd MMM dd HH:mm:ss ICT yyyy");
                    spros.SignatureProperty = new lib.privatra.dsig.Signature.SignatureProperty();
                    spros.SignatureProperty.Id = "idSignatureTime";
                    spros.SignatureProperty.Target = "#idPackageSignature";
                    spros.SignatureProperty.SignatureTime = new lib.privatra.dsig.Signature.SignatureTime();
                    // Format holds the declared pattern text, and Value holds the UTC time in
                    // timeFormat.
                    spros.SignatureProperty.SignatureTime.Format = (timeFormatOffice);
                    spros.SignatureProperty.SignatureTime.Value = (signDate.ToString(OfficeSigner.timeFormat));
                    xades.OfficeObject.SignatureProperties = spros;

                    xades.KeyInfo.X509Datas = new List<X509Data>();
                    xades.KeyInfo.X509Datas.Add(new X509Data(certificate));

                    // The references made by Sign are dropped and rebuilt in this order: package
                    // object, office object, and then, for XAdES forms, the signed properties. The
                    // index 0 and 1 lines below depend on this order.
                    xades.SignedInfo.Reference = new List<lib.privatra.dsig.Reference>();
                    foreach (lib.privatra.dsig.Reference reference in xades.OfficeObject.Manifest.Reference)
                    {
                        // References without transforms carry null instead of an empty list, like
                        // the two SignedInfo references added below.
                        if (reference.Transforms.Count == 0)
                        {
                            reference.Transforms = null;
                        }
                    }

                    // get reference for office object and ignature properties
                
                    rootEle = xades.GetXml();
                    // rootEle was serialized again just before this, so the references are built
                    // from a document that already holds the KeyInfo and SignatureProperties
                    // edits.
                    lib.privatra.dsig.Reference sigRef = XmlUtils.GetReference(null,
                            "#idPackageObject",
                            "http://www.w3.org/2000/09/xmldsig#Object", //type
                            profile.AlgorithmAttr.xmlDigestMethod, rootEle.OwnerDocument, null);
                    xades.SignedInfo.Reference.Add(sigRef);
                    xades.SignedInfo.Reference[0].Transforms = null;

                    lib.privatra.dsig.Reference officeRef = XmlUtils.GetReference(null, "#idOfficeObject", null,
                            profile.AlgorithmAttr.xmlDigestMethod, rootEle.OwnerDocument, null);
                    xades.SignedInfo.Reference.Add(officeRef);
                    xades.SignedInfo.Reference[1].Transforms = null;

                    switch (profile.name)
                    {
                        case "DSIG":
                            break;
                        case "EPES":
                        case "T":
                        case "X-L":
                            // Only the SignedProperties reference keeps a transform (inclusive
                            // C14N), and it carries the XAdES SignedProperties type.
                            lib.privatra.dsig.Reference propertyRef = XmlUtils.GetReference(null,
                                    "#idSignedProperties",
                                    null,
                                    profile.AlgorithmAttr.xmlDigestMethod, rootEle.OwnerDocument,
                                    new Transform[]{new XmlDsigC14NTransform()});
                            //type
                            propertyRef.Type ="http://uri.etsi.org/01903#SignedProperties";
                            xades.SignedInfo.Reference.Add(propertyRef);
                            break;
                    }

                    // Serialized again so that the hashed SignedInfo contains every reference
                    // added above.
                    rootEle = xades.GetXml();

                    //get XML signature hash
                    Byte[] data = SignedXmlImp.GetCanonicalizedOctetStream(rootEle.FirstChild as XmlElement, new XmlDsigC14NTransform());
                    Byte[] hash = md.ComputeHash(data);

                    // Index 0 is the full signature XML and index 1 the Base64 hash; OfficeProfile
                    // stores them in that order.
                    return new String[] { rootEle.OuterXml, Utils.ToBase64String(hash) };
                }
                catch (Exception e)
                {
                    // Any failure in the block above surfaces as this single exception without its
                    // cause.
                    throw new Exception("Can't create Package Digital Signature");
                }
            }
            else
                return null;
        }

        /**
         * Second request, outsource signing
         * @param MemoryStream of requested file
         * @param String signature
         * @param String requested XML data
         * @return MemoryStream signed document
         */
        internal MemoryStream ImportSignature(MemoryStream ms, String signature, String xmlData, lib.privatra.exsig.office.OfficeProfile profile)
        {
            
	        try
	        {
                // The first profile certificate is used here only to name the signature file.
                X509Certificate2 certificate = new X509Certificate2(profile.Certificates[0]);
		        if(this.package == null){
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

		        // create signature file name
                String signFileName = "sig-" + DateTime.Now.Millisecond + "-"
			            + certificate.SerialNumber + ".sig";

		        // create new signature part
                Uri sigUri = PackUriHelper.CreatePartUri(new Uri("/_xmlsignatures/" + signFileName, UriKind.Relative));
                // The signature part is named from the current millisecond (0–999) and the hex
                // serial, for example sig-42-0A.sig. The origin part has one fixed name per
                // package.
                Uri originUri = PackUriHelper.CreatePartUri(new Uri("/_xmlsignatures/origin.sigs", UriKind.Relative));

                PackagePart sigPart;
                // GetPart throws when the part is missing, and the catch then creates it; an
                // existing part with that name is reused.
                try
		        {
                    sigPart = package.GetPart(sigUri);
                    if (sigPart == null)
                        throw new Exception("sigPart already exist");
		        }
		        catch (Exception e)
		        {
                    sigPart = package.CreatePart(sigUri, OfficeSigner.xmlSignatureContentType);
		        }
		        // Write signature document to part.
		        try
		        {
                    // xmlData is the XML returned earlier by CreateXmlSignatureData for this
                    // document.
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xmlData);
                    // The second child of Signature is SignatureValue. Its last child node
                    // receives the externally computed value in place of the one Sign produced.
                    doc.DocumentElement.FirstChild.NextSibling.LastChild.Value = signature;

                    // DSIG and EPES are stored unchanged. T adds a signature time-stamp, and X-L
                    // adds time-stamps plus certificate and CRL data; other names add nothing.
                    switch (profile.name)
                    {   
                        case "DSIG":
                            break;
                        case "EPES":
                            break;
                        case "T":
                            this.EnrichT(doc.DocumentElement, profile.AlgorithmAttr, profile.TSAData);
                            break;
                        case "X-L":
                            this.EnrichXL(doc.DocumentElement,
                                new XmlDsigExcC14NTransform(),
                                profile.AlgorithmAttr,
                                profile.TSAData,
                                profile.Certificates);
                            break;
                    }
                    String xmlString = doc.OuterXml;
                    // Convert signature document string to byte array.
                    MemoryStream signatureStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString));
                    // Write the signature document to the signature part.
                    Stream ds = sigPart.GetStream();
                    signatureStream.WriteTo(ds);
                    ds.Close();
		        }
		        catch (Exception e)
		        {
			        throw new Exception("Unable to write signature document", e);
		        }

		        // create origin part
                PackagePart originPart;
		        // As with the signature part, a missing origin part is created in the catch. An
		        // existing origin part is reused and keeps its earlier signature relationships, so
		        // signatures add up across calls.
		        try
		        {
                    originPart = package.GetPart(originUri);
                    if (sigPart == null)
				        throw new Exception("sigPart already exist");
		        }
		        catch (Exception e)
		        {
                    originPart = package.CreatePart(originUri, OfficeSigner.originContentType);
		        }
                // The package-level origin relationships are copied to a list before deletion, so
                // the collection is not changed while it is enumerated. Exactly one relationship
                // is created afterwards.
                PackageRelationshipCollection oldRels = package.GetRelationshipsByType(originRelationshipType);
		        foreach (PackageRelationship rel in System.Linq.Enumerable.ToList(oldRels))
		        {
                   
			        package.DeleteRelationship(rel.Id);
		        }
                PackageRelationship originRelationship = package.CreateRelationship(originUri, TargetMode.Internal, originRelationshipType);
                // Links the origin part to the new signature part.
                originPart.CreateRelationship(sigUri, TargetMode.Internal, signatureRelationshipType);
                // Closed, not only flushed: System.IO.Packaging writes the zip into ms on close.
                package.Close();
            }
	        catch (Exception e)
	        {
                // Any failure, including those wrapped above, surfaces as this single exception
                // without its cause.
                throw new Exception("Can't create Package Digital Signature");
            }
	        // Returns the stream it was given, which holds the rewritten package once Close has
	        // run.
	        return ms;
        }


        #region " MS-OFFICE XALES Components "
        /// <summary>
        /// Fills the OfficeObject template ({0} signature Id, {1} digest URI) and sets the Id that
        /// the "#idOfficeObject" reference resolves to.
        /// </summary>
        private DataObject CreateOfficeObject(String signatureID, String manifestHashAlgorithm)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(String.Format(Resources.OfficeObject, signatureID, manifestHashAlgorithm));
            DataObject officeObject = new DataObject();
            officeObject.LoadXml(doc.DocumentElement);
            officeObject.Id = "idOfficeObject";
            return officeObject;
        }

        /// <summary>
        /// The arguments fill the XadesEPES template placeholders {0} to {4} in order. Unlike the
        /// office object, no Id is set here.
        /// </summary>
        private DataObject CreateXadesEPES(String time, String digestAlgorithm,
            String digest, String certificateIssuer, String certificateSerialNumber)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(String.Format(Resources.XadesEPES,
                time, digestAlgorithm, digest, certificateIssuer, certificateSerialNumber));
            DataObject xadesObject = new DataObject();
            xadesObject.LoadXml(doc.DocumentElement);
            return xadesObject;
        }
        #endregion


        #region " Enrich signature to T "
        private void EnrichT(XmlElement sigElement, AlgorithmAttr algorithmAttr, String[] tsaData)
        {
            // The second child of Signature is SignatureValue. Its exclusive-C14N bytes are what
            // the time token covers.
            Byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(sigElement.FirstChild.NextSibling as XmlElement, new XmlDsigExcC14NTransform());
            UnsignedProperties unsignedProperties = new UnsignedProperties();
            TimeStamp sigTimestamp = new TimeStamp();
            // The recorded URI matches the canonicalization used above, and the verifier reads it
            // back to pick its transform.
            sigTimestamp.CanonicalizationMethod.Algorithm = ("http://www.w3.org/2001/10/xml-exc-c14n#");
            sigTimestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(signatureValue, algorithmAttr, tsaData);
            unsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp = sigTimestamp;
            XmlElement unsingedNode = unsignedProperties.GetXml(sigElement);
            // This relies on the last child of Signature being the XAdES Object, whose first child
            // is QualifyingProperties.
            sigElement.LastChild.FirstChild.AppendChild(unsingedNode);
        }
        #endregion

        #region " Enrich signature to XL "
        /// <summary>
        /// Starts with the same signature time-stamp as EnrichT. The transform argument is used
        /// only for the property elements, while SignatureValue always gets a fresh exclusive C14N.
        /// </summary>
        private void EnrichXL(XmlElement sigElement, Transform transform, AlgorithmAttr algorithmAttr, String[] tsaData, List<byte[]> certificates)
        {
            Byte[] signatureValue = SignedXmlImp.GetCanonicalizedOctetStream(sigElement.FirstChild.NextSibling as XmlElement, new XmlDsigExcC14NTransform());

            /* [XAdES4j] Build the time stamp in advance */
            UnsignedProperties unsignedProperties = new UnsignedProperties();
            TimeStamp sigTimestamp = new TimeStamp();
            sigTimestamp.CanonicalizationMethod.Algorithm = ("http://www.w3.org/2001/10/xml-exc-c14n#");
            sigTimestamp.EncapsulatedTimeStamp = TSA.GetTimeToken(signatureValue, algorithmAttr, tsaData);
            unsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp = sigTimestamp;

            /* Get certificate values */
            CertificateValues certVals = new CertificateValues();
            CompleteCertificateRefs certificateRefs = new CompleteCertificateRefs();
            certificateRefs.CertRefs = new CertRefs();

            List<Org.BouncyCastle.X509.X509Certificate> certList = new List<Org.BouncyCastle.X509.X509Certificate>();

            // Each certificate, in list order, yields a digest reference and its Base64 DER value.
            foreach (byte[] raw in certificates)
            {
                Org.BouncyCastle.X509.X509Certificate certificate = new X509CertificateParser().ReadCertificate(raw);
                certList.Add(certificate);
                certificateRefs.CertRefs.Cert.Add(new X509(certificate, algorithmAttr));
                certVals.EncapsulatedX509Certificate.Add(Convert.ToBase64String(raw));
            }
            // The CRLs come from Utils for these certificates, and each one gets a reference and
            // an encoded value.
            List<X509Crl> revocationData = Utils.GetCrlFormCerts(certList);

            CompleteRevocationRefs revocationRef = new CompleteRevocationRefs();
            RevocationValues revocationVal = new RevocationValues();
            revocationRef.CRLRefs = new CRLRefs();
            foreach (X509Crl crl in revocationData)
            {
                revocationRef.CRLRefs.CRLRef.Add(new X509(crl, algorithmAttr, timeFormat));
                revocationVal.CRLValues.EncapsulatedCRLValue.Add(Convert.ToBase64String(crl.GetEncoded()));
            }

            unsignedProperties.UnsignedSignatureProperties.CompleteCertificateRefs = (certificateRefs);
            unsignedProperties.UnsignedSignatureProperties.CompleteRevocationRefs = (revocationRef);
            unsignedProperties.UnsignedSignatureProperties.CertificateValues = (certVals);
            unsignedProperties.UnsignedSignatureProperties.RevocationValues = (revocationVal);
            unsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp = new TimeStamp();
            unsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.CanonicalizationMethod.Algorithm = ("http://www.w3.org/2001/10/xml-exc-c14n#");
            // An empty token is written so the element exists in the tree; it is filled at the
            // end, once the elements its hash covers can be read back.
            unsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.EncapsulatedTimeStamp = "";

            XmlElement unsingedNode = unsignedProperties.GetXml(sigElement);
            sigElement.LastChild.FirstChild.AppendChild(unsingedNode);

            // The path runs from Signature to the XAdES Object, then QualifyingProperties, the
            // UnsignedProperties just appended, UnsignedSignatureProperties, and finally its first
            // child, SignatureTimeStamp. The next two siblings are taken as the certificate and
            // revocation refs, so this depends on GetXml's element order.
            XmlNode signatureTimeStampNode = sigElement.LastChild.FirstChild.LastChild.FirstChild.FirstChild;

            Byte[] signatureTimeStampBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode as XmlElement, transform);
            Byte[] completeCertificateRefsBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode.NextSibling as XmlElement, transform);
            Byte[] completeRevocationRefsBytes = SignedXmlImp.GetCanonicalizedOctetStream(signatureTimeStampNode.NextSibling.NextSibling as XmlElement, transform);

            // The second token covers SignatureValue, SignatureTimeStamp, CompleteCertificateRefs
            // and CompleteRevocationRefs joined in that order, decoded to text and then re-encoded
            // as UTF-8.
            String sigAndRefContent = System.Text.Encoding.UTF8.GetString(signatureValue) + System.Text.Encoding.UTF8.GetString(signatureTimeStampBytes) + System.Text.Encoding.UTF8.GetString(completeCertificateRefsBytes) + System.Text.Encoding.UTF8.GetString(completeRevocationRefsBytes);

            Byte[] sigAndRefContentBytes = System.Text.Encoding.UTF8.GetBytes(sigAndRefContent);

            // Child 3 of UnsignedSignatureProperties is taken as SigAndRefsTimeStamp, and its last
            // child receives the token.
            XmlElement sigAndRefsTimeStampElement = (XmlElement)sigElement.LastChild.FirstChild.LastChild.FirstChild.ChildNodes[3];
            sigAndRefsTimeStampElement.LastChild.InnerText = (TSA.GetTimeToken(sigAndRefContentBytes, algorithmAttr, tsaData));

        }

        #endregion

        #region Nested type: OfficeVerifier

        internal class OfficeVerifier
        {
            /// <summary>
            /// Each signature yields one result, even when it fails. An exception leaves valid
            /// false and keeps whatever id, form, certificate and time were read before it.
            /// </summary>
            public List<solritra.lib.common.library.VerifyResult> Verify(Stream input, bool revocation)
            {
                // Set as in CreateXmlSignatureData before any signature XML is parsed.
                DefautElement.idType = "Id";
                List<solritra.lib.common.library.VerifyResult> results = new List<solritra.lib.common.library.VerifyResult>();

                // The package is disposed at the end of the block, and nothing in this method
                // writes to it.
                using (Package package = Package.Open(input, FileMode.Open, FileAccess.ReadWrite))
                {
                    // Create a PackageDigitalSignatureManager to manage the signatures of the package.
                    PackageDigitalSignatureManager signatureManager = new PackageDigitalSignatureManager(package);
                    signatureManager.CertificateOption = CertificateEmbeddingOption.InSignaturePart;

                    X509Certificate2 certStore = new X509Certificate2(lib.privatra.exsig.Properties.Resources.certStore, "password",X509KeyStorageFlags.Exportable);

                    List<Uri> partsToSign = new List<Uri>();
                    List<PackageRelationshipSelector> relationshipsToSign = new List<PackageRelationshipSelector>();
                    foreach (PackageRelationship relationship in package.GetRelationshipsByType(RT_OfficeDocument))
                    {
                        OfficeSigner.AddSignableItems(relationship, partsToSign, relationshipsToSign);
                    }

                    // Iterate through the signatures and validate each one.
                    foreach (PackageDigitalSignature signature in signatureManager.Signatures)
                    {
                        String id = null;
                        String formName = null;
                        String timestamp = null;
                        Boolean valid = false;
                        X509Certificate2 signerCert = null;
                        String signatureMethod = null;

                        XmlElement signedEle;
                        try
                        {
                            id = signature.SignaturePart.Uri.ToString();
                            signedEle = signature.Signature.GetXml();
                            // Find out if the signature is valid.
                            System.IO.Packaging.VerifyResult result = signature.Verify();
                            // System.IO.Packaging checks the signature. Any outcome other than
                            // Success is thrown below and ends as invalid with no form name.
                            valid = result.Equals(System.IO.Packaging.VerifyResult.Success);
                            if (valid)
                            {
                                // Grading starts at DSIG with the office signing time and rises
                                // step by step. BES needs a XAdES object whose SignedProperties Id
                                // is referenced from SignedInfo, T needs a SignatureTimeStamp, and
                                // X-L needs a SigAndRefsTimeStamp plus a passing check against the
                                // embedded data.
                                OfficeXadesSignature xades = Serializer.Deserialize<OfficeXadesSignature>(signedEle.OuterXml);
                                signatureMethod = xades.SignedInfo.SignatureMethod.Algorithm;
                                try
                                {
                                    // A certificate that cannot be parsed leaves signerCert null.
                                    // Later reads of its RawData then throw, which marks the
                                    // signature invalid.
                                    signerCert = new X509Certificate2(Utils.ParseBase64String(xades.KeyInfo.X509Datas[0].GetCertList()[0]));
                                }
                                catch (Exception) { }
                                formName = FormAttribute.Load(XmlForm.DSIG).ToString();
                                timestamp = xades.OfficeObject.SignatureProperties.SignatureProperty.SignatureTime.Value;
                                if (xades.XadesObject != null)
                                {
                                    XadesObject xadesObject = xades.XadesObject;

                                    //check for bes

                                    String signedID = xadesObject.QualifyingProperties.SignedProperties.GetId();
                                    if (signedID == null)
                                        throw new Exception("BES id not found");
                                    bool besTargetFound = false;
                                    foreach (lib.privatra.dsig.Reference reference in xades.SignedInfo.Reference)
                                    {
                                        if (reference.URI != null)
                                        {
                                            // A URI such as "#idSignedProperties" is compared
                                            // without its '#'.
                                            if (signedID.Equals(reference.URI.Replace("#","")))
                                            {
                                                besTargetFound = true;
                                            }
                                        }
                                    }
                                    if (!besTargetFound)
                                    {
                                        throw new Exception("BES target not found");
                                    }
                                    // BES reports the SigningTime taken from the signed
                                    // properties.
                                    timestamp = xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime;
                                    formName = FormAttribute.Load(XmlForm.BES).ToString();
                                    if (xadesObject.QualifyingProperties.UnsignedProperties != null)
                                    {
                                        String canonName = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.CanonicalizationMethod.Algorithm;
                                        String timestampToken = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SignatureTimeStamp.EncapsulatedTimeStamp;
                                        Transform transform = XmlUtils.GetTransform(canonName);

                                        // The time from the verified token replaces the signing
                                        // time and is written in UTC.
                                        DateTime verifyT = XmlProfile.VerifyT(signedEle, transform, timestampToken);

                                        timestamp = verifyT.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                                        formName = FormAttribute.Load(XmlForm.T).ToString();
                                        // A T signature has no SigAndRefsTimeStamp: it stays at T.
                                        if (xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp != null)
                                        {
                                        String sigAndRefsToken = xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.SigAndRefsTimeStamp.EncapsulatedTimeStamp;
                                        DateTime verifyXl = XmlProfile.VerifyXL(signedEle, transform, sigAndRefsToken);
                                        List<byte[]> certs = new List<byte[]>();
                                        foreach (String p in xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.CertificateValues.EncapsulatedX509Certificate)
                                        {
                                            certs.Add(Utils.ParseBase64String(p));
                                        }
                                        List<byte[]> crl = new List<byte[]>();
                                        foreach (String p in xadesObject.QualifyingProperties.UnsignedProperties.UnsignedSignatureProperties.RevocationValues.CRLValues.EncapsulatedCRLValue)
                                        {
                                            crl.Add(Utils.ParseBase64String(p));
                                        }

                                        // The form is raised to X-L only when the signer
                                        // certificate passes against the embedded certificates and
                                        // CRLs at the XL token time; otherwise it stays T.
                                        if (Utils.CheckCertificateRevocation(signerCert.RawData, verifyXl, certs, crl))
                                        {
                                            timestamp = verifyXl.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
                                            formName = FormAttribute.Load(XmlForm.X_L).ToString();
                                        }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                throw new Exception(result.ToString());
                            }
                            // When revocation is requested, forms below X-L count as valid only if
                            // the revocation check of the signer certificate returns a non-empty
                            // list.
                            if (revocation && !formName.Equals(FormAttribute.Load(XmlForm.X_L).ToString()))
                            {
                                valid = false;
                                //check only if signature is not same at T and below
                                if (Utils.CheckCertificateRevocation(signerCert.RawData).Count > 0)
                                {
                                    valid = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            valid = false;
                        }

                        // The result is added outside the try, so failed signatures are reported
                        // as well.
                        results.Add(new solritra.lib.common.library.VerifyResult(id, formName, signerCert, signatureMethod, timestamp, valid));
                    }

                }
                return results;
            }
        }

        #endregion
    }
}
