using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image;

/// <summary>
/// 画像処理タスクのインターフェース
/// </summary>
public interface IImageProcessingTask : IDisposable
{
    /// <summary>
    /// 画像処理タスク名
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// 子要素として登録されているタスクのリスト
    /// </summary>
    IList<ImageProcessingTask> Children { get; }

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize(string runtimeFilePath, string device = "", string pythonPath = null);

    /// <summary>
    /// ウォーミングアップを実行する
    /// </summary>
    void Warmup(int imageChannelNum);
}
