/*
 * Lists the five failure codes the server can put in result; ServerIfErr has a matching ERR_RES_
 * member for each.
 */
namespace IssueCertApp
{
    /// <summary>
    /// サーバ応答のresultの値（処理成功"S000"以外）
    /// </summary>
    public static class ServeResultStrings
    {
        public const string stE101 = "E101";
        public const string stE102 = "E102";
        public const string stE201 = "E201";
        public const string stE202 = "E202";
        public const string stE203 = "E203";
    }
}
