using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace IssueCertApp
{
    /// <summary>
    /// These are the prefix codes written into each log line. Do writes the enum member name, such
    /// as "E" or "IT", so renaming a member changes the log format.
    /// </summary>
    public enum LP
    {
        /// <summary>本アプリケーションの開始</summary>
        S,
        /// <summary>開始</summary>
        B,
        /// <summary>終了</summary>
        X,
        /// <summary>条件分岐</summary>
        IF,
        /// <summary>条件分岐　成功</summary>
        IT,
        /// <summary>条件分岐　失敗</summary>
        IE,
        /// <summary>情報</summary>
        I,
        /// <summary>致命的</summary>
        F,
        /// <summary>エラー</summary>
        E,
        /// <summary>証明書閲覧アプリの開始</summary>
        C,
        /// <summary>Human Resource IDの表示</summary>
        H,
        /// <summary>証明書閲覧アプリの終了</summary>
        N,
        /// <summary>署名の検証</summary>
        V,
        /// <summary>処理の出口（AppLogの終了時ログ）</summary>
        O,
        /// <summary>主ログ情報</summary>
        M
    }

    /// <summary>
    /// ログ出力を担当（check3 V2)
    /// </summary>
    /// <remarks>
    /// プロパティによる設定が完了した後に呼び出すこと。
    /// </remarks>
    public static class LogWriter
    {
        /// <summary>
        /// ストリーム
        /// </summary>
        private static StreamWriter _streamWriter = null;

        /// <summary>
        /// 出力指定
        /// </summary>
        /// <remarks>
        /// ビット0: 1 = ログ出力
        /// </remarks>
        public static Int64 Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // Setting Mode to zero closes and drops the open writer. The next nonzero Do then
                // reopens the file in append mode, so earlier lines are kept.
                if (_mode == 0 && _streamWriter != null)
                {
                    _streamWriter.Close();
                    _streamWriter = null;
                }

            }
        }
        private static Int64 _mode = 0;

        /// <summary>
        /// スレッド間の排他制御
        /// </summary>
        private static readonly object _locker;

        /// <summary>
        /// Both values must be non-empty, or Do writes nothing. Set them before the first nonzero
        /// Do, because the file path is fixed when the writer is first created.
        /// </summary>
        public static string _logDir { get; set; } = "";
        public static string _logFileName { get; set; } = "";

        /// <summary>
        /// 静的プロパティの初期化
        /// </summary>
        static LogWriter()
        { 
            // ストリーム
            _streamWriter = null;

            // 排他オブジェクトの初期化
            _locker = new object();

            // プロパティの初期化
            _mode = 0;
            _logDir = "";
            _logFileName = "";

            // The writer starts as null, so the first Do call that actually writes creates the
            // directory and the file.
            _streamWriter = null;
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="prefix">出力前に付加する固定文字列</param>
        /// <param name="mainText">本文</param>
        public static void Do(in LP prefix, in string mainText)
        {
            try
            {
                // Mode is read here without the lock. A concurrent switch to zero can close the
                // writer between this check and the write, and the catch below then handles the
                // resulting exception.
                if (_mode == 0)
                {
                    return;
                }
                if (string.IsNullOrEmpty(_logDir) || string.IsNullOrEmpty(_logFileName))
                {
                    return;
                }
                lock (_locker)
                {
                    if (_streamWriter == null)
                    {
                        //ログフォルダ作成
                        Directory.CreateDirectory(_logDir);

                        //ログファイルを作成
                        string path = Path.Combine(_logDir, _logFileName);
                        // The log is appended in Shift_JIS encoding. Characters that this encoding
                        // cannot represent are written as replacement characters.
                        Encoding enc = Encoding.GetEncoding("Shift_JIS");
                        _streamWriter = new StreamWriter(path, true, enc);
                    }

                    var now = DateTime.Now;
                    int threadID = Thread.CurrentThread.ManagedThreadId;
                    string prefixString = Enum.GetName(typeof(LP), prefix);
                    // A line looks like "2024/01/02 03:04:05.678 7 E text". The prefix field has a
                    // minimum width of one character, so names longer than that are not truncated.
                    string outputString = string.Format("{0} {1} {2,1} {3}", now.ToString("yyyy/MM/dd HH:mm:ss.fff"), threadID, prefixString, mainText);

                    //文字列をStreamWriterに書き込んでフラッシュ
                    _streamWriter.WriteLine(outputString);
                    _streamWriter.Flush();

                }
            }
            catch (Exception exp)
            {
                // ここで例外を握りつぶしてはいけない。
                MessageBox.Show(exp.ToString(), "ログ出力実行で例外が発生しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Any failure while logging, including a failure to open the file, shows a message
                // box and ends the application.
                Application.Exit();
            }
        }

        /// <summary>
        /// ログファイル削除
        /// </summary>
        public static void Delete()
        {
            try
            {
                // Setting Mode to zero closes an open writer, so the file is not held open when it
                // is deleted. A failure to delete is ignored.
                Mode = 0;
                File.Delete(Path.Combine(_logDir, _logFileName));
            }
            catch (Exception)
            {
                //例外をスルーする。
            }
        }
    }
}
