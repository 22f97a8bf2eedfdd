/*
 * Wraps the Windows multimedia timer in winmm.dll so that a periodic native callback raises the
 * managed Elapsed event. The static constructor queries the device's minimum and maximum periods
 * once into the shared Cap struct, and every instance clamps its interval to that range. Start
 * registers the kept delegate with timeSetEvent and stores the returned id, Stop kills that id and
 * resets it to zero, and Dispose stops a running timer. One lock per instance serializes Start,
 * Stop and each callback, so handlers never overlap a start or stop of the same instance.
 */
using System;
using System.Runtime.InteropServices;

namespace Belsarel.VI.Core.Timer;

/// <summary>
///     マルチメディアタイマークラス
/// </summary>
public class MultiMediaTimer : IDisposable
{
    /// <summary>
    ///     マルチメディアタイマーのタイマー設定クラス
    /// </summary>
    private static class NativeMethods
    {
        /// <summary>
        ///     タイマイベントのコールバック用デリゲート
        /// </summary>
        public delegate void TimerCallback(uint uTimerId, uint uMsg, nint dwUser, nint dw1, nint dw2);

        /// <summary>
        ///     タイマーのキャパシティ構造体
        /// </summary>
        public struct TimeCaps
        {
            /// <summary>
            ///     タイマの最小解像度（ms）
            /// </summary>
            public uint PeriodMin;

            /// <summary>
            ///     タイマの最大解像度（ms）
            /// </summary>
            public uint PeriodMax;
        }

        /// <summary>
        ///     TimeEventに対するオプションフラグ
        /// </summary>
        public enum TimerEventType : uint
        {
            /// <summary>
            ///     一度だけ動作
            /// </summary>
            OneShot = 0u,

            /// <summary>
            ///     一定間隔で実行
            /// </summary>
            Periodic = 1u
        }

        //timeGetDevCaps対象メソッドのインポート
        [DllImport("winmm.dll", EntryPoint = "timeGetDevCaps")]
        public static extern uint TimeGetDevCaps(ref TimeCaps timeCaps, int sizeTimeCaps);

        //timeSetEvent対象メソッドのインポート
        [DllImport("winmm.dll", EntryPoint = "timeSetEvent")]
        public static extern uint TimeSetEvent(uint delay, uint resolution, TimerCallback callback, nint user, uint eventType);

        //timeKillEvent対象メソッドのインポート
        [DllImport("winmm.dll", EntryPoint = "timeKillEvent")]
        public static extern uint TimeKillEvent(uint timerId);
    }

    #region コンストラクタ

    /// <summary>
    ///     静的コンストラクタ
    /// </summary>
    static MultiMediaTimer()
    {
        //タイマ性能を取得する
        var a = Marshal.SizeOf<NativeMethods.TimeCaps>();
        // timeGetDevCaps fills Cap in place and returns zero on success; if it fails, Cap keeps
        // its default zero fields.
        var b = NativeMethods.TimeGetDevCaps(ref Cap, a);

        //取得失敗
        if (b != 0U)
        {
            // Failure is only logged, not thrown, so the type still loads and MinPeriod and
            // MaxPeriod then both read 0.
            Logging.LogManager.Logger.Error("多分野対応タイマー性能取得失敗：エラー番号"
                                            + b, null, false);
        }

        // This is logged whether or not the query succeeded.
        Logging.LogManager.Logger.Information("多分野対応タイマーの最小多分野対応.:"
                                              + Cap.PeriodMin, null, false);
    }

    /// <summary>
    ///     ロック情報
    /// </summary>
    private object _lockFlag = new();

    /// <summary>
    ///     コンストラクタ
    /// </summary>
    /// <param name="interval">タイマの解像度（最小解像度（ms）～最大解像度（ms））</param>
    public MultiMediaTimer(uint interval)
    {
        //タイマの分解能を設定する
        Interval = interval;

        //タイマ実行時に起動するデリゲートを作成する（idEventに登録するデリゲートはGCの影響を受けないように参照を保持しておく必要があるため）
        _TimerProc = OnTimer;
    }

    #endregion

    #region フィールド

    /// <summary>
    ///     MultiMediaTimerクラスのディスポーズ状態を保持する
    /// </summary>
    private bool _disposed;

    /// <summary>
    ///     タイマの解像度（ms）
    /// </summary>
    private uint _interval;

    /// <summary>
    ///     起動しているタイマのID（0：タイマー停止中）
    /// </summary>
    private uint _timerId;

