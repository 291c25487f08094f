/*
 * Numbers the outcomes of a server call in bands: 0 for success, 201 for a general failure, the
 * 210s and 220s for HTTP statuses, the 230s for result codes in the reply, and 298 for an
 * exception.
 */
namespace IssueCertApp
{
    /// <summary>
    /// サーバIF処理の戻り値
    /// </summary>
    /// <remarks>
    /// 値はServerIf.ErrToStringのリテラルと同じにすること。
    /// </remarks>
    public enum ServerIfErr
    {
        ERR_OK = 0,
        ERR_FAIL = 201,
        ERR_STAT_WRONG_REQUEST = 211,
        ERR_STAT_UNAUTHORIZED = 212,
        ERR_STAT_NOT_PAID = 213,
        ERR_STAT_FOBIDDEN = 214,
        ERR_STAT_NOT_FOUND = 215,
        /// <summary>Ret.ER_SERVER_HTTP_ProxyAuthRequired</summary>
        ERR_STAT_PROXY_AUTH_REQUIRE = 216,
        /// <summary>
        /// A status without its own member falls into one of these by hundreds.
        /// </summary>
        ERR_STAT_100S = 220,
        ERR_STAT_200S = 221,
        ERR_STAT_300S = 222,
        ERR_STAT_400S = 223,
        ERR_STAT_500S = 224,
        ERR_STAT_UNKN = 225,
        ERR_RES_E101 = 231,
        ERR_RES_E102 = 232,
        ERR_RES_E201 = 233,
        ERR_RES_E202 = 234,
        ERR_RES_E203 = 235,
        ERR_RES_UNKNOWN = 236,
        ERR_EXCEPTION = 298,
    }
}
