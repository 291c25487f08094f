/*
 * Implements IServerIf by answering locally instead of over HTTP. For request, it signs the
 * supplied public key with a CA key read from a relative test-data path and returns the
 * certificate through CertUtil.CreateP7b with result "S000". For revoke, it returns success
 * without contacting anything. Any other operation gets ret 298.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Security.Cryptography;
using CertUtilLib;

namespace IssueCertApp
{
	class LocalServerIf : IServerIf
	{
		const string _caDN = "C=JP,O=Sample Org for test use only,CN=Sample Certificate Authority V2";
		const string _subjDN = "C=JP,O=Sample Org for test use only,OU=Sample Service Desk,CN=1000000010user004";
        const string _caKeyFileName = @"..\..\..\testdata\ca.key";
        const string _caCertFileName = @"..\..\..\testdata\ca.crt";

		public string Url { get; set; }
		public string UrlPathRequest { get; set; }
		public string UrlPathRevoke { get; set; }
		public string VerInfo { get; set; }
		public async Task<SvrResponse> DoPostApiAsync(SvrOpe ope, string userName, string password, string KCSOSD_PUBLICKEY)
		{
			// Forwards with null proxy credentials.
			return await DoPostApiAsync(ope, userName, password, KCSOSD_PUBLICKEY, null, null);
		}

		public async Task<SvrResponse> DoPostApiAsync(SvrOpe ope, string userName, string password, string KCSOSD_PUBLICKEY, string proxyUserName, string proxyPassword)
		{
			if (ope == SvrOpe.request)
			{
				// The relative path resolves against the process's current directory, and the key
				// is read again on every request.
				var key = CertUtil.ReadPrivateKeyFromFile(_caKeyFileName);
				var CERT = CertUtil.CreateP7b(CertUtil.IssueCert(key, KCSOSD_PUBLICKEY, _caDN, _subjDN));
                var svrResponse = new SvrResponse() { result = "S000", CERT = CERT, ret = 0 };
                // The method contains no await, so this one-second Sleep blocks the caller's
                // thread before the completed task is returned.
                Thread.Sleep(1000);
                return svrResponse;
            }
			if (ope == SvrOpe.revoke)
			{
                var svrResponse = new SvrResponse() { result = "S000", ret = 0 };
                Thread.Sleep(1000);
				return svrResponse;
			}
			return new SvrResponse() { result = "S000", ret = 298 };
		}

	}

}
