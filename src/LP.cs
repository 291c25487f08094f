namespace IssueCertApp
{
  /// <summary>
  /// Values start at 1, so default(LP), zero, matches no named member.
  /// </summary>
  public enum LP : long
  {
    I = 1L,
    O = 2L,
    M = 3L,
    E = 4L,
  }
}
