/*
 * Scoped trace logger over LogWriter. The constructor writes an entry line with the caller's
 * member, file name, line number and text. Do writes intermediate lines tagged with the location
 * of each call. Dispose writes a closing line from the saved member and file plus whatever
 * MainTextForOutLog holds at that moment. Callers wrap it in using and keep rewriting
 * MainTextForOutLog, so the closing line shows the last step reached and the result.
 */
using System;
using System.Runtime.CompilerServices;

namespace IssueCertApp
{
    public class AppLog:IDisposable
    {
        // AppLogは利用箇所でusingを講じること
        private const long ModeLogDispNextToWrite = 1;
        /// <summary>
        /// Readonly, and both this initializer and the constructor set ModeLogDispNextToWrite, so
        /// Do and Dispose always write.
        /// </summary>
        private readonly long _mode = ModeLogDispNextToWrite;
        private bool _disposed = false;
        public string MainTextForOutLog { get; set; }= "";    // LogWriterに渡すテキスト
        private string _callerInfo = "";


        public AppLog(string MainTextForInLog,
                                          [CallerMemberName] string memberName = "",
                                          [CallerFilePath] string sourceFilePath = "",
                                          [CallerLineNumber] int sourceLineNumber = 0
                                          )
        {
            //このクラスを利用する側はこのクラスをusingでスコープで囲むこと
            this._mode = ModeLogDispNextToWrite;
            this.MainTextForOutLog = MainTextForInLog;
            // The closing-line caller info keeps member and file name but puts "-" where the line
            // number goes, e.g. "DoCertInstall CertInstallApi.cs#-".
            this._callerInfo = string.Format("{0} {1}#{2}"
                    , memberName
                    , System.IO.Path.GetFileName(sourceFilePath)
                    , "-"
                    );
            // 入力ログの出力
            LogWriter.Do(LP.I, string.Format("{0} {1}#{2} {3}"
                        , memberName
                        , System.IO.Path.GetFileName(sourceFilePath)
                        , sourceLineNumber
                        , MainTextForInLog
                        ));
        }
        // デストラクタ
        ~AppLog()
        {
            // Dispose sets the flag but does not suppress finalization, so this runs for every
            // instance and simply returns here after a normal using block.
            if (this._disposed)
            {   // usingを利用して処理終了しているため何もしない
                return;
            }
            else
            {
                // usingを利用せずオブジェクトが開放されているため、GCに任せると正しく
                //  ログ出力されない件を伝えるためにログ出力する
                this.MainTextForOutLog = "未破棄 " + this.MainTextForOutLog;

                this.Dispose();
            }
            return;
        }

        // IDispose実装
        public void Dispose()
        {
            // Nothing guards a second call, so each Dispose call writes another closing line.
            this._disposed = true;  // usingで囲まれた範囲から抜けた場合

            if (this._mode == ModeLogDispNextToWrite)
            {
                // 終了時ログ出力
                LogWriter.Do(LP.O
                    , string.Format("{0} {1}"
                    , this._callerInfo
                    , this.MainTextForOutLog
                    ));
            }
            else
            {   //終了時ログ出力無し
                ;
            }
            return;
        }

        /// <summary>
        /// 主ログ情報を出力<br/>
        /// </summary>
        /// <param name="Prefix"></param>
        /// <param name="MainText">        出力する１行分のメッセージ</param>
        /// <param name="memberName"></param>
        /// <param name="sourceFilePath"></param>
        /// <param name="sourceLineNumber"></param>
        public void Do(in LP Prefix, in string MainText
                                        , [CallerMemberName] string memberName = "",
                                          [CallerFilePath] string sourceFilePath = "",
                                          [CallerLineNumber] int sourceLineNumber = 0)
        {
            //このクラスを利用する側はこのクラスをusingでスコープで囲むこと
            if (this._mode != ModeLogDispNextToWrite)
            { return; }            // do nothing

            // Unlike the closing line, each intermediate line carries the caller's real line
            // number, formatted "member file#line text".
            LogWriter.Do(Prefix, string.Format("{0} {1}#{2} {3}"
                                        , memberName
                                        , System.IO.Path.GetFileName(sourceFilePath)
                                        , sourceLineNumber
                                        , MainText
                                        ));
        }
    }
}
