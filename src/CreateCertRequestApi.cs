/*
 * Builds a Base64 PKCS#10 certificate request through the CertEnroll COM objects. A
 * CX509PrivateKey is configured for the current user, a CX509CertificateRequestPkcs10 is
 * initialized from it and given a fixed subject, and a CX509Enrollment encodes the request. Before
 * each step the method stores a step-specific Ret code and a description in the AppLog, and after
 * the step it logs the description with OK. On any exception it logs the message and returns
 * Ret.ER_CERT_REQUEST_Exception. ErrToString has a case for every Ret code used here.
 */
using System;
using System.Runtime.InteropServices;

namespace IssueCertApp
{
    public class CreateCertRequestApi : ICreateCertRequestApi
    {
        /// <summary>
        /// Paired with XCN_PROV_RSA_AES set below; the name and the type must describe the same
        /// CryptoAPI provider.
        /// </summary>
        const string PARAM_CX509PrivateKey_ProviderName = "Microsoft Enhanced RSA and AES Cryptographic Provider";     // CX509PrivateKey.ProviderName

        // elvaRio証明書発行仕様「IF-IS-102:鍵ペア作成処理」/「[メイン処理]公開鍵・秘密鍵を作成する」/「操作5-1」
        // elvaRio証明書発行仕様「IF-IS-001:証明書発行処理（IF-IS-300:証明書検索処理／IF-IS-102:鍵ペア作成処理）」／「③-4.メイン処理」 に対応
        /// <summary>
        /// 証明書発行要求API処理<br/>
        /// CX509CertificateRequestPkcs10.InitializeFromPrivateKey<br/>
        /// </summary>
        /// <param name="algorithm">算出アルゴリズム</param>
        /// <param name="keyLength">鍵長</param>
        /// <param name="certRequest">生成された証明書リクエスト文字列(Base64)が返却される</param>
        /// <returns>正常時0／例外時328</returns>
        public int CreateCertReqest(in string algorithm, in long keyLength, out string certRequest)
        {
            using (AppLog appLog = new AppLog(string.Format("alg[{0}], KeyL[{1}]", algorithm, keyLength)))
            {
                // The out value starts empty, so every return path, including the exception path,
                // gives the caller a defined string. CertIssuerProc passes its stored request
                // field here, so that field is cleared at this point.
                certRequest = "";
                // rtValue is moved to the next step's code before each call. The exception path
                // replaces it, so callers only ever receive Ret.OK or
                // Ret.ER_CERT_REQUEST_Exception.
                int rtValue = Ret.ER_CERT_REQUEST;
                string beforeCode = "";
                try
                {   // 鍵ペア属性 セット
                    beforeCode = "鍵ペア属性セット";
                    appLog.MainTextForOutLog = string.Format("{0} CX509PrivateKeyインスタンス生成", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_KP_Create;
                    CERTENROLLLib.CX509PrivateKey prvkey = new CERTENROLLLib.CX509PrivateKey();
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} ProviderName={1}", beforeCode, PARAM_CX509PrivateKey_ProviderName);
                    rtValue = Ret.ER_CERT_REQUEST_KP_ProviderName;
                    prvkey.ProviderName = PARAM_CX509PrivateKey_ProviderName;
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} ProviderType=X509ProviderType.XCN_PROV_RSA_AES", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_KP_ProviderType;
                    // Matches the provider named in PARAM_CX509PrivateKey_ProviderName.
                    prvkey.ProviderType = CERTENROLLLib.X509ProviderType.XCN_PROV_RSA_AES;
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    appLog.MainTextForOutLog = string.Format("{0} KeySpec=X509KeySpec.XCN_AT_KEYEXCHANGE", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_KP_KeySpec;                                 // キー仕様
                    // XCN_AT_KEYEXCHANGE lets the key serve for key exchange as well as signing
                    // under a CryptoAPI provider.
                    prvkey.KeySpec = CERTENROLLLib.X509KeySpec.XCN_AT_KEYEXCHANGE;
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} Length={1}", beforeCode, keyLength);
                    rtValue = Ret.ER_CERT_REQUEST_KP_Length;
                    // keyLength is narrowed from long to int. In the default unchecked context, a
                    // value beyond int range is truncated rather than rejected. The 2048 from
                    // AppParameter passes unchanged, and the provider decides which lengths it
                    // accepts.
                    prvkey.Length = (int)keyLength;             // プロバイダ依存
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} ExportPolicy = X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_EXPORT_NONE", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_KP_ExportPolicy;
                    // With export set to none, the private key cannot be exported once it is
                    // created.
                    prvkey.ExportPolicy = CERTENROLLLib.X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_EXPORT_NONE;

                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} KeyProtection = X509PrivateKeyProtection.XCN_NCRYPT_UI_NO_PROTECTION_FLAG", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_KP_KeyProtection;
                    // No protection flag: using the key shows no prompt or password dialog.
                    prvkey.KeyProtection = CERTENROLLLib.X509PrivateKeyProtection.XCN_NCRYPT_UI_NO_PROTECTION_FLAG;

                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} MachineContext = false", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_KP_MachineContext;  // ﾏｼﾝ証明書(true/ﾕｰｻﾞ証明書(false)
                    // false keeps the key in the current user's key store, matching ContextUser in
                    // InitializeFromPrivateKey and in CertInstallApi's install.
                    prvkey.MachineContext = false;              // ﾕｰｻﾞｰ証明書

                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    // 発行要求作成 初期処理
                    beforeCode = "発行要求作成初期処理";
                    appLog.MainTextForOutLog = string.Format("{0} CX509CertificateRequestPkcs10インスタンス生成", beforeCode);

