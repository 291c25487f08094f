/*
 * Tests fixed rules without a server or a form: the text lookup in Ret.GetMessage, the status
 * mapping in ServerIf.RetOfHttpStatus, how JsonProc.ParseResponse reads replies, the credentials
 * held by ProxyAuthManager, and the conditions under which LogWriter writes. The tests that change
 * shared settings put them back in finally blocks.
 */
using System;
using System.IO;
using IssueCertApp;
using Xunit;

// The program's classes keep static state (LogWriter, CertIssuerProc), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IssueCertApp.Tests
{
    public class RulesTests
    {
        [Fact]
        public void GetMessage_SpecialTextBeatsModuleText_AndOutOfRangeIsInternalError()
        {
            Assert.Equal("プロキシ認証エラーです。", Ret.GetMessage(Ret.ER_SERVER_HTTP_ProxyAuthRequired));
            Assert.Equal("発行サービスとの通信に失敗しました。", Ret.GetMessage(Ret.ER_SERVER_HTTP_NotFound));
            Assert.Equal("テストメッセージ", Ret.GetMessage(699));
            // Ret.OK has no message of its own. Codes 99 and 700 fall outside the range that 699
            // shows is covered, so all three give 内部エラー.
            Assert.Equal("内部エラー", Ret.GetMessage(Ret.OK));
            Assert.Equal("内部エラー", Ret.GetMessage(99));
            Assert.Equal("内部エラー", Ret.GetMessage(700));
        }

        [Fact]
        public void RetOfHttpStatus_ListedCodesFirst_ThenByHundreds()
        {
            // Statuses with their own member are matched first; other statuses go by hundreds, so
            // 204 gives 221 and 418 gives 223.
            Assert.Equal(215, ServerIf.RetOfHttpStatus(404));
            Assert.Equal(216, ServerIf.RetOfHttpStatus(407));
            Assert.Equal(221, ServerIf.RetOfHttpStatus(204));
            Assert.Equal(223, ServerIf.RetOfHttpStatus(418));
            Assert.Equal(224, ServerIf.RetOfHttpStatus(503));
            // A status below 100, or from 600 up, has no class and gives 225.
            Assert.Equal(225, ServerIf.RetOfHttpStatus(99));
            Assert.Equal(225, ServerIf.RetOfHttpStatus(600));
        }

        [Fact]
        public void ParseResponse_ReadsGoodReplies()
        {
            var json = new JsonProc();
            // The + and / in the certificate value come through unchanged, because the reply
            // carries them without JSON escapes.
            Assert.Equal(0, json.ParseResponse(SvrOpe.request, "{ \"result\" : \"S000\" , \"CERT\" : \"MIIB+/a=\" }", out SvrResponse request));
            Assert.Equal("S000", request.result);
            Assert.Equal("MIIB+/a=", request.CERT);

            Assert.Equal(0, json.ParseResponse(SvrOpe.revoke, "{ \"result\" : \"E203\" }", out SvrResponse revoke));
            Assert.Equal("E203", revoke.result);
        }

        [Fact]
        public void ParseResponse_NarrowsDownTheFault()
        {
            var json = new JsonProc();
            // The codes run from coarse to fine: 101 for a body not enclosed in braces, 110 for a
            // missing result name, 111 for a missing CERT name, and 199 when the names are right
            // but the reply still fails its pattern.
            Assert.Equal(101, json.ParseResponse(SvrOpe.request, "\"result\" : \"S000\"", out _));
            Assert.Equal(101, json.ParseResponse(SvrOpe.revoke, "{ \"result\" : \"S000\"", out _));
            Assert.Equal(110, json.ParseResponse(SvrOpe.request, "{ \"status\" : \"S000\" , \"CERT\" : \"MIIB\" }", out _));
            Assert.Equal(111, json.ParseResponse(SvrOpe.request, "{ \"result\" : \"S000\" , \"CRT\" : \"MIIB\" }", out _));
            // The request pattern needs both items.
            Assert.Equal(199, json.ParseResponse(SvrOpe.request, "{ \"result\" : \"E102\" }", out _));
            // Names right, a value wrong.
            Assert.Equal(199, json.ParseResponse(SvrOpe.request, "{ \"result\" : \"s000\" , \"CERT\" : \"MIIB\" }", out _));
        }

        [Fact]
        public void ProxyAuthManager_GetNeedsBothValues_AndClearEmptiesThem()
        {
            ProxyAuthManager pam = ProxyAuthManager.GetInstance();
            try
            {
                // An empty password counts as unset, so Get fails and gives back nulls rather than
                // the stored user name.
                pam.Set("proxyuser", "");
                Assert.False(pam.Get(out string userName, out string password));
                Assert.Null(userName);
                Assert.Null(password);
                pam.Set(null, "Proxy-Pass1");
                Assert.False(pam.Get(out userName, out password));

                pam.Set("proxyuser", "Proxy-Pass1");
                Assert.True(pam.Get(out userName, out password));
                Assert.Equal(("proxyuser", "Proxy-Pass1"), (userName, password));

                pam.Clear();
                Assert.False(pam.Get(out userName, out password));
                Assert.Null(userName);
            }
            finally
            {
                // ProxyAuthManager is one instance for the whole process, so its values are
                // cleared whatever the outcome.
                pam.Clear();
            }
        }

        [Fact]
        public void LogWriter_WritesOnlyWithModeFolderAndFileName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "IssueCertLogTest" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(dir, "IssueCert");
            try
            {
                // The log file's path is the folder joined with the file name, with no extension
                // added.
                LogWriter._logDir = dir;
                LogWriter._logFileName = "IssueCert";
                LogWriter.Mode = 0;
                LogWriter.Do(LP.E, "mode off");
                Assert.False(File.Exists(file));

                // With Mode on, an empty file name or an empty folder still stops the file from
                // being written.
                LogWriter.Mode = 1;
                LogWriter._logFileName = "";
                LogWriter.Do(LP.E, "no file name");
                LogWriter._logFileName = "IssueCert";
                LogWriter._logDir = "";
                LogWriter.Do(LP.E, "no folder");
                Assert.False(File.Exists(file));

                LogWriter._logDir = dir;
                LogWriter.Do(LP.E, "written");
                LogWriter.Mode = 0;
                string[] lines = File.ReadAllLines(file);
                Assert.Single(lines);
                // Only the last call's message is in the file. Its line ends with a space, the
                // level letter E, a space and the text; what comes before that is not checked.
                Assert.EndsWith(" E written", lines[0]);
            }
            finally
            {
                LogWriter.Mode = 0;
                LogWriter._logDir = "";
                LogWriter._logFileName = "";
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
