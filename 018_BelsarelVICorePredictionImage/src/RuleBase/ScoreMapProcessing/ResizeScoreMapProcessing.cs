/*
 * Rescales a score map in place by an integer factor and a resize mode. ResizeSize encodes the
 * direction: a positive value divides both sides, a negative value multiplies them by its absolute
 * value, and null skips the step. Errors are logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// リサイズ処理を行うクラスです。
/// </summary>
[Serializable]
[DataContract]
public class ResizeScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    private int? _ResizeSize; // リサイズを行う値(nullの場合はリサイズ処理を行わない、正の値は分割、負の値は拡大とする)
    private ResizeMode _ResizeMode; // リサイズを行う手法

    #endregion フィールド

    #region プロパティ

    /// <summary>
    /// ResizeSizeを取得・設定します。
    /// </summary>
    [DataMember(Name = "resizeSize")]
    public int? ResizeSize
    {
        get => _ResizeSize;
        set => _ResizeSize = value;
    }

    /// <summary>
    /// ResizeModeを取得・設定します。
    /// </summary>
    [DataMember(Name = "resizeMode")]
    public ResizeMode ResizeMode
    {
        get => _ResizeMode;
        set => _ResizeMode = value;
    }

    #endregion プロパティ

    #region コンストラクタ

    /// <summary>
    /// <see cref="ResizeScoreMapProcessing" />クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="resizeSize">リサイズを行う値</param>
    /// <param name="resizeMode">リサイズを行う手法</param>
    public ResizeScoreMapProcessing(int? resizeSize, ResizeMode resizeMode)
    {
        _ResizeSize = resizeSize;
        _ResizeMode = resizeMode;
    }

    #endregion コンストラクタ

    #region IImageProcessing メンバ

    /// <summary>
    /// スコアマップを処理します。
    /// </summary>
    /// <param name="scoreMap">スコアマップ</param>
    public void Process(IImage scoreMap, IImage image = null)
    {
        if (scoreMap == null)
            throw new ArgumentNullException(nameof(scoreMap));

        try
        {
            // A null ResizeSize returns before any size is read, so the map is left untouched.
            if (!ResizeSize.HasValue)
                return;

            var width = scoreMap.Width;
            var height = scoreMap.Height;

            var resizeSize = ResizeSize.Value;
            // Integer division truncates. For example, a 100x75 map with ResizeSize 2 becomes
            // 50x37, and with ResizeSize -3 it becomes 300x225.
            if (resizeSize > 0)
            {
                // 分割とする
                width /= resizeSize;
                height /= resizeSize;
            }
            else if (resizeSize < 0)
            {
                // 拡大する
                width *= -resizeSize;
                height *= -resizeSize;
            }

            // A ResizeSize of 0 matches neither branch, so Resize is still called with the
            // original width and height.
            scoreMap.Resize(width, height, ResizeMode);
        }
        catch (Exception e)
        {
            // Logged and rethrown unchanged.
            LogManager.Logger.Error("リサイズ処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
