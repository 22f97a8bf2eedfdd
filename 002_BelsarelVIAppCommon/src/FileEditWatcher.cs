/*
 * Raises Changed when one file's contents are written, by watching LastWrite changes in its parent
 * directory filtered to its file name. Start sets a cutoff of the current time plus a delay, and a
 * notification passes only if the file still exists, its last write time is after that cutoff, and
 * it can be opened for reading. Writes stamped within the delay after Start, missing files,
 * unreadable timestamps and locked files are all dropped, some of them with a log entry. Only
 * Dispose releases the watcher, after which the object is not reusable.
 */
using Belsarel.VI.Core.Logging;

using System;
using System.Globalization;
using System.IO;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// ファイルの内容が編集されたにイベントを送出するクラスです．
    /// </summary>
    public class FileEditWatcher : IDisposable
    {
        #region Public Events

        /// <summary>
        /// ファイルの編集が行われた時に発生します．
        /// </summary>
        public EventHandler<FileSystemEventArgs> Changed { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// 開始時点の時刻
        /// </summary>
        private DateTime startTime = DateTime.MinValue;

        /// <summary>
        /// 操作開始までの遅延時間(ms)
        /// </summary>
        int delayMSec = 10000;

        /// <summary>
        /// ファイルパス
        /// </summary>
        private string filePath;

        /// <summary>
        /// ファイル監視クラス
        /// </summary>
        private FileSystemWatcher watcher;

        /// <summary>
        /// Millisecond precision in the log lets the two compared times be told apart when they are
        /// close.
        /// </summary>
        private const string dateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        #endregion

        #region Constructors

        /// <summary>
        /// 指定したファイルが編集されたときにイベントを送出するクラスの新しいインスタンスを初期化します．
        /// </summary>
        /// <param name="filePath">監視を行うファイルのパスです．</param>
        /// <exception cref="ArgumentNullException"><paramref name="filePath"/> が <see langword="null" /> です．</exception>
        public FileEditWatcher(string filePath)
        {
            // The path must include a directory: for a bare file name GetDirectoryName returns an
            // empty string and the FileSystemWatcher constructor throws ArgumentException.
            this.filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
            // FileSystemWatcherのインスタンス作成
            watcher = new FileSystemWatcher(Path.GetDirectoryName(this.filePath));

            // 監視を無効化しておく
            watcher.EnableRaisingEvents = false;

            // 監視対象をファイルだけに絞る
            watcher.Filter = Path.GetFileName(this.filePath);

            // 監視する項目をファイルの内容の更新にする
            watcher.NotifyFilter = NotifyFilters.LastWrite;

            // イベントハンドラを仕込む
            watcher.Changed += Changed_EventHandler;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// ファイルの監視を開始します．
        /// </summary>
        public void Start()
        {
            // For example, Start at 12:00:00.000 sets the cutoff to 12:00:10.000, so a write
            // stamped 12:00:05 is ignored and one stamped 12:00:10.001 passes; calling Start again
            // moves the cutoff forward.
            startTime = DateTime.Now.AddMilliseconds(delayMSec); // 開始時点の時刻+遅延時間(ms)
            // 監視を有効化
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// ファイルの監視を停止します．
        /// </summary>
        public void Stop()
        {
            // 監視を無効化
            watcher.EnableRaisingEvents = false;
        }

        #endregion

        #region Private Events

        /// <summary>
        /// 監視対象になっているイベントを送出したときに呼ばれる
        /// </summary>
        /// <param name="source">イベントを送出した対象オブジェクト</param>
        /// <param name="e">イベントの詳細情報</param>
        private void Changed_EventHandler(object source, FileSystemEventArgs e)
        {
            // ファイルが存在しない場合は処理を終了
            if (!File.Exists(e.FullPath))
            {
                // The file can be deleted or renamed between the write and this handler running.
                return;
            }
            
            // ファイル更新時刻が開始時点+遅延時間以前の場合は処理を終了し，それ以降の場合はログに記録する
            try
            {
                var fileInfo = new FileInfo(e.FullPath);
                // Both sides are local time, so the comparison is consistent; one save often
                // raises several LastWrite notifications, and each that passes the checks raises
                // Changed separately.
                if (fileInfo.LastWriteTime <= startTime)
                {
                    return;
                }
                // Logged for every notification that passes the cutoff, giving a record of each
                // accepted write.
                LogManager.Logger.Information($"fileInfo.LastWriteTime:{fileInfo.LastWriteTime.ToString(dateFormat, CultureInfo.CurrentCulture)}, startTime:{startTime.ToString(dateFormat, CultureInfo.CurrentCulture)}");
            }
            catch (Exception ex)
            {
                LogManager.Logger.Warning("The timing when the file save was completed could not be confirmed.", ex);
                // The notification is dropped rather than raised, so no unconfirmed change reaches
                // subscribers.
                return; // ファイル変更日時が取得できない場合は処理を抜ける
            }

            // ファイルがロックされていないか確認
            try
            {
                // Opens and immediately closes the file only as a probe; with the default share
                // mode the open fails while another handle holds it open for writing.
                using (FileStream _ = new FileStream(e.FullPath, FileMode.Open, FileAccess.Read))
                {
                }
            }
            catch (Exception ex)
            {
                // There is no retry here, so a change whose probe fails is only seen if a later
                // write raises another notification.
                LogManager.Logger.Information("Even when waiting, it was locked and could not be handled.", ex);
                return;
            }

            // ファイルが編集された時に呼ぶ処理
            Changed?.Invoke(this, e);
        }
        #endregion

        #region IDisposableの実装

        /// <summary>
        /// 開放されているかどうか。
        /// </summary>
        private bool disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                // 開放済みなら抜ける
                return;
            }

            if (disposing)
            {
                // マネージドリソース開放処理
                watcher?.Dispose();
                // Nulling the field makes the disposed watcher collectable and makes the
                // null-conditional call above skip it on any later pass.
                watcher = null;
            }

            // 開放済みをセット
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The class has no finalizer; this only matters for a derived class that adds one.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
