using System;
using System.Collections.Generic;
using iTextSharp.text.pdf.security;
using Newtonsoft.Json;
using Org.BouncyCastle.X509;

namespace solritra.lib.common.library
{
    public abstract class Profile
    {
        /*Vital info*/
        [JsonProperty]
        public string name;
        [JsonProperty]
        public String description;
        [JsonProperty]
        public bool tsa;
        [JsonProperty]
        public bool revocation;
        [JsonProperty]
        public bool lta;
        [JsonProperty]
        public int ltvSize;
        [JsonProperty]
        public int tsaSize;
        [JsonProperty]
        public long timeMillis = DateTime.Now.Ticks;
        [JsonProperty]
        public List<byte[]> certificates;
        [JsonProperty]
        public List<String> passwordList;
        [JsonProperty]
        public String[] tsaData;
        [JsonProperty]
        public String signatureId;
        [JsonProperty]
        public List<byte[]> crls;
        [JsonProperty]
        public byte[] ocsp;

        /// <summary>
        /// These lists start empty so that GenerateHash can append without a null check. Repeated
        /// GenerateHash calls on one instance keep adding to hashList.
        /// </summary>
        [JsonProperty]
        public List<byte[]> tempDataList = new List<byte[]>();
        [JsonProperty]
        public List<string> hashList = new List<string>();
        [JsonProperty]
        public List<byte[]> otherList = new List<byte[]>();

        /*Able to add*/
        [JsonProperty]
        public AlgorithmAttr algorithmAttr;

        [JsonProperty]
        public bool addRootCertificate;
        [JsonProperty]
        public string tempDataOther;
        // A live client, not data: it stays out of the temporal file (an interface can't be
        // restored from it).
        [JsonIgnore]
        public ITSAClient iTSAClient;
        /// <summary>
        /// Pattern for .NET DateTime formatting. The literal T is kept as a separator.
        /// </summary>
        [JsonProperty]
        public string timeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// The algorithm attributes are fixed at construction from the given algorithm.
        /// </summary>
        protected Profile(Algorithm algorithm)
        {
            algorithmAttr = AlgorithmAttr.Load(algorithm);
        }

        /// <summary>
        /// timeInMillis counts milliseconds since 1970-01-01 UTC. timeMillis holds local DateTime
        /// ticks, as the DateTime overload sets it.
        /// </summary>
        public void SetSigningTime(long timeInMillis)
        {
            timeMillis = DateTimeOffset.FromUnixTimeMilliseconds(timeInMillis).LocalDateTime.Ticks;
        }

        public void SetSigningTime(DateTime date)
        {
            timeMillis = date.Ticks;
        }

        public void SetTsaHttpData(String tsaURL, String tsaUsername, String tsaPassword)
        {
            // Order is URL, user name, password. The one-argument overload leaves both credentials
            // null.
            tsaData = new[] { tsaURL, tsaUsername, tsaPassword };
        }

        public void SetTsaHttpData(String tsaURL)
        {
            tsaData = new[] { tsaURL, null, null };
        }

        public void SetTSAClient(ITSAClient tsaClient)
        {
            iTSAClient = tsaClient;
        }


        public void AddRootCertificate(bool addRootCertificate)
        {
            this.addRootCertificate = addRootCertificate;
        }

        public List<String> getHashList()
        {
            return hashList;
        }


        /*
         * This method decodes the given base64 certificates and assigns them to this object.
         * If TSA is enabled and TSA data or a TSA client is set, space for the timestamp is reserved.
         * If revocation is enabled (or the root certificate is requested), the certificate chain is built
         * and, with revocation, the CRLs of the chain are loaded.
         *
         * Notice : This method won't return any data. This method only load and assign data to this objects properties.
         */