    /// <summary>
    ///     タイマイベントのコールバック処理の参照を保持しておくための変数（GCマネージャによる回収を防ぐための措置）
    /// </summary>
    private NativeMethods.TimerCallback? _TimerProc;

    #endregion

    #region メンバ変数

    /// <summary>
    ///     タイマの解像度（ms）
    /// </summary>
    /// <returns></returns>
    public uint Interval
    {
        get => _interval;
        // Private, so the interval is fixed at construction; the value is clamped into
        // MinPeriod..MaxPeriod.
        private set
        {
            if (value < MinPeriod)
            {
                // Example: with PeriodMin 1, a requested interval of 0 becomes 1.
                value = MinPeriod;
            }

            if (value > MaxPeriod)
            {
                // Example: with PeriodMax 1000000, a request of 2000000 becomes 1000000.
                value = MaxPeriod;
            }

            _interval = value;
        }
    }

    /// <summary>
    ///     タイマの最小解像度（ms）
    /// </summary>
    /// <returns></returns>
    public uint MinPeriod => Cap.PeriodMin;

    /// <summary>
    ///     タイマの最大解像度（ms）
    /// </summary>
    /// <returns></returns>
    public uint MaxPeriod => Cap.PeriodMax;

    #endregion

    #region イベントハンドラ

    /// <summary>
    ///     シグナル状態に遷移したとき呼び出されるイベントハンドラ
    /// </summary>
    public EventHandler? Elapsed;

    #endregion

    #region Disposeメソッド

    /// <summary>
    ///     timeGetDevCaps()呼び出しで使うキャパシティ構造体
    /// </summary>
    private static NativeMethods.TimeCaps Cap;

    /// <summary>
    ///     タイマー開始メソッド
    /// </summary>
    public void Start()
    {
        // A nonzero _timerId marks a running timer, so a second Start is a no-op rather than a
        // second native timer.
        lock (_lockFlag)
        {
            //起動済みの場合は抜ける
            if (_timerId != 0U)
            {
                return;
            }

            //タイマを起動する
            _timerId = NativeMethods.TimeSetEvent(Interval, Cap.PeriodMin, _TimerProc, nint.Zero, (uint)NativeMethods.TimerEventType.Periodic);

            //失敗時
            if (_timerId == 0U)
            {
                // _timerId is still zero here, so a later Start can try again.
                throw new Exception("多分野対応タイマーのタイマー開始に失敗しました。");
            }
        }
    }

    /// <summary>
    ///     タイマー停止メソッド
    /// </summary>
    public void Stop()
    {
        lock (_lockFlag)
        {
            //タイマー起動中ではない場合は抜ける
            if (_timerId == 0U)
            {
                // Stop on a stopped or never-started timer does nothing.
                return;
            }

            //タイマを削除する
            var b = NativeMethods.TimeKillEvent(_timerId);

            //削除失敗
            if (b != 0U)
            {
                // The error is logged but not thrown.
                Logging.LogManager.Logger.Error("多分野対応タイマーのタイマー停止に失敗しました：（timeKillEventのエラー番号）"
                                                + b, null, false);
            }

            // Reset even when timeKillEvent fails, so the next Start always asks for a new native
            // timer.
            _timerId = 0U;
        }
    }

    /// <summary>
    ///     Win32:timeSetEventから呼び出される
    /// </summary>
    private void OnTimer(uint uTimerId, uint uMsg, nint dwUser, nint dw1, nint dw2)
    {
        // The callback may run on a thread other than the caller's; taking the lock keeps a
        // handler from running while Start or Stop on this instance is in progress.
        lock (_lockFlag)
        {
            // Copying to a local means a handler list changed on another thread between the null
            // check and the call cannot cause a null dereference.
            var elapsed = Elapsed;
            elapsed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    ///     本クラスのDispose時に呼び出される
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        //未解放の場合
        if (!_disposed)
        {
            //リソースを解放する
            if (disposing)
            {
                // The lock is re-entrant on one thread, so Stop can take it again inside this
                // block.
                lock (_lockFlag)
                {
                    if (_timerId != 0U)
                    {
                        Stop();
                    }
                }
            }

            //クラスのDispose状態をセットする
            _disposed = true;
        }
    }

    /// <summary>
    ///     MultiMediaTimerクラスのDispose
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        // Dispose(true) has already stopped the timer, so no finalizer run is requested.
        GC.SuppressFinalize(this);
    }

    #endregion
}
