/*
 * Carries a server reply: result text, certificate text and an int code.
 */
namespace IssueCertApp
{
  /// <summary>
  /// サーバ応答
  /// </summary>
  public struct SvrResponse
  {
    public string result;
    public string CERT;
    public int ret;
  }
}
