/*
 * Runs the issue, cancel and revoke jobs end to end against a listener in the same process, whose
 * reply each test sets through _answer. The constructor finds a free loopback port and starts a
 * background serve loop, which runs until Dispose closes the listener. Issue signs the posted
 * request with the test CA and records the PKCS#7 in _issued. RemoveInstalled later uses _issued
 * to find, check and delete the installed certificate in the user's My store. Each job test calls
 * CertIssuerProc.initialize first and then points serverIf at the listener.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CertUtilLib;
using Xunit;

namespace IssueCertApp.Tests
{
    /// <summary>
    /// The issue and revoke jobs through CertIssuerProc, and the cancel job through IssuingForm,
    /// against an HttpListener on 127.0.0.1 that plays the issuing service.
    /// </summary>
    public class IssueJobTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _url;
        /// <summary>The reply to each request: status, Content-Type and body, from the request body.</summary>
        private Func<string, (int, string, string)> _answer;

        public IssueJobTests()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            // Port 0 makes the system pick a free port. Stopping the TcpListener releases that
            // port so HttpListener can bind it.
            _url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            _listener.Prefixes.Add(_url);
            _listener.Start();
            // The serve loop runs on the thread pool without being awaited.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is closed, and that ends the loop.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                (int status, string contentType, string reply) = _answer(body);
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();

        /// <summary>Issues a certificate for the request in the body, as the service does; keeps it in _issued.</summary>
        private (int, string, string) Issue(string body)
        {
            string caKey = Path.Combine(LocalServerIfTests.Root, "src", "testdata", "ca.key");
            string subject = "C=JP,O=Sample Org for test use only,OU=Sample Service Desk,CN=1000000010user004";
            // The request is taken from the body by pattern rather than by JSON parsing. This
            // relies on the client writing the key, a space, a colon and a space before the value.
            string request = Regex.Match(body, "\"KCSOSD_PUBLICKEY\" : \"([^\"]*)\"").Groups[1].Value;
            // The CA key is loaded from the checkout on every call, and the issuer name is written
            // out here rather than read from ca.crt.
            _issued = CertUtil.CreateP7b(CertUtil.IssueCert(CertUtil.ReadPrivateKeyFromFile(caKey), request,
                "C=JP,O=Sample Org for test use only,CN=Sample Certificate Authority V2", subject));
            return (200, "application/json", $"{{ \"result\" : \"S000\" , \"CERT\" : \"{_issued}\" }}");
        }
        private string _issued;

        /// <summary>Finds the certificate last issued in the user's My store, checks it and removes it.</summary>
        private void RemoveInstalled()
        {
            // ReadCertificate takes the first certificate of the PKCS#7; it is re-encoded so .NET
            // can compute its thumbprint.
            var issued = new X509Certificate2(new Org.BouncyCastle.X509.X509CertificateParser()
                .ReadCertificate(Convert.FromBase64String(_issued)).GetEncoded());
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                // Assert.Single fails if the job installed nothing, or installed the same
                // certificate twice.
                var installed = (X509Certificate2)Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, issued.Thumbprint, false));
                Assert.Contains("CN=1000000010user004", installed.Subject);
                // This proves the install joined the request's key to the certificate, not just
                // the certificate itself.
                Assert.True(installed.HasPrivateKey);
                // Removing the certificate leaves the user's store as it was for the next test.
                store.Remove(installed);
            }
            finally
            {
                store.Close();
            }
        }

        [Fact]
        public async Task IssueJob_RequestsIssuesAndInstallsTheCertificate()
        {
            string sent = null;
            _answer = body => { sent = body; return Issue(body); };
            // initialize runs first, and the listener's address is set on the serverIf it leaves,
            // which the job then posts to.
            Assert.Equal(0, CertIssuerProc.initialize());
            CertIssuerProc.serverIf.Url = _url;

            // The three steps share state in CertIssuerProc: the request made here is what
            // DoCertRequest posts, and its reply is what DoCertInstall installs.
            Assert.Equal(0, CertIssuerProc.DoCreateCertRequest(AppParameter.Algorithm, AppParameter.KeyLength));
            // A password may hold any symbol but the space: the request stays JSON with it.
            Assert.Equal(0, await CertIssuerProc.DoCertRequest("1000000010user004", "Pass\"w0rd\\"));
            // Reading back what was sent proves the quote and the backslash were escaped into
            // valid JSON and came through unchanged.
            Assert.Equal("Pass\"w0rd\\", new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(sent)["password"]);
            Assert.Equal(0, CertIssuerProc.DoCertInstall());
            // svrResponse.CERT holds exactly the PKCS#7 the listener sent.
            Assert.Equal(_issued, CertIssuerProc.svrResponse.CERT);
            RemoveInstalled();
        }

        /// <summary>Presses 中断 while the certificate is being installed, then installs it.</summary>
        private class InstallCancelledOnTheWay : ICertInstallApi
        {
            public Form Form;
            public int DoCertInstall(in string certResponce)
            {
                // Invoke runs the click on the form's thread while this install call waits for it.
                Form.Invoke(new Action(() => ((Button)Form.Controls["interruptButton"]).PerformClick()));
                Thread.Sleep(500);  // the progress task sees the cancel meanwhile
                // The real install still runs, so a certificate is in the store when the cancel
                // path sends its revoke.
                return new CertInstallApi().DoCertInstall(certResponce);
            }
        }

        /// <summary>
        /// Brings the form's awaits back to its thread, as under Application.Run. Mono's own
        /// context posts through a control of the first thread that used it, another test's.
        /// </summary>
        private class FormContext : SynchronizationContext
        {
            private readonly Control _form;
            public FormContext(Control form) { _form = form; }
            /// <summary>
            /// Only Post is overridden. BeginInvoke queues each continuation on the form's thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => _form.BeginInvoke(d, state);
        }

        [Fact]
        public void CancelJob_DuringTheInstall_RevokesTheCertificate()
        {
            var revoked = new ManualResetEventSlim();
            _answer = body =>
            {
                // Any body without the revoke operation is answered as an issue request.
                if (!body.Contains("\"revoke\"")) return Issue(body);
                revoked.Set();
                return (200, "application/json", "{ \"result\" : \"S000\" }");
            };
            Assert.Equal(0, CertIssuerProc.initialize());
            CertIssuerProc.serverIf.Url = _url;
            var shown = new List<string>();
            using (var main = new MainForm())
            using (var issuing = new IssuingForm("1000000010user004", "Passw0rd", main))
            using (MainFormTests.ClosingConfirmForms(shown))
            {
                CertIssuerProc.certInstallApi = new InstallCancelledOnTheWay { Form = issuing };
                // With AutoInstall off, creating the form's controls does not replace the context
                // set on the next line.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new FormContext(issuing));
                // This blocks until the form closes after the cancel; the using blocks then
                // dispose the forms and stop the dialog-closing timer.
                UIUtil.ShowDialogCenter(issuing, main);
            }

            // Exactly one ConfirmForm came up, and it carried the cancel message.
            Assert.Equal(new[] { "中断ボタンが押されました。\n（エラーコード401）" }, shown);
            // The revoke can arrive after the dialog has closed, so the test waits up to ten
            // seconds for the listener to see it.
            Assert.True(revoked.Wait(10000));
            // The certificate was installed before the cancel took effect, so it is still in the
            // store and is removed here.
            RemoveInstalled();
        }

        [Fact]
        public async Task RevokeJob_ReturnsTheServersCode()
        {
            _answer = body => (200, "application/json", "{ \"result\" : \"E203\" }");
            Assert.Equal(0, CertIssuerProc.initialize());
            CertIssuerProc.serverIf.Url = _url;

            // A revoke reply carrying result E203 under status 200 comes back as
            // ER_SERVER_RESULT_AlreadyRevoked.
            Assert.Equal(Ret.ER_SERVER_RESULT_AlreadyRevoked, await CertIssuerProc.DoCertRevoke("1000000010user004", "Passw0rd"));
        }

        [Fact]
        public async Task ServerIf_MapsAnErrorStatusAWrongContentTypeAndARefusedConnection()
        {
            var serverIf = new ServerIf { Url = _url, UrlPathRequest = AppParameter.URLPathRequest };

            _answer = body => (404, "text/html", "not found");
            // A 404 maps to 215, ERR_STAT_NOT_FOUND, whatever the body says.
            Assert.Equal(215, (await serverIf.DoPostApiAsync(SvrOpe.request, "u", "p", "k")).ret);

            _answer = body => (200, "text/plain", "{ \"result\" : \"S000\" , \"CERT\" : \"\" }");
            // Status 200 with a well-formed body still gives 251 when the Content-Type is not
            // JSON.
            Assert.Equal(251, (await serverIf.DoPostApiAsync(SvrOpe.request, "u", "p", "k")).ret);

            // With the listener closed the connection fails, and ServerIf reports ERR_EXCEPTION
            // rather than a status code.
            _listener.Close();
            Assert.Equal((int)ServerIfErr.ERR_EXCEPTION, (await serverIf.DoPostApiAsync(SvrOpe.request, "u", "p", "k")).ret);
        }

        [Fact]
        public void DoCertInstall_FailsForACertificateOfNoPendingRequest()
        {
            // The CA's own certificate: its key belongs to no request made here.
            var caCert = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(
                File.ReadAllBytes(Path.Combine(LocalServerIfTests.Root, "src", "testdata", "ca.crt")));

            // No pending key matches the certificate's public key, and DoCertInstall turns the
            // failure into ER_CERT_INSTAL_Exception instead of throwing.
            Assert.Equal(Ret.ER_CERT_INSTAL_Exception, new CertInstallApi().DoCertInstall(CertUtil.CreateP7b(caCert)));
        }
    }
}
