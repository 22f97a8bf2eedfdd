/*
 * Reports subdirectories being created or deleted inside one directory by wrapping a
 * FileSystemWatcher. The constructor configures the watcher with event raising off, Start and Stop
 * toggle it, and the private handlers forward each watcher event to the public Created and Deleted
 * delegates with this object as sender. Those delegates are read at raise time, so they can be
 * assigned before or after Start. Handlers run on the watcher's callback thread, not the caller's.
 * Dispose releases the watcher.
 */
using System;
using System.IO;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// フォルダの作成・削除を監視し，フォルダが作成・削除された時にイベントを送出するクラスです．
    /// </summary>
    public class DirectoryWatcher : IDisposable
    {
        #region Public Events

        /// <summary>
        /// フォルダが作成された時に発生します．
        /// </summary>
        public EventHandler<FileSystemEventArgs> Created { get; set; }

        /// <summary>
        /// フォルダが削除された時に発生します．
        /// </summary>
        public EventHandler<FileSystemEventArgs> Deleted { get; set; }
        
        #endregion

        #region Private Fields

        /// <summary>
        /// ディレクトリ監視するための監視クラス
        /// </summary>
        private FileSystemWatcher watcher;

        /// <summary>
        /// 監視対象のフォルダのパスを示します．
        /// </summary>
        private string targetDirectoryPath;

        #endregion

        #region Constructors

        /// <summary>
        /// フォルダの作成・削除を監視してイベントを送出するクラスの新しいインスタンスを初期化します．
        /// </summary>
        /// <param name="targetDirectoryPath">監視するディレクトリのフルパスです．</param>
        /// <exception cref="ArgumentNullException"><paramref name="targetDirectoryPath"/> が <see langword="null" /> です．</exception>
        public DirectoryWatcher(string targetDirectoryPath)
        {
            // A null path throws here; an empty or nonexistent directory path makes the
            // FileSystemWatcher constructor throw ArgumentException instead.
            this.targetDirectoryPath = targetDirectoryPath ?? throw new ArgumentNullException(nameof(targetDirectoryPath));
            // FileSystemWatcherのインスタンス作成
            watcher = new FileSystemWatcher(this.targetDirectoryPath);

            // 監視を無効化しておく
            watcher.EnableRaisingEvents = false;

            // 監視対象をディレクトリだけに絞る
            watcher.Filter = string.Empty;

            // 監視する項目をディレクトリ作成と削除にする
            watcher.NotifyFilter = NotifyFilters.DirectoryName;

            // イベントハンドラを仕込む
            watcher.Created += Created_EventHandler;
            // Created and Deleted are settable properties rather than events, so assigning one
            // replaces any earlier subscriber instead of adding to it.
            watcher.Deleted += Deleted_EventHandler;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// フォルダの監視を開始します．
        /// </summary>
        public void Start()
        {
            // 監視を有効化
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// フォルダの監視を停止します．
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
        private void Created_EventHandler(object source, FileSystemEventArgs e)
        {
            // ディレクトリが作成された時に呼ぶ処理
            Created?.Invoke(this, e);
        }

        /// <summary>
        /// 監視対象になっているイベントを送出したときに呼ばれる
        /// </summary>
        /// <param name="source">イベントを送出した対象オブジェクト</param>
        /// <param name="e">イベントの詳細情報</param>
        private void Deleted_EventHandler(object source, FileSystemEventArgs e)
        {
            // ディレクトリが削除された時に呼ぶ処理
            Deleted?.Invoke(this, e);
        }
        #endregion

        #region IDisposableの実装

        /// <summary>
        /// 開放されているかどうか。
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Only the disposing path releases the watcher, because during finalization the watcher
        /// may already have been finalized itself.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (disposed)
            {
                // 開放済みなら抜ける
                return;
            }

            // The class has no finalizer, so within this class only the public Dispose reaches
            // this point, always with disposing true.
            if (disposing)
            {
                // マネージドリソース開放処理
                watcher?.Dispose();
            }

            // 開放済みをセット
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops a finalizer added by a derived class from running cleanup a second time.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
