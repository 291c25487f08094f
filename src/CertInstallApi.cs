/*
 * Installs a Base64 certificate response into the current user's store through the CertEnroll
 * CX509Enrollment COM object, and maps its return codes to Japanese descriptions. Before each COM
 * step the method stores that step's code and description, and after the step it logs the
 * description with OK. On success it returns Ret.OK. Any exception returns
 * Ret.ER_CERT_INSTAL_Exception.
 */
using System;
using System.Runtime.InteropServices;

namespace IssueCertApp
{
    public class CertInstallApi : ICertInstallApi
    {   // {【IssueCert3-1】基本設計書_elvaRio証明書発行トレース操作v1.0.0.docx}.「证明书安装API处理」
        // 基本設計書/証明書インストールAPI処理/インストール処理2/証明書インストールAPI


        /// <summary>
        /// 【IssueCert3-1】基本設計書_elvaRio証明書発行トレース操作v1.0.0.docx<br/>
        /// 「証明書インストールAPI処方」-「[インストール処理2]証明書インストールAPI」<br/>
        /// <br/>
        /// CX509Enrollment.InstallResponse()を使い、取得した証明書を電子証明書ストアにインストールする<br/>
        /// </summary>
        /// <param name="certResponce"></param>
        /// <returns>正常時0／例外時348</returns>
        public int DoCertInstall(in string certResponce)
        {
            // The whole response string goes into the entry log line.
            using (AppLog appLog = new AppLog(string.Format("CERT[{0}]", certResponce)))
            {
                // rtValue follows the step under way, but the exception path replaces it before
                // finally appends it, so a failing step is identified only by the logged step
                // text.
                int rtValue = Ret.ER_CERT_INSTALL;
                string beforeCode = "";
                try
                {   // インストール処理2
                    beforeCode = "証明書インストール";
                    appLog.MainTextForOutLog = string.Format("{0} CX509Enrollmentインスタンス生成", beforeCode);
                    rtValue = Ret.ER_CERT_INSTALL_EN_Create;
                    // new on the interop type creates the CertEnroll COM class that the type
                    // names, so no registered ProgID is needed.
                    CERTENROLLLib.CX509Enrollment enrollment = new CERTENROLLLib.CX509Enrollment();
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} Initialize(X509CertificateEnrollmentContext.ContextUser)", beforeCode);
                    rtValue = Ret.ER_CERT_INSTALL_EN_Initialize;
                    // ContextUser is the same user context in which CreateCertRequestApi builds
                    // the key and the request that this response answers.
                    enrollment.Initialize(CERTENROLLLib.X509CertificateEnrollmentContext.ContextUser);
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} InstallResponse(InstallResponseRestrictionFlags.AllowNone,certResponce, EncodingType.XCN_CRYPT_STRING_BASE64, \"\")"
                                                                , beforeCode);
                    rtValue = Ret.ER_CERT_INSTALL_EN_Install;
                    // AllowNone grants none of the install relaxations, so a response that fails
                    // CertEnroll's checks throws here and ends in the catch.
                    enrollment.InstallResponse(CERTENROLLLib.InstallResponseRestrictionFlags.AllowNone, certResponce, CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64, "");
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    // Assigning inside the return means the finally block appends the final code.
                    return rtValue = Ret.OK;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    // Clearing after the error line leaves the closing line holding only the
                    // appended return code.
                    appLog.MainTextForOutLog = "";

                    return rtValue = Ret.ER_CERT_INSTAL_Exception;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", rtValue);
                }
            }
        }
        /// <summary>
        /// 証明書インストールAPI処理のエラー詳細を取得<br/>
        /// </summary>
        /// <param name="CertInstallErr"></param>
        /// <returns></returns>
        public static string ErrToString(in int CertInstallErr)
        {
            string log;
            // Any value outside the listed Ret constants gets the default text. The case labels
            // must be distinct constants, or the switch does not compile.
            switch (CertInstallErr)
            {   // ErrorCodeに重複を持たせないようにするのが望ましい
                case Ret.OK:
                    log = "処理成功";
                    break;
                case Ret.ER_CERT_INSTALL:
                    log = "証明書インストール代表コード";
                    break;
                case Ret.ER_CERT_INSTALL_EN_Create:
                    log = "CX509Enrollmentインスタンス生成のエラー";
                    break;
                case Ret.ER_CERT_INSTALL_EN_Initialize:
                    log = "CX509Enrollmentインスタンスイニシャライズのエラー";
                    break;
                case Ret.ER_CERT_INSTALL_EN_Install:
                    log = "証明書インストールのエラー";
                    break;
                case Ret.ER_CERT_INSTAL_Exception:
                    log = "処理例外発生";
                    break;
                default:
                    log = "証明書インストールAPI処理で不明なエラー";
                    break;
            }
            return log;
        }
    }
}
