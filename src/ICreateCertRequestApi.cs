/*
 * Declares the contract for building a certificate request from an algorithm name and key length.
 */
namespace IssueCertApp
{
  /// <summary>
  /// 証明書要求作成API
  /// </summary>
  public interface ICreateCertRequestApi
  {
    int CreateCertReqest(in string algorithm, in long keyLength, out string certRequest);
  }
}
