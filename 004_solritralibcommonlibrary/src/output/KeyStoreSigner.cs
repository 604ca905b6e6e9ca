/*
 * Signs hashes through an ApiStore while supplying certificates from a local keystore. The keyed
 * constructor loads the keystore twice, once as a single certificate and once as the full
 * collection, and resolves the algorithm attributes. GetCert exports that collection plus two
 * embedded certificates, and Sign converts base64 hashes to hex and passes them all to
 * ApiStore._signHash in one call. Sign reads only _apiStore, so an instance made with the
 * parameterless constructor can sign once _apiStore is assigned, but GetCert needs the keyed
 * constructor because chain is otherwise null.
 */
using System;
using System.Collections.Generic;
using solritra.lib.common.library;
using System.Security.Cryptography.X509Certificates;
using solritra.lib.common.library.output;

namespace solritra.lib.common.library.output
{
    public class KeyStoreSigner : SigningMethodSnyc
    {
        /// <summary>
        /// Certificate loaded from the keystore with its key exportable and persisted; set only by
        /// the keyed constructor.
        /// </summary>
        private X509Certificate2 privateKey;
        /// <summary>
        /// Every certificate imported from the keystore, in import order; GetCert emits them before
        /// the two embedded ones.
        /// </summary>
        private X509Certificate2Collection chain;
        private AlgorithmAttr algorithm;

        /// <summary>
        /// Public so callers can assign it after the parameterless constructor; Sign passes its
        /// _objSettingApi and _objInformation into its _signHash.
        /// </summary>
        public ApiStore _apiStore;

        public KeyStoreSigner() { }

