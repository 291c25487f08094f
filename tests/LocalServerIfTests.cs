/*
 * Checks that LocalServerIf issues a certificate without a network. A real PKCS#10 request is made
 * with CreateCertRequestApi and posted through LocalServerIf from the program's output folder,
 * where the CA files are found by a relative path. The reply must be S000 with code 0, and its
 * PKCS#7 must hold exactly one certificate, for the request's public key and in the test CA's
 * name. Root is shared with the other test classes for finding files in the checkout.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509;
using Xunit;

namespace IssueCertApp.Tests
{
    public class LocalServerIfTests
    {
        /// <summary>The checkout's root, four levels above tests/bin/Debug/net48.</summary>
        internal static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        [Fact]
        public async Task Request_IssuesACertificateForTheRequestKey_FromTheTestCa()
        {
            Assert.Equal(0, new CreateCertRequestApi().CreateCertReqest("RSA", 2048, out string certRequest));

            string saved = Environment.CurrentDirectory;
            SvrResponse response;
            try
            {
                // LocalServerIf reads ..\..\..\testdata from the program's output folder.
                Environment.CurrentDirectory = Path.Combine(Root, "src", "bin", "Debug", "net48");
                response = await new LocalServerIf().DoPostApiAsync(SvrOpe.request, "1000000010user004", "pw", certRequest);
            }
            finally
            {
                // The working directory belongs to the whole process, so it is put back even when
                // the post throws.
                Environment.CurrentDirectory = saved;
            }

            Assert.Equal("S000", response.result);
            Assert.Equal(0, response.ret);
            X509Certificate cert = Assert.Single(new X509CertificateParser().ReadCertificates(Convert.FromBase64String(response.CERT)));
            Assert.Equal(new Pkcs10CertificationRequest(Convert.FromBase64String(certRequest)).GetPublicKey(), cert.GetPublicKey());
            Assert.Equal("C=JP,O=Sample Org for test use only,CN=Sample Certificate Authority V2", cert.IssuerDN.ToString());
        }
    }
}
