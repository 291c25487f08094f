/*
 * Declares the contract for installing a certificate from a response string, returning an int
 * status.
 */
namespace IssueCertApp
{
  /// <summary>
  /// 証明書インストールAPI
  /// </summary>
  public interface ICertInstallApi
  {
    int DoCertInstall(in string certResponce);
  }
}