        public void InitCerts(List<String> base64Certs)
        {
            try
            {
                {
                    certificates = new List<byte[]>();
                    foreach (var c in base64Certs)
                    {
                        certificates.Add(Convert.FromBase64String(c));
                    }
                }
                // With no certificates, nothing else is set up: no TSA room, no chain and no CRLs.
                // A null list throws inside the try and reaches the caller wrapped.
                if (certificates.Count == 0)
                {
                    return;
                }
                // Work on a local copy so that revocation forcing the chain build does not change
                // the serialized addRootCertificate flag.
                var addRootCertificate = this.addRootCertificate;
                if (tsa)
                {
                    // Timestamp room of 8192 bytes is reserved only when a TSA source exists.
                    // Otherwise tsaSize keeps its previous value.
                    if (tsaData != null || iTSAClient != null)
                    {
                        tsaSize = 8192;
                    }
                }
                if (revocation)
                {
                    // CRLs are looked up from every certificate in the chain, so revocation always
                    // needs the chain built, even when the root certificate was not requested.
                    addRootCertificate = true;
                }
                try
                {
                    if (!addRootCertificate)
                    {
                        return;
                    }
                    List<X509Certificate> chainX509 = new List<X509Certificate>();
                    // With a single certificate the chain is built from it, and the certificate
                    // list is replaced by the encoded chain. With several certificates the given
                    // list is taken as the chain as it stands, in its given order.
                    if (certificates.Count == 1)
                    {
                        chainX509 = Utils.GetCertPath(certificates[0]);
                        certificates = new List<byte[]>();
                        foreach (X509Certificate cf in chainX509)
                        {
                            certificates.Add(cf.GetEncoded());
                        }
                    }
                    else
                    {
                        X509CertificateParser parser = new X509CertificateParser();
                        foreach (byte[] cert in certificates)
                        {
                            chainX509.Add(parser.ReadCertificate(cert));
                        }
                    }

                    if (!revocation)
                    {
                        return;
                    }
                    crls = new List<byte[]>();
                    List<X509Crl> crlx509 = Utils.GetCrlFormCerts(chainX509);
                    foreach (X509Crl crlX in crlx509)
                    {
                        byte[] crl = crlX.GetEncoded();
                        if (crl != null)
                        {
                            // ltvSize is only added to, never reset here. Calling InitCerts again
                            // on the same profile counts the CRL bytes a second time.
                            ltvSize += crl.Length;
                            crls.Add(crl);
                        }
                    }
                }
                catch (Exception)
                {
                    // This replaces the original cause with a fixed message. The outer catch then
                    // wraps it again as "Can't init Certificates".
                    throw new Exception("Can't load revocation data");
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Can't init Certificates", ex);
            }
        }


        /*
         *Create temporal json structure. This temp structure will include a digital signature in the
         *future.
         *
         * (byte[]) return : Temporal json structure is return in byte[] format.
         *
         * Algorithm behaviour
         * 1. InitCertificates.
         * 2. Call sub-class generate hash list
         * 3. Get the temporal json structure as a string and convert to byte[] and return.
         */
        public byte[] CreateTemporalFile(SigningMethodAsync signingMethod, List<byte[]> dataToBeSign)
        {
            if (signingMethod == null)
            {
                throw new Exception("Signing Method can't be null");
            }
            if (dataToBeSign == null)
            {
                throw new Exception("Data to be sign can't be null");
            }
            // Unlike the synchronous Sign, this passes GetCert() on unchecked. A null list ends in
            // "Can't init Certificates", and an empty one leaves the profile without certificates.
            InitCerts(signingMethod.GetCert());
            GenerateHash(dataToBeSign);
            // The hash list is handed to the signing method before the profile is saved, so both
            // hold the same hashes.
            signingMethod.GenerateTempFile(hashList);
            try
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                // The whole profile but its TSA client is serialized, including certificates, CRLs,
                // sizes and hashList. This is the state the static Sign<T> restores to finish signing later.
                string temp = JsonConvert.SerializeObject(this, Formatting.Indented, settings);
                return Utils.StringToByteArray(temp);
            }
            catch (System.IO.IOException e)
            {
                throw new Exception("Can't create temp file :", e);
            }
        }

