using System;
using System.Collections.Generic;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;

namespace Belsarel.VI.Core.Prediction.Image;

/// <summary>
/// 検査 Runtime のインターフェース
/// </summary>
public interface IPredictRuntime : IDisposable
{
    /// <summary>
    /// 画像に全タスクを実行し、結果を出力する
    /// </summary>
    /// <param name="image">入力画像</param>
    /// <param name="preprocessingImageDictionary">指定した場合、タスク名ごとの前処理済み画像を受け取る</param>
    /// <param name="filePath">入力画像のファイルパス（Script に渡す）</param>
    IPredictOutput Predict(IImage image, Dictionary<string, List<ProcessingImageBuffer>> preprocessingImageDictionary = null, string filePath = null);

    /// <summary>
    /// 指定フォルダの内容を Runtime ファイルに保存する
    /// </summary>
    /// <param name="location">Runtime を構成するファイルのフォルダ</param>
    /// <param name="exportFilePath">出力する Runtime ファイルのパス</param>
    void Save(string location, string exportFilePath);
}
