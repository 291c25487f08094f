/*
 * Names the Ret codes that the certificate-fetching screen fails with, grouped under the step that
 * raises each one, together with its two wait times. A code is a plain alias of a Ret constant, so
 * the value passed around is already the one the error dialog looks up.
 */
using System;

namespace IssueCertApp
{
    /// <summary>
    /// 証明書取得中画面（IssuingForm）のエラーコードと待機時間
    /// </summary>
    /// <remarks>
    /// エラーコードはRetの値なので、Ret.GetMessageでエラーダイアログの文言が得られる。
    /// </remarks>
    public static class AppUtil
    {
        /// <summary>処理成功</summary>
        public const Int32 EC_OK = Ret.OK;

        /// <summary>中断ボタンが押された</summary>
        public const Int32 EC_IIA_UserCancel = Ret.ER_GUI_CANCELED;

        // StartTask
        public const Int32 EC_SAI_CreateCacelToken = Ret.ER_GUI_MAKE_CANCELTOKEN;
        public const Int32 EC_SAI_CreateProgress = Ret.ER_GUI_MAKE_PROGRESSOBJ;
        /// <summary>
        /// The issuing task and the progress task each have their own start-failure code, so the
        /// message shows which of the two did not start.
        /// </summary>
        public const Int32 EC_SAI_StartIssueCertTask = Ret.ER_GUI_RUN_ISSUECERT_TASK;
        public const Int32 EC_SAI_StartProgressTask = Ret.ER_GUI_RUN_PROGRESS_TASK;

        // ControlProgress
        public const Int32 EC_CPT_Exception = Ret.ER_GUI_PROGRESS_TASK_EXCEPTION;
        public const Int32 EC_CPT_SleepAfterCancel = Ret.ER_GUI_PROGRESS_TASK_WAIT;
        public const Int32 EC_CPT_ConvStage = Ret.ER_GUI_CALC_PROGRESS;
        public const Int32 EC_CPT_Report = Ret.ER_GUI_UPDATE_PROGRESS_BAR;
        /// <summary>
        /// This code is for a stage value that the conversion has no case for. EC_CPT_ConvStage is
        /// kept for the conversion itself failing.
        /// </summary>
        public const Int32 EC_CPT_ConvStageDfault = Ret.ER_GUI_INVALID_STAGE;

        // SubCheckCancel
        public const Int32 EC_CCL_ChkCancel = Ret.ER_GUI_CHECK_CANCEL;

        // IssueCert
        public const Int32 EC_ICW_Exception = Ret.ER_GUI_ISSUE_TASK_EXCEPTION;
        /// <summary>
        /// Building the request, posting it and installing the reply each have their own code, so
        /// the message shows the step at which the job stopped. EC_ICW_Exception covers the task
        /// throwing.
        /// </summary>
        public const Int32 EC_ICW_MakeCertreq = Ret.ER_GUI_MAKE_CERT_REQ;
        public const Int32 EC_ICW_PostCertreq = Ret.ER_GUI_ISSUE_CERT;
        public const Int32 EC_ICW_InstallCert = Ret.ER_GUI_INSTALL_CERT;

        // SubRevokCert
        public const Int32 EC_RVK_Exception = Ret.ER_GUI_REVOKE_CERT;

        /// <summary>
        /// プロキシ認証が必要（DoCertRequestがHTTP 407で返す値）
        /// </summary>
        public const Int32 EC_RPC_NeedProxyAuthReqMsg = Ret.ER_SERVER_HTTP_ProxyAuthRequired;

        /// <summary>進捗バー更新の待機時間（40msec x 100 = 4s）</summary>
        public const Int32 MILLISEC_PROGRESS_UPDATE = 40;

        /// <summary>画面表示描画を待つ待機時間（100msec）</summary>
        public const Int32 MILLISEC_STARTUP_SLEEP = 100;
    }
}