        /*
         * This method Completely signs the DataToBeSign by using given signing method parameter.
         * This method assume that there are no external dependencies required. If current signing
         * method need external components to sign, those component need to be created separately.
         *
         * (List<byte[]>) dataToBeSign : A collection of data which is need to signed
         * (SigningMethodSnyc) signingMethod : signing method. It can be any signing method external to the
         * library.
         * (List<byte[]>) return : Return CompleteSignedData block.
         *
         * Algorithm behaviour
         * 1. Get Certificates using the signing method instance.
         * 2. InitCertificates
         * 3. GenerateHash file
         * 4. Sign using given signing method instance
         * 5. Append signatures
         * 6. return
         */
        public List<byte[]> Sign(SigningMethodSnyc signingMethod, List<byte[]> dataToBeSign)
        {
            if (signingMethod == null)
            {
                throw new Exception("SigningMethod is null");
            }
            if (dataToBeSign == null)
            {
                throw new Exception("dataToBeSign is null");
            }
            if (dataToBeSign.Count == 0)
            {
                throw new Exception("dataToBeSign is empty");
            }
            List<string> certBase64List = signingMethod.GetCert();
            if (certBase64List == null)
            {
                throw new Exception("certBase64List is null");
            }
            if (certBase64List.Count == 0)
            {
                throw new Exception("certBase64List is empty");
            }
            // Certificates must be loaded before hashing, because the subclass hash generation may
            // depend on the loaded chain, CRLs and reserved sizes.
            InitCerts(certBase64List);
            GenerateHash(dataToBeSign);
            if (hashList == null)
            {
                throw new Exception("hashList is null");
            }
            if (hashList.Count == 0)
            {
                throw new Exception("hashList is empty");
            }
            // The signature list is passed on as is. Matching it to hashList entry by entry is
            // left to AppendSignautre.
            List<string> signatureBase64List = signingMethod.Sign(hashList);
            if (signatureBase64List == null)
            {
                throw new Exception("signatureBase64 is null");
            }
            if (signatureBase64List.Count == 0)
            {
                throw new Exception("signatureBase64 is empty");
            }
            return AppendSignautre(signatureBase64List);
        }

        /// <summary>
        /// Adds signatures produced outside the library to this instance's existing state. No
        /// certificates or hashes are loaded here.
        /// </summary>
        public List<byte[]> AssignSignautre(List<string> lstSign)
        {

            if (lstSign == null)
            {
                throw new Exception("signatureBase64 is null");
            }
            if (lstSign.Count == 0)
            {
                throw new Exception("signatureBase64 is empty");
            }

            
            
            return AppendSignautre(lstSign);
        }

        /*
         * This method provides Data to sign component. Set of data returned by this method can be used
         * as data to sign component in any attached signature.
         *
         * (List<byte[]>) dataToBeSign : A Collection of dataToSign
         * (List<String>) return : A Collection of base64 encoded data to sign
         *
         * Algorithm Behaviour :
         * 1. Create hash set for temporalData.
         */
        public List<string> CreateHashFile(List<byte[]> dataToBeSign)
        {
            if (dataToBeSign == null)
            {
                throw new Exception("dataToBeSign is null");
            }
            if (dataToBeSign.Count == 0)
            {
                throw new Exception("dataToBeSign is empty");
            }
            GenerateHash(dataToBeSign);
            if (hashList == null)
            {
                throw new Exception("hashList is null");
            }
            if (hashList.Count == 0)
            {
                throw new Exception("hashList is empty");
            }
            // Returns the profile's own list, not a copy, so a caller's changes affect later
            // appends.
            return hashList;
        }
        
        public static List<byte[]> Sign<T>(SigningMethodAsync signingMethod, byte[] temp)where T:Profile
        {
            try {
                // T must be the same Profile subclass that created the temporal file, so that its
                // AppendSignautre override and fields are restored.
                T profile = JsonConvert.DeserializeObject<T>(Utils.ByteArrayToString(temp), new JsonSerializerSettings());
                // The signatures come from the signing method's Pack, not from the saved profile.
                List<String> signatureBase64 = signingMethod.Pack();
                if (signatureBase64 == null) {
                    throw new Exception("signatureBase64 is null");
                }
                if (signatureBase64.Count == 0) {
                    throw new Exception("signatureBase64 is empty");
                }
                return profile.AppendSignautre(signatureBase64);
            } catch (Exception e) {
                // Every failure here, including the null and empty checks above, reaches the
                // caller wrapped in this exception.
                throw new Exception("Can't append signautre :", e);
            }
        }

        //------------------------------Abstract methods-------------------------------

        /*
         * Append newly created signtures according to the given signature Id and return final
         * signatures as a Collection of Objects.
         *
         * (List[String]) signatureList : A Collection of base64 signature.
         * (List[byte[]]) return : Data set contain the signatures.
         */
        public abstract List<byte[]> AppendSignautre(List<string> signatureList);

        /*
         * Generates the hashes of the given data and appends them to hashList.
         */

        public abstract void GenerateHash(List<byte[]> dataToBeSign);

    }

}
