/*
 * Pulls the result and CERT values out of a server reply with regular expressions rather than a
 * JSON parser, and returns a numeric status that ErrToString turns into text. ParseResponse first
 * tries one strict pattern per operation. If that fails, it runs staged checks to choose a more
 * specific code. The parsed values come back through an out SvrResponse that is assigned before
 * any parsing, so callers get empty strings on failure. Progress messages build up on the AppLog's
 * MainTextForOutLog.
 */
using System;
using System.Text.RegularExpressions;

namespace IssueCertApp
{
	public class JsonProc
	{
		// jsonの項目名
		private const string INM_RS_result = "result";
		private const string INM_RS_CERT = "CERT";

		/// <summary>
		/// サーバからの戻りJSONデータを解析
		/// </summary>
		/// <param name="ope">サーバーオペレーションの種類</param>
		/// <param name="AJson">サーバからのJSONデータ</param>
		/// <param name="ASvrResponse">解析したJSONデータ</param>
		/// <returns>JSON解析結果エラー
		/// ・OK
		/// 101：JSONの最初の{又は}がない
		/// 102：resultの値がおかしい
		/// 111：CERTの値がおかしい
		/// 198：JSON処理で処理例外発生
		/// 199：その他のJSON処理エラー
		/// </returns>
		public int ParseResponse(in SvrOpe ope, in string AJson, out SvrResponse ASvrResponse)
		{
			using (var log = new AppLog(string.Format("AJson[{0}]", AJson)))
			{
				// Starts at 199 so an unrecognised operation, or any path that does not set a
				// code, reports the generic error.
				int result = 199;
				ASvrResponse = new SvrResponse() { result = "", CERT = "" };
				try
				{
					// \r\nを除去する。2018/06/25暫定対処
					string newJson = Regex.Replace(AJson, Environment.NewLine, "");

					string BaseRegEx;
					MatchCollection MatchCollectionData;
					if (ope == SvrOpe.request)
					{
						// Allows any text before the first '{', then requires exactly "result"
						// followed by "CERT", with only spaces as padding. result must be
						// uppercase letters or digits; CERT excludes the quote, space and the
						// listed punctuation, so base64 characters such as + / = pass, e.g.
						// {"result":"S000","CERT":"MIIB+/=="}.
						BaseRegEx = @"^[^{]*\{[ ]*""result""[ ]*:[ ]*""(?<result>[A-Z0-9]+)""[ ]*,[ ]*""CERT""[ ]*:[ ]*""(?<CERT>[^\"" !#$%&'()*,-.:;<>?@[\]^_`{|}~]*)""[ ]*\}.*\z";
					}
					else if (ope == SvrOpe.revoke)
					{
						BaseRegEx = @"^[^{]*\{[ ]*""result""[ ]*:[ ]*""(?<result>[A-Z0-9]+)""[ ]*\}.*\z";
					}
					else
					{
						log.MainTextForOutLog += " サーバオペレーション（SvrOpe）の指定が正しくありません。。";
						return result;
					}

					// Multiline lets ^ match after any line break left in the text, while \z still
					// ties the match to the end of the whole input.
					MatchCollectionData = Regex.Matches(newJson, BaseRegEx, RegexOptions.Multiline);
					// Only the first match is read.
					if (MatchCollectionData.Count >= 1)
					{
						if (ope == SvrOpe.request)
						{
							// JSONデータの内容を退避
							ASvrResponse.result = MatchCollectionData[0].Groups[INM_RS_result].Value;
							ASvrResponse.CERT = MatchCollectionData[0].Groups[INM_RS_CERT].Value;
							log.MainTextForOutLog += " JSONデータ（request）のパースが成功しました。"
							+ " [ " + string.Format("\"result\" {0}, CERT\" {1}\"", ASvrResponse.result, ASvrResponse.CERT) + " ] ";
						}
						else if (ope == SvrOpe.revoke)
						{
							// JSONデータの内容を退避
							ASvrResponse.result = MatchCollectionData[0].Groups[INM_RS_result].Value;
							log.MainTextForOutLog += " JSONデータ（revoke）のパースが成功しました。"
							+ " [ " + string.Format("\"result\" {0}", ASvrResponse.result) + " ] ";
						}
					}
					else
					{	// JSON形式のパースでエラー
						// The diagnostics run in order: opening brace, closing brace, then the
						// quoted tokens, and each failure returns at once.
						log.MainTextForOutLog += " JSON形式のパースが失敗しました。";

						// JSON形式のエラーの場合に個別の処理
						// 開始文字{の検査
						BaseRegEx = @"^[^{]*\{(?<part1>.+)\z";
						// part1 is everything after the first '{'; no match means the brace is
						// missing, giving 101.
						MatchCollectionData = Regex.Matches(newJson, BaseRegEx, RegexOptions.Multiline);
						if (MatchCollectionData.Count < 1)
						{   // '{'無し
							log.MainTextForOutLog += " '{' 文字が見つかりません。";
							return result = 101;
						}
						string json_part1 = MatchCollectionData[0].Groups["part1"].Value;

						// 終了文字}の検査
						BaseRegEx = @"(?<part2>.+)\}.*\z";
						// The greedy .+ makes part2 stop before the last '}' on its line, e.g. '
						// "result":"E1"} x' gives part2 ' "result":"E1"'.
						MatchCollectionData = Regex.Matches(json_part1, BaseRegEx, RegexOptions.Multiline);
						if (MatchCollectionData.Count < 1)
						{   // '}'無し
							log.MainTextForOutLog += " '}' 文字が見つかりません。";
							return result = 101;
						}
						string json_part2 = MatchCollectionData[0].Groups["part2"].Value;

						// "で括られたデータの検査
						BaseRegEx = @"(?<part3>[""]*[A-Za-z0-9/+=\n\t]+[""]*)";
						// Splits on characters outside the class (spaces, colons, commas), so
						// '"result":"S000","CERT":"abc"' yields four tokens: "result", "S000",
						// "CERT", "abc".
						MatchCollectionData = Regex.Matches(json_part2, BaseRegEx, RegexOptions.Multiline);
						if (ope == SvrOpe.request)
						{
							if (MatchCollectionData.Count != 4)
							{   // 4つのデータが抽出されない
								log.MainTextForOutLog += " '\"' で括られたデータが４つありません。";
								return result = 199;
							}
							// The comparison includes the quotes and is exact, so a key such as
							// "Result" gives 110.
							if (MatchCollectionData[0].Value != @"""result""")
							{   // 項目名が違う ⇒ 類似名称はエラーにしない
								log.MainTextForOutLog += " 項目名 \"result\" が見つかりません。";
								return result = 110;
							}
							if (MatchCollectionData[2].Value != @"""CERT""")
							{   // 項目名が違う ⇒ 類似名称はエラーにしない
								log.MainTextForOutLog += " 項目名 \"CERT\" が見つかりません。";
								return result = 111;
							}
						}
						else if (ope == SvrOpe.revoke)
						{
							if (MatchCollectionData.Count != 2)
							{   // 2つのデータが抽出されない
								log.MainTextForOutLog += " '\"' で括られたデータが２つありません。";
								return result = 199;
							}
							if (MatchCollectionData[0].Value != @"""result""")
							{   // 項目名が違う ⇒ 類似名称はエラーにしない
								log.MainTextForOutLog += " 項目名 \"result\" が見つかりません。";
								return result = 110;
							}
						}

						// Reaching here means the shape looked right but the strict pattern still
						// failed. For example, result "s000" has four tokens and correct names,
						// but lowercase fails [A-Z0-9].
						log.MainTextForOutLog += " JSONの文字列が正しくありません。";
						return result = 199;
					}

					return result = 0;
				}
				catch (Exception ex)
				{   // JSON処理で例外
					// For example, a null AJson makes Regex.Replace throw ArgumentNullException,
					// which ends up here as 198.
					log.Do(LP.E, " JSONパースで例外が発生しました [ " + ex.ToString() + " ]");
					return result = 198;
				}
				finally
				{
					// Runs after every return, so the log records the final code; the value being
					// returned is already fixed and is not changed by this.
					log.MainTextForOutLog += string.Format(" 戻り[{0}]", result);
				}
			}
		}

		/// <summary>
		/// 処理戻り値を文字列に置き換え
		/// </summary>
		/// <param name="JsonProcErr">処理戻り値</param>
		/// <returns>文字列</returns>
		public static string ErrToString(in int JsonProcErr)
		{
			// Any code without a case here falls to the default text.
			switch (JsonProcErr)
			{
				// JSON処理戻り値を文字列に置き換え
				case 0:
					return "OK";
				case 101:
					return "JSONの最初の{又は}がない";
				case 102:
					return "resultの値がおかしい";
				case 111:
					return "CERTの値がおかしい";
				case 198:
					return "JSON処理で処理例外発生";
				case 199:
					return "その他のJSON処理エラー";
				default:
					return "JSON処理で不明なエラー";
			}
		}
	}
}
