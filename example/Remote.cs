using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Servers;
using solritra.lib.common;
using solritra.lib.common.library;
using solritra.lib.common.library.output;
using solritra.lib.tsa;
using solritra.lib.xml;

namespace Example
{
    /// <summary>
    /// The remote signing service's jobs, against the local replacement of the service
    /// (stubs/Servers/SigningService) with a keystore user made here.
    /// </summary>
    public static partial class Program
    {
        /// <summary>A PKCS#12 keystore (password "pw") with a new key and a self-signed certificate.</summary>
        static byte[] Keystore(string subject)
        {
            var kpg = new RsaKeyPairGenerator();
            kpg.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair key = kpg.GenerateKeyPair();
            var gen = new X509V3CertificateGenerator();
            gen.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            gen.SetIssuerDN(new X509Name(subject));
            gen.SetSubjectDN(new X509Name(subject));
            gen.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            gen.SetNotAfter(DateTime.UtcNow.AddYears(1));
            gen.SetPublicKey(key.Public);
            X509Certificate cert = gen.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key.Private));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("user", new AsymmetricKeyEntry(key.Private), new[] { new X509CertificateEntry(cert) });
            var ms = new MemoryStream();
            store.Save(ms, "pw".ToCharArray(), new SecureRandom());
            return Pkcs12Utilities.ConvertToDefiniteLength(ms.ToArray(), "pw".ToCharArray());
        }

        /// <summary>sign-xml in.xml out.xml: signs through KeyStoreSigner and the service.</summary>
        static void SignXml(string[] a)
        {
            using (var service = new SigningService())
            {
                byte[] p12 = Keystore("CN=Nguoi Ky, C=VN");
                string token = service.AddUser("user", p12, "pw");
                var apiStore = new ApiStore(new objSettingApi { Url = service.Url, jwt_token = token }, new objInformation { device_id = "example" });
                var profile = new XmlProfile(Algorithm.SHA256, new InforSignature());
                byte[] signed = profile.Sign(new KeyStoreSigner(p12, "pw", Algorithm.SHA256, apiStore), new List<byte[]> { File.ReadAllBytes(a[0]) })[0];
                File.WriteAllBytes(a[1], signed);
                Console.WriteLine(a[1] + ": signature valid " + XmlProfile.Verify(signed, false).Single().valid);
            }
        }

        /// <summary>tsa in.pdf out.pdf: a document timestamp from the service that config.xml names.</summary>
        static void Tsa(string[] a)
        {
            using (var service = new SigningService())
            {
                string token = service.AddUser("tsa", Keystore("CN=TSA user"), "pw");
                string config = Publib.PathFileAdmin + "config.xml";
                string saved = File.ReadAllText(config);
                var doc = new XmlDocument();
                doc.LoadXml(saved);
                doc.SelectSingleNode("/root/data_list/row[is_active='1']/tsa_link_api").InnerText = service.Url;
                doc.Save(config);
                try
                {
                    byte[] pdf = TSAHelper.AddDocumentTimeStamp(File.ReadAllBytes(a[0]), new SignRequest { user_name_tsa = "tsa", access_token_tsa = token });
                    File.WriteAllBytes(a[1], pdf);
                    Console.WriteLine(a[1] + ": document timestamp DocTSA added");
                }
                finally
                {
                    File.WriteAllText(config, saved);
                }
            }
        }
    }
}
