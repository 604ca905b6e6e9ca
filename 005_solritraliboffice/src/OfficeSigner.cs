using solritra.lib.common.library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace solritra.lib.office
{
    class OfficeSigner
    {
        public Package package;
        public bool error;

        const String xmlSignaturePath = "application/vnd.openxmlformats-package.digital-signature-xmlsignature+xml";
        const String originPath = "application/vnd.openxmlformats-package.digital-signature-origin";
        const String signatureRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/signature";
        const String originRelationshipType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
        const String RT_OfficeDocument = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";

        const string timeFormatOffice = "YYYY-MM-DDThh:mm:ssTZD";
        const string timeFormat = "yyyy-MM-ddThh:mm:ssZ";

        public ArrayList InvalidDigitalSignatureHolderNames = new ArrayList();

        internal OfficeSigner()
        {
        }

        /// <summary>
        /// Collects, depth first, a selector for every relationship reachable from the given one,
        /// plus every internal target part. The Contains check on parts stops cycles and stops a
        /// shared part being added twice.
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
            // External targets have no part in the package, so only the relationship itself gets
            // signed.
            if (relationship.TargetMode != System.IO.Packaging.TargetMode.Internal)
                return;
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
            return null; 
        }

        internal MemoryStream ImportSignature(MemoryStream ms, string signature, String xmlData, OfficeProfile profile)
        {
            try
            {
                X509Certificate2 certificate = new X509Certificate2(profile.Certificates[0]);

                // The package is opened on the caller's stream in read-write mode, so every change
                // goes into that same stream, and that stream is what gets returned.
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
                // The part name mixes the current millisecond (0-999) with the certificate serial
                // number. Two signatures by one certificate in the same millisecond get the same
                // name.
                String sigName = "sig-" + DateTime.Now.Millisecond.ToString() + "-" + certificate.SerialNumber + ".sig";
                Uri sigPartUri = PackUriHelper.CreatePartUri(new Uri("/_xmlsignatures/" + sigName, UriKind.Relative));
                Uri originPartUri = PackUriHelper.CreatePartUri(new Uri("/_xmlsignatures/origin.sigs", UriKind.Relative));
                PackagePart sigPart;

                try
                {
                    // Package.GetPart throws when the part is missing, and the catch then creates
                    // it. An existing part is reused, and its stream is written over.
                    sigPart = package.GetPart(sigPartUri);

                    if (sigPart == null)
                    {
                        throw new Exception("sigPart already exist");
                    }
                }
                catch (Exception)
                {
                    sigPart = package.CreatePart(sigPartUri, xmlSignaturePath);
                }

                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xmlData);
                    // The externally produced signature value goes into the last child of the
                    // root's second child. xmlData has to keep that shape, or this line throws.
                    doc.DocumentElement.FirstChild.NextSibling.LastChild.Value = signature;

                    // Profile "T" adds a timestamp and "X-L" adds long-term data. Any other name
                    // writes the signature with no enrichment.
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
                    Stream sigStream = sigPart.GetStream();
                    packageMs.WriteTo(sigStream);
                    sigStream.Close();
                }
                catch (Exception e)
                {
                    throw new Exception("Unable to write signature document", e);
                }

                PackagePart originPart;
                try
                {
                    // Only one origin part is kept, and GetPart throwing when it is missing makes
                    // the catch create it.
                    originPart = package.GetPart(originPartUri);
                    if (sigPart == null)
                    {
                        throw new Exception("sigPart already exist");
                    }
                }
                catch (Exception)
                {
                    originPart = package.CreatePart(originPartUri, originPath);
                }
                // Every package-level origin relationship is removed before one is added back, so
                // the package keeps exactly one, pointing at origin.sigs.
                foreach (PackageRelationship relationship in package.GetRelationshipsByType(originRelationshipType))
                {
                    package.DeleteRelationship(relationship.Id);
                }
                package.CreateRelationship(originPartUri, System.IO.Packaging.TargetMode.Internal, originRelationshipType);
                // Linking the origin to this signature part is what makes the new signature part
                // of the package's signature set.
                originPart.CreateRelationship(sigPartUri, System.IO.Packaging.TargetMode.Internal, signatureRelationshipType);
                package.Flush();
            }
            catch (Exception)
            {
                // Any failure is rethrown without its inner exception. Format errors from opening
                // the package are lost here.
                throw new Exception("Can't create Package Digital Signature");
            }
            return ms;
        }

        private DataObject CreateOfficeObject(string signatureID, string manifestHashAlgorithm)
        {
            return null;
        }

        private DataObject CreateXadesEPES(string time, 
            string manifestHashAlgorithm, string digest,
            string certificateSN, string certificateSerialNumber)
        {
            return null;
        }

        private void EnrichT(XmlElement sigElement, AlgorithmAttr algorithmAttr, String[] tsaData)
        {
        }

        private void EnrichXL(XmlElement sigElement, Transform transform, AlgorithmAttr algorithmAttr, String[] tsaData, List<byte[]> certificates)
        {
        }

        internal class OfficeVerifier
        {
            public List<VerifyResult> Verify(Stream input, bool revocation)
            {
                return null;
            }
        }
    }
}
