/*
 * Declares the server client: a base URL, request and revoke paths, version info, and async POSTs
 * that take an SvrOpe, credentials and a public key value.
 */
using System.Threading.Tasks;

namespace IssueCertApp
{
  /// <summary>
  /// サーバインタフェース
  /// </summary>
  public interface IServerIf
  {
    string Url { get; set; }

    string UrlPathRequest { get; set; }

    string UrlPathRevoke { get; set; }

    string VerInfo { get; set; }

    Task<SvrResponse> DoPostApiAsync(SvrOpe ope, string userName, string password, string KCSOSD_PUBLICKEY);

    /// <summary>
    /// Same call, with an added proxy user name and password.
    /// </summary>
    Task<SvrResponse> DoPostApiAsync(SvrOpe ope, string userName, string password, string KCSOSD_PUBLICKEY, string proxyUserName, string proxyPassword);
  }
}
