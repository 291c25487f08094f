/*
 * Carries out a test certificate authority's side of an enrollment with BouncyCastle. It loads the
 * CA's PEM private key, signs a certificate for the public key in a Base64 PKCS#10 request, and
 * wraps that certificate in a certs-only PKCS#7 for the reply. The calls chain in that order:
 * ReadPrivateKeyFromFile gives the signing key that IssueCert takes, and IssueCert's result is
 * what CreateP7b encodes.
 */
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace CertUtilLib
{
    /// <summary>
    /// 証明書発行ユーティリティ（テスト用認証局の処理）
    /// </summary>
    public static class CertUtil
    {
        /// <summary>
        /// PEM形式の秘密鍵ファイルを読み込む
        /// </summary>
        /// <param name="fileName">秘密鍵ファイルのパス</param>
        /// <returns>秘密鍵</returns>
        public static AsymmetricKeyParameter ReadPrivateKeyFromFile(string fileName)
        {
            using (var reader = File.OpenText(fileName))
            {
                // ReadObject is called once, so only the first PEM object in the file is looked
                // at.
                object pem = new PemReader(reader).ReadObject();
                // "RSA PRIVATE KEY" gives a key pair, "PRIVATE KEY" (PKCS#8) the key itself.
                if (pem is AsymmetricCipherKeyPair pair)
                {
                    return pair.Private;
                }
                if (pem is AsymmetricKeyParameter key && key.IsPrivate)
                {
                    return key;
                }
                // A file with no PEM object reaches this point too, since both type tests fail on
                // null.
                throw new InvalidDataException($"秘密鍵ではありません [{fileName}]");
            }
        }

        /// <summary>
        /// 証明書発行要求（PKCS#10）の公開鍵に対して証明書を発行する
        /// </summary>
        /// <param name="key">認証局の秘密鍵</param>
        /// <param name="KCSOSD_PUBLICKEY">Base64形式のPKCS#10証明書発行要求</param>
        /// <param name="caDN">発行者名</param>
        /// <param name="subjDN">所有者名</param>
        /// <returns>発行した証明書</returns>
        public static X509Certificate IssueCert(AsymmetricKeyParameter key, string KCSOSD_PUBLICKEY, string caDN, string subjDN)
        {
            // Bad Base64 throws FormatException here, before the signature is checked.
            var request = new Pkcs10CertificationRequest(Convert.FromBase64String(KCSOSD_PUBLICKEY));
            // The request must be signed with the key it carries.
            if (!request.Verify())
            {
                throw new InvalidDataException("証明書発行要求の署名が正しくありません。");
            }

            var now = DateTime.UtcNow;
            var generator = new X509V3CertificateGenerator();
            // BigInteger(63, random) lies in 0 to 2^63−1, and adding one keeps the serial
            // positive, from 1 to 2^63.
            generator.SetSerialNumber(new BigInteger(63, new SecureRandom()).Add(BigInteger.One));
            generator.SetIssuerDN(new X509Name(caDN));
            generator.SetSubjectDN(new X509Name(subjDN));
            generator.SetNotBefore(now);
            // The certificate is valid for one year from now, both times in UTC. No extensions are
            // added, so it carries no key usage or constraints.
            generator.SetNotAfter(now.AddYears(1));
            generator.SetPublicKey(request.GetPublicKey());
            // SHA256WITHRSA needs key to be an RSA private key.
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", key));
        }

        /// <summary>
        /// 証明書のみを格納したPKCS#7（certs-only）を作成する
        /// </summary>
        /// <param name="cert">証明書</param>
        /// <returns>Base64形式（改行なし）のPKCS#7</returns>
        public static string CreateP7b(X509Certificate cert)
        {
            var generator = new CmsSignedDataGenerator();
            generator.AddCertificates(CollectionUtilities.CreateStore(new[] { cert }));
            // No signer is added and the content is absent and not encapsulated, so the result
            // holds only the certificate list.
            CmsSignedData p7b = generator.Generate(new CmsAbsentContent(), false);
            return Convert.ToBase64String(p7b.GetEncoded());
        }
    }
}
