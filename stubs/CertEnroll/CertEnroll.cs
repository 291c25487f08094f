// Stand-in for the Windows CertEnroll COM library (CERTENROLLLib), which Mono cannot load.
// Only the members that CreateCertRequestApi and CertInstallApi use; the work is done on
// BouncyCastle: an RSA key pair, a PKCS#10 request signed with it, and the install of the
// returned certificate, with its private key, into the current user's My store.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace CERTENROLLLib
{
    public enum X509ProviderType { XCN_PROV_RSA_AES = 24 }

    public enum X509KeySpec { XCN_AT_KEYEXCHANGE = 1 }

    public enum X509PrivateKeyExportFlags { XCN_NCRYPT_ALLOW_EXPORT_NONE = 0 }

    public enum X509PrivateKeyProtection { XCN_NCRYPT_UI_NO_PROTECTION_FLAG = 0 }

    public enum X509CertificateEnrollmentContext { ContextUser = 1 }

    public enum X500NameFlags { XCN_CERT_NAME_STR_NONE = 0 }

    public enum EncodingType { XCN_CRYPT_STRING_BASE64 = 1 }

    public enum InstallResponseRestrictionFlags { AllowNone = 0 }

    /// <summary>
    /// Key settings; the key pair itself is made by InitializeFromPrivateKey.
    /// </summary>
    public class CX509PrivateKey
    {
        public string ProviderName { get; set; }
        public X509ProviderType ProviderType { get; set; }
        public X509KeySpec KeySpec { get; set; }
        public int Length { get; set; }
        public X509PrivateKeyExportFlags ExportPolicy { get; set; }
        public X509PrivateKeyProtection KeyProtection { get; set; }
        public bool MachineContext { get; set; }

        internal AsymmetricCipherKeyPair KeyPair { get; set; }
    }

    public interface IX500DistinguishedName
    {
        void Encode(string strName, X500NameFlags NameFlags);
    }

    public class CX500DistinguishedName : IX500DistinguishedName
    {
        internal X509Name Name { get; private set; }

        /// <summary>
        /// Reads a name such as <c>CN = "OneStep Requestor"</c>: comma-separated, spaces around
        /// the equals sign and quoted values allowed.
        /// </summary>
        public void Encode(string strName, X500NameFlags NameFlags)
        {
            var oids = new List<DerObjectIdentifier>();
            var values = new List<string>();
            foreach (string part in strName.Split(','))
            {
                int eq = part.IndexOf('=');
                if (eq < 0 || !X509Name.DefaultLookup.TryGetValue(part.Substring(0, eq).Trim().ToLowerInvariant(), out var oid))
                {
                    throw new ArgumentException($"Bad distinguished name [{strName}]");
                }
                string value = part.Substring(eq + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2);
                }
                oids.Add(oid);
                values.Add(value);
            }
            Name = new X509Name(oids, values);
        }
    }

    public class CX509CertificateRequestPkcs10
    {
        public CX500DistinguishedName Subject { get; set; }

        internal CX509PrivateKey PrivateKey { get; private set; }

        /// <summary>
        /// Makes an RSA key pair of the key's Length.
        /// </summary>
        public void InitializeFromPrivateKey(X509CertificateEnrollmentContext Context, CX509PrivateKey pPrivateKey, string strTemplateName)
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), pPrivateKey.Length));
            // Mono's store attaches the key through BTLS, which pads D, DP, DQ and QInv to fixed
            // lengths; BoringSSL refuses the padded INTEGERs, so draw again while any is short.
            RsaPrivateCrtKeyParameters key;
            do
            {
                pPrivateKey.KeyPair = generator.GenerateKeyPair();
                key = (RsaPrivateCrtKeyParameters)pPrivateKey.KeyPair.Private;
            }
            while (key.Exponent.BitLength < pPrivateKey.Length - 8 || key.DP.BitLength < pPrivateKey.Length / 2 - 8
                || key.DQ.BitLength < pPrivateKey.Length / 2 - 8 || key.QInv.BitLength < pPrivateKey.Length / 2 - 8);
            PrivateKey = pPrivateKey;
        }
    }

    public class CX509Enrollment
    {
        /// <summary>
        /// Key pairs of requests made in this process and not yet installed.
        /// </summary>
        private static readonly List<AsymmetricCipherKeyPair> PendingRequests = new List<AsymmetricCipherKeyPair>();

        private CX509CertificateRequestPkcs10 _request;

        public void InitializeFromRequest(CX509CertificateRequestPkcs10 pRequest)
        {
            _request = pRequest;
        }

        public void Initialize(X509CertificateEnrollmentContext Context)
        {
        }

        /// <summary>
        /// Returns the DER PKCS#10 request in Base64 on one line, and keeps its key pending.
        /// </summary>
        public string CreateRequest(EncodingType Encoding)
        {
            AsymmetricCipherKeyPair keyPair = _request.PrivateKey.KeyPair;
            var request = new Pkcs10CertificationRequest(
                new Asn1SignatureFactory("SHA256WITHRSA", keyPair.Private),
                _request.Subject.Name, keyPair.Public, null);
            lock (PendingRequests)
            {
                PendingRequests.Add(keyPair);
            }
            return Convert.ToBase64String(request.GetEncoded());
        }

        /// <summary>
        /// Installs the certificate of the Base64 PKCS#7 whose public key matches a pending request
        /// into the current user's My store, with that request's private key.
        /// </summary>
        public void InstallResponse(InstallResponseRestrictionFlags Restrictions, string strResponse, EncodingType Encoding, string strPassword)
        {
            var certs = new X509CertificateParser().ReadCertificates(Convert.FromBase64String(strResponse));
            lock (PendingRequests)
            {
                foreach (var cert in certs)
                {
                    AsymmetricCipherKeyPair keyPair = PendingRequests.Find(p => p.Public.Equals(cert.GetPublicKey()));
                    if (keyPair == null)
                    {
                        continue;
                    }
                    byte[] raw = cert.GetEncoded();
                    // Mono's store keeps only the certificate, and gives it the key persisted in
                    // the user's key container named after Mono's hash of the certificate.
                    string container = BitConverter.ToString(new Mono.Security.X509.X509Certificate(raw).Hash).Replace("-", "");
                    var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container });
                    rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)keyPair.Private));
                    rsa.PersistKeyInCsp = true;

                    var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(new X509Certificate2(raw));
                    store.Close();
                    PendingRequests.Remove(keyPair);
                    return;
                }
            }
            throw new CryptographicException("No pending request matches the certificate in the response.");
        }
    }
}
