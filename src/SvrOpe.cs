namespace IssueCertApp
{
  /// <summary>
  /// サーバ操作種別
  /// </summary>
  public enum SvrOpe
  {
    /// <summary>
    /// Numbering starts at 1, so an unset SvrOpe matches neither operation.
    /// </summary>
    request = 1,
    revoke = 2,
  }
}