        public KeyStoreSigner(byte[] keystore, string password, Algorithm algorithm, ApiStore apiStore)
        {
            this._apiStore = apiStore;
            // PersistKeySet keeps the imported key stored instead of removing it when the
            // certificate is released, and Exportable allows the key to be exported later.
            this.privateKey = new X509Certificate2(keystore, password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            this.chain = new X509Certificate2Collection();
            // The same bytes and password are imported again so chain receives every certificate
            // in the keystore, not only the single one privateKey holds.
            this.chain.Import(keystore, password, X509KeyStorageFlags.PersistKeySet);
            // Maps the enum member to its AlgorithmAttr, which GetAlgorithm returns unchanged.
            this.algorithm = AlgorithmAttr.Load(algorithm);
        }

        public AlgorithmAttr GetAlgorithm()
        {
            return algorithm;
        }

        /// <summary>
        /// Returns chain.Count + 2 base64 strings: each keystore certificate exported as DER with a
        /// line break every 76 characters, then rootCert, then ixviliaCert, both single-line. A
        /// keystore holding two certificates gives four entries.
        /// </summary>
        public List<string> GetCert()
        {
            string ixviliaCert = "MIIGSDCCBDCgAwIBAgIRAN8yrS8FNfcAMsbPfMJfAKAwDQYJKoZIhvcNAQELBQAwgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMB4XDTE5MTIyMzEwMzQzNFoXDTI0MTIyMzEwMzQzNVowcDELMAkGA1UEBhMCVk4xDjAMBgNVBAgMBUhhbm9pMS8wLQYDVQQKDCZWaWV0bmFtIEVGWSBJbmZvcm1hdGljcyBUZWNobm9sb2d5IEpTQzEPMA0GA1UECwwGRUZZLUNBMQ8wDQYDVQQDDAZFRlktQ0EwggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDjLZzzFNNXNXsNaYGV115slqcY7TWX8WMVbjojljFb1yF8wrcN0KmrB8uq2c1aEn+kALqm0jfw+yzjVw43KQkW2UfCkhm1emBXdWCG4QR+kzgyIotzLM1qPozoSTRfnVSeovcRrt8tTsUz/OMkVnAJTwBajb8NMHORabzEoJ1V0oCfiFUqYhVNcLTLKtL+5+/UN6sot0ItJgXLRNK1BJO5ltgQyC2KoYNm3wQnKhmU4zdxTm62XjMb/k+mXJzzobQ1hRb4fpz8S1usjfNY/3D61Vx7IAYjHHV1+0Qo++L/8/sYUVE/n/ncaEqADNtNy44WwMdBg88qbJcoz7d5AXBVAgMBAAGjggGnMIIBozBCBggrBgEFBQcBAQQ2MDQwMgYIKwYBBQUHMAKGJmh0dHBzOi8vcm9vdGNhLmdvdi52bi9jcnQvdm5yY2EyNTYucDdiMIHgBgNVHSMEgdgwgdWAFH7wh+2xuJ37CINvpBb98bisYpsBoYGppIGmMIGjMQswCQYDVQQGEwJWTjEzMDEGA1UECgwqTWluaXN0cnkgb2YgSW5mb3JtYXRpb24gYW5kIENvbW11bmljYXRpb25zMTwwOgYDVQQLDDNOYXRpb25hbCBDZW50cmUgb2YgRGlnaXRhbCBTaWduYXR1cmUgQXV0aGVudGljYXRpb24xITAfBgNVBAMMGFZpZXRuYW0gTmF0aW9uYWwgUm9vdCBDQYIRAJWSu4zurVokprj3HX0yO1owEgYDVR0TAQH/BAgwBgEB/wIBADA3BgNVHR8EMDAuMCygKqAohiZodHRwczovL3Jvb3RjYS5nb3Yudm4vY3JsL3ZucmNhMjU2LmNybDAOBgNVHQ8BAf8EBAMCAYYwHQYDVR0OBBYEFJVlwItZUKg3qP8cXaMuqISuD6gfMA0GCSqGSIb3DQEBCwUAA4ICAQAvxFdkDQ/IIsAlHInONoUtogrQoFTacvUAWgtT9RuqnKNtqyCeN8nXuK0Kf4ARm7VnfIJFVTGlgnoxZHG3q9u9OwmUehwn86DInvApFjmREymqypSZFjIge8RoJ3U76rtimzfp+N6xI9eAkEGCTeg2CrWysegxJrIqR3j6s9EvAyuz/MgIFT6fiXMF4geczzg7yDfPi0H+YXr+Pm4E+ptdDqvuaQLo8QPXWaf6qU41mb7Iv2+/dt5I5+Ni7IHBeuTIUPGFzNJfrOlj/fTIyZPpsFqgXLMgEtE8CC2eJEUnzApC95Cm9fbDsqnKtl7O24vGD8ukrOvcMKYrtD820b5KdJrp18B7umRO1qM/8MVfMfEwBQVHPRrPxTMHbNbczUODzGBCzv/+06vJeis7Dk18LEmWRTzlj2NFmJ434xXU7Hcn8m8QpLKxUosIXJVGpxRKCRlUjx4lPnla/x6bQCcyA780Jni6L48xVFcdTMcpXVo0PaVPOXm6q1M0x61VJ6DtB3tjH0c2k4kCCnAhkB7lt5QNN9nUgaBNhzm6AlF+SmpBAxK4BdmxOl7fRDBjwNYgRaVPTjxsE1uuZzzIy3v1ouZRWR0C2b9B1iqVs6r2REX4JOLdsJXO8fghOS7iQAoRJTfm0jCVNplLhsR3gj3ohURKQOiUKOob5+iXzbdp/g==";
            string rootCert = "MIIG/DCCBOSgAwIBAgIRAJWSu4zurVokprj3HX0yO1owDQYJKoZIhvcNAQELBQAwgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMB4XDTE0MDQxNTE2MjkyMFoXDTM5MDQxNTE2MjkyMFowgaMxCzAJBgNVBAYTAlZOMTMwMQYDVQQKDCpNaW5pc3RyeSBvZiBJbmZvcm1hdGlvbiBhbmQgQ29tbXVuaWNhdGlvbnMxPDA6BgNVBAsMM05hdGlvbmFsIENlbnRyZSBvZiBEaWdpdGFsIFNpZ25hdHVyZSBBdXRoZW50aWNhdGlvbjEhMB8GA1UEAwwYVmlldG5hbSBOYXRpb25hbCBSb290IENBMIICIjANBgkqhkiG9w0BAQEFAAOCAg8AMIICCgKCAgEAuKxaewgw2XB6afUf4zeVThQDl/G9xj56UoT+8KbW7BeIjkUevwlUmK5/j4HQaIuNg7g9oiQaU2Gt7WM/fTR8p/PkQT7yzuY0uLzSxUO3d8LxBnFRhz/5Vnk6cfWcsZUwCEgU/LHrnVuRjIYsffdc3YDgUJkcbnnxRq6zTF9BG2xH3f3C68C4Y3yERae5MCukpNELXh6GctRR2FkShFeITzJUZSguCEJJAj5qYW3rakJud4XjFFVgMnl6+78PYxvlAA8oFQrUbAywWq6Lzn6zcpo+OZuWfF7NFVGEcAtDuN1oyvst+H68f6giZ4+dKI4dBcrFkYJ+ptf98+Dev/Ij6onjOLgVgE/6LwprDIVY7X0vdqGG7Nbh6gaeugCG5/mYtIVkHhwPK+KcTPETYZJDYxT3rUIahaYh1Qp+LfEDXTJI2XGKey9lBkmFgdGpZY65p3xvrYW+NHccbtPsR+swcuuGRV7UP/ndmRX08GiaMTfKrkR7V5RvferDiQ/vezfq2hDPHizFaqxtImTUu8wFvXGbo11hsrqLCaKQxZToonYp7ECVYFDueuL7E6Up4cXler1qLvp3w+QZVR4r58IKvxVrtHaRiZUsbDa335dAlWjgaJI8QWZ4HOHVZLQjrX+JkjDPJTMHNxuMEkElrCSF3rXqUKZ/JMvqKeY16jQDaH0CAwEAAaOCAScwggEjMA4GA1UdDwEB/wQEAwIBhjAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBR+8Iftsbid+wiDb6QW/fG4rGKbATCB4AYDVR0jBIHYMIHVgBR+8Iftsbid+wiDb6QW/fG4rGKbAaGBqaSBpjCBozELMAkGA1UEBhMCVk4xMzAxBgNVBAoMKk1pbmlzdHJ5IG9mIEluZm9ybWF0aW9uIGFuZCBDb21tdW5pY2F0aW9uczE8MDoGA1UECwwzTmF0aW9uYWwgQ2VudHJlIG9mIERpZ2l0YWwgU2lnbmF0dXJlIEF1dGhlbnRpY2F0aW9uMSEwHwYDVQQDDBhWaWV0bmFtIE5hdGlvbmFsIFJvb3QgQ0GCEQCVkruM7q1aJKa49x19MjtaMA0GCSqGSIb3DQEBCwUAA4ICAQBNNunXKvYvaxzgOPbKsmJLZ1gqHpJeHzT74IzBHDgp8bgbLDtqH+PZV+w7DwvfZD8xuFKQJz9v5TDpz/CYwrhA+BUsxyMbzS6Kv1lNa42Ja63BlEQ1AAVY+ZX3mFbVumOV43kLQgzQayYKPolq1o7Qxz3l2zgzhg4o436Vfek8Lrh/WcP5ezyC8Tt7VCaUOl/fuSaCPYvZbV7bZw/Eyj4xK1ud7Uq2Op54vSTegoh0+ZW28SQEgH49BjyjQTv56sTRolWZ4WxbHtbBJwTj7vliksebvvljoRYo9wg29AuY/Arw3NNhTyIbUFO75colaaF8i+5aAvmPQzfIk9m1bzK15VOk8t8QnV8i4I42jDLbVzbZFQZHbLL8gj+LTHVZc9sfKmfhkH2HDsngb6UvKDuWHB5+XQ5QoSiyGVJ0MeUYohPI6cghZXbIflHGyse9hbARM7Ubrisf/P//FDLlJ3UL7+aLIk9fw6n7Wy0WcgN+QxjfdxUM9VSCx705+uX/aN4y0g5LMNChDOzpBYUg6smm8A0W2LIAMw0Q9U9TLnHO8Ovw3ikuO5rfTSWwbYmyt15NsFp8LM/Q0Nu9QqaMNNy23YbQZZlfFormI9ioWEpjDbWqU9YyH6oHpGjsBbSoR4G0IUsfxaDdE3CXIx48pRolSddeayvR5sdOsNrhJOAFwg==";
            List<string> lstCert = new List<string>();
            // Throws NullReferenceException after the parameterless constructor, since chain is
            // set only by the keyed one.
            X509Certificate2Enumerator certEnum = this.chain.GetEnumerator();

            // Extract 
            while (certEnum.MoveNext())
            {
                X509Certificate2 cert = certEnum.Current;
                lstCert.Add(Convert.ToBase64String(cert.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks));
            }
            // Thêm CA
            lstCert.Add(rootCert);
            lstCert.Add(ixviliaCert);

            return lstCert;
        }

        /// <summary>
        /// Converts each base64 hash to uppercase hex and signs them all in a single
        /// _apiStore._signHash call, returning that call's list. Example: "q80=" decodes to bytes
        /// AB CD, BitConverter gives "AB-CD", and removing the dashes gives "ABCD".
        /// </summary>
        public List<string> Sign(List<string> hashList)
        {
            List<string> list = new List<string>();
            // An empty list is rejected before any API call; a null list throws
            // NullReferenceException here instead.
            if (hashList.Count == 0)
            {
                throw new Exception("The Hash list is empty");
            }

            try
            {
                List<string> listHashString = new List<string>();
                foreach (string hash in hashList)
                {
                    // Invalid base64 throws FormatException, which leaves Sign through the
                    // rethrowing catch; the hex has no separators.
                    string hexHash = Publib._getValueToString(BitConverter.ToString(Convert.FromBase64String(hash)).Replace("-", string.Empty));
                    listHashString.Add(hexHash);
                }
                list = _apiStore._signHash(_apiStore._objSettingApi, _apiStore._objInformation, listHashString);
            }
            catch
            {
                throw;
            }

            return list;
        }
    }
}
