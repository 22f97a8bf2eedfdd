/*
 * Runs an ordered chain of score-map processing steps and builds the input for that chain.
 * CreateInputData accepts either score maps from a segmentation engine or shape-extraction output
 * turned into one score map. In the second case it also replaces the buffer's output, so later
 * stages see segmenter-style output. Process clones every input score map and runs the matching
 * steps on each clone in list order. It then returns the clones with the original image, and it
 * disposes clones already stored if a step fails.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// スコアマップ版のルールベースのデータリストのデータを扱うクラスです。
/// </summary>
[Serializable]
[DataContract]
public class ScoreMapProcessingDataList : RuleBaseDataList
{
    #region フィールド

    /// <summary>
    /// The dictionary key given to the single score map built from shape-extraction output.
    /// </summary>
    private const string DefaultClassName = "Default";

    #endregion フィールド

    #region RuleBaseDataList メンバ

    /// <summary>
    /// 画像に対してデータ内処理群を順次呼び出し、最終的な出力結果を返却します。
    /// </summary>
    /// <param name="ruleBaseInputData">ルールベース(スコアマップ)入力データ</param>
    /// <param name="startNumber">開始番号</param>
    /// <param name="endNumber">終了番号</param>
    public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = Int32.MinValue, int endNumber = int.MaxValue)
    {
        // Any other input type gives null instead of an exception.
        var scoreMapProcessingInputData = ruleBaseInputData as ScoreMapProcessingInputData;
        if (scoreMapProcessingInputData == null) 
            return null;

        var image = scoreMapProcessingInputData.Image;
        Dictionary<string, Data.IImage> scoreMaps = null;

        try
        {
            scoreMaps = new();
            foreach(var scoreMap in scoreMapProcessingInputData.ScoreMaps)
            {
                var key = scoreMap.Key;
                // Each map is cloned so the steps, which work in place, never change the caller's
                // score maps. The output owns these clones.
                var scoreMapCloned = scoreMap.Value.Clone();
                // Reset for each score map, then raised once per list entry, skipped ones
                // included. It ends up as the position of the entry being processed or, after a
                // full pass, the last index.
                CurrentIndex = -1;
                foreach (var data in RuleBaseDatas)
                {
                    CurrentIndex++;
                    var scoreMapProcessingData = data as ScoreMapProcessingData;
                    // An entry runs only if it is a ScoreMapProcessingData whose Number lies in
                    // the inclusive range from startNumber to endNumber and whose method is not
                    // Input. With the default bounds every number qualifies. For example,
                    // startNumber 2 and endNumber 4 run steps 2, 3 and 4.
                    if (scoreMapProcessingData == null ||
                        scoreMapProcessingData.Number < startNumber || scoreMapProcessingData.Number > endNumber ||
                        scoreMapProcessingData.ScoreMapProcessingMethod == ScoreMapProcessingMethod.Input) continue;

                    // Each step changes the same clone, so the steps stack in list order, and
                    // every step also receives the original image.
                    scoreMapProcessingData.ScoreMapProcessing.Process(scoreMapCloned, image);
                }
                // Each key of the input dictionary is added once, and the keys of a dictionary are
                // already unique.
                scoreMaps.Add(key, scoreMapCloned);
            }

            return new ScoreMapProcessingOutputData(image, scoreMaps);
        }
        catch (Exception e)
        {
            LogManager.Logger.Error("スコアマップ版のルールベースのデータリストの処理でエラーが発生しました。", e);
            // Only the clones already added to the dictionary are disposed before the exception is
            // rethrown.
            if (scoreMaps != null)
            {
                foreach(var scoreMap in scoreMaps.Values)
                    scoreMap?.Dispose();
            }
            throw;
        }
    }

    /// <summary>
    /// 機械学習の入力データを作成します。
    /// </summary>
    /// <param name="processingImageBuffer">画像前処理バッファ</param>
    /// <returns>入力データ</returns>
    public override IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer)
    {
        if (processingImageBuffer == null)
            throw new ArgumentNullException(nameof(processingImageBuffer));

        var output = processingImageBuffer.Output;

        // Engineからの出力
        var imageSegmenterOutput = output as ImageSegmenterOutput;
        // Engine output is passed on as it is; its ScoreMaps dictionary is shared with the new
        // input data, not copied.
        if(imageSegmenterOutput != null)
            return new ScoreMapProcessingInputData(processingImageBuffer.Image, imageSegmenterOutput.ScoreMaps);

        // ShapeExtractionからの出力
        var shapeExtractionOutputData = output as ShapeExtractionOutputData;
        if (shapeExtractionOutputData != null)
        {
            var imageSize = new Size(processingImageBuffer.Image.Width, processingImageBuffer.Image.Height);
            // The score map is built at the buffer image's full width and height before the
            // shape-extraction output is disposed on the next line.
            var scoreMap = shapeExtractionOutputData.ToScoreMap(imageSize);
            var scoreMaps = new Dictionary<string, Data.IImage>() { { DefaultClassName, scoreMap } };

            // outputを変更
            output.Dispose();
            // The buffer now holds a segmenter-style output that shares the same dictionary as the
            // returned input data.
            processingImageBuffer.Output = new ImageSegmenterOutput() { ScoreMaps = scoreMaps };

            return new ScoreMapProcessingInputData(processingImageBuffer.Image, scoreMaps);
        }

        // Output of any other type gives null.
        return null;
    }

    #endregion RuleBaseDataList メンバ
}