                    rtValue = Ret.ER_CERT_REQUEST_RQ_Create;
                    CERTENROLLLib.CX509CertificateRequestPkcs10 request = new CERTENROLLLib.CX509CertificateRequestPkcs10();
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} InitializeFromPrivateKey( X509CertificateEnrollmentContext.ContextUser, prvkey)", beforeCode);
                    rtValue = Ret.ER_CERT_REQUEST_RQ_Initialize;
                    // The request takes the configured key object here, so all key settings are
                    // made before this call.
                    request.InitializeFromPrivateKey(CERTENROLLLib.X509CertificateEnrollmentContext.ContextUser, prvkey, "");
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    // 所有者名 生成
                    beforeCode = "所有者名生成";
                    appLog.MainTextForOutLog = string.Format("{0} CX500DistinguishedNameインスタンス生成", beforeCode);

                    rtValue = Ret.ER_CERT_REQUEST_SJ_Create;
                    CERTENROLLLib.CX500DistinguishedName subject = new CERTENROLLLib.CX500DistinguishedName();
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    appLog.MainTextForOutLog = string.Format("{0} Encode(CN = \"OneStep Requestor\", X500NameFlags.XCN_CERT_NAME_STR_NONE)", beforeCode);

                    // The subject is a fixed common name. Encode parses the X.500 string form, so
                    // a malformed string throws at this step.
                    rtValue = Ret.ER_CERT_REQUEST_SJ_Encode;
                    ((CERTENROLLLib.IX500DistinguishedName)subject).Encode("CN = \"OneStep Requestor\"", CERTENROLLLib.X500NameFlags.XCN_CERT_NAME_STR_NONE);
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    appLog.MainTextForOutLog = string.Format("{0} request.Subject = subject", beforeCode);

                    rtValue = Ret.ER_CERT_REQUEST_RQ_Subject;
                    request.Subject = subject;
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    // 証明書発行要求生成
                    beforeCode = "証明書発行要求生成";
                    appLog.MainTextForOutLog = string.Format("{0} CX509Enrollmentインスタンス生成", beforeCode);

                    rtValue = Ret.ER_CERT_REQUEST_EN_Create;
                    CERTENROLLLib.CX509Enrollment enrollment = new CERTENROLLLib.CX509Enrollment();
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    appLog.MainTextForOutLog = string.Format("{0} InitializeFromRequest(request)", beforeCode);

                    rtValue = Ret.ER_CERT_REQUEST_EN_Initialize;
                    // InitializeFromRequest takes the request as it stands, so key and subject are
                    // already in place.
                    enrollment.InitializeFromRequest(request);
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");


                    appLog.MainTextForOutLog = string.Format("{0} CreateRequest(EncodingType.XCN_CRYPT_string_BASE64)", beforeCode);

                    rtValue = Ret.ER_CERT_REQUEST_EN_CreateRequest;
                    // This call creates the key pair and leaves a pending request in the user's
                    // store, which InstallResponse in CertInstallApi later completes with the
                    // issued certificate.
                    certRequest = enrollment.CreateRequest(CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64);
                    appLog.Do(LP.M, appLog.MainTextForOutLog + " OK");

                    // Only this path returns Ret.OK, after certRequest has been filled.
                    return rtValue = Ret.OK;
                }
                catch (Exception e)
                {
                    appLog.MainTextForOutLog += string.Format("\nExp[{0}]", e.Message);
                    appLog.Do(LP.E, appLog.MainTextForOutLog);
                    // The error line carries the last step description plus the exception message.
                    // Clearing afterwards leaves the closing line holding only the return code.
                    appLog.MainTextForOutLog = "";

                    return rtValue = Ret.ER_CERT_REQUEST_Exception;
                }
                finally
                {
                    appLog.MainTextForOutLog += string.Format(" 戻り[{0}]", rtValue);
                }
            }
        }


        /// <summary>
        /// 証明書発行要求API処理のエラー詳細を取得
        /// </summary>
        /// <param name="CertRequestErr"></param>
        /// <returns></returns>
        public static string ErrToString(in int CertRequestErr)
        {
            string log;
            // Every Ret code that CreateCertReqest can set has its own case here; any other value
            // gets the default text.
            switch (CertRequestErr)
            {   // ErrorCodeに重複を持たせないようにするのが望ましい
                case Ret.OK:
                    log = "処理成功";
                    break;
                case Ret.ER_CERT_REQUEST:
                    log = "発行要求生成代表コード";
                    break;
                case Ret.ER_CERT_REQUEST_KP_Create:
                    log = "CX509PrivateKeyインスタンス生成のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_ProviderName:
                    log = "プロバイダ名設定のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_ProviderType:
                    log = "プロバイダタイプ設定のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_KeySpec:
                    log = "鍵仕様設定のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_Length:
                    log = "鍵長設定のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_ExportPolicy:
                    log = "ExportPolicyのエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_KeyProtection:
                    log = "KeyProtectionのエラー";
                    break;
                case Ret.ER_CERT_REQUEST_KP_MachineContext:
                    log = "MachineContextのエラー";
                    break;

                case Ret.ER_CERT_REQUEST_RQ_Create:
                    log = "CX509CertificateRequestPkcs10インスタンス生成のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_RQ_Initialize:
                    log = "InitializeFromPrivateKeyのエラー";
                    break;

                case Ret.ER_CERT_REQUEST_SJ_Create:
                    log = "CX500DistinguishedNameインスタンス生成のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_SJ_Encode:
                    log = "Encode（CN, X500NameFlags）のエラー";
                    break;

                case Ret.ER_CERT_REQUEST_RQ_Subject:
                    log = "Encode（Subject）のエラー";
                    break;

                case Ret.ER_CERT_REQUEST_EN_Create:
                    log = "CX509Enrollmentインスタンス生成のエラー";
                    break;
                case Ret.ER_CERT_REQUEST_EN_Initialize:
                    log = "InitializeFromRequestのエラー";
                    break;
                case Ret.ER_CERT_REQUEST_EN_CreateRequest:
                    log = "CreateRequestのエラー";
                    break;

                case Ret.ER_CERT_REQUEST_Exception:
                    log = "処理例外発生";
                    break;
                default:
                    log = "証明書発行要求生成API処理で不明なエラー";
                    break;
            }
            return log;
        }
    }
}
