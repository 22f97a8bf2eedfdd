/*
 * Runs the stored ROI comparisons, in list order, against one shared list of boxes and wraps that
 * list in the output. Process accepts only ROIComparisonInputData, which CreateInputData builds
 * from a box list. Each selected comparison disables boxes in place, so later comparisons see and
 * skip the boxes that earlier ones disabled.
 */
using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// ROI比較処理のデータを保持し、処理します。
    /// </summary>
    [Serializable]
    [DataContract]
    public class ROIComparisonDataList : ComparisonDataList
    {
        /// <summary>
        /// プロセス処理を実行します。
        /// </summary>
        /// <param name="comparisonInputData">比較処理の引数データです。</param>
        /// <param name="startNumber">処理開始のNumberを指定します。</param>
        /// <param name="endNumber">処理終了のNumberを指定します。</param>
        /// <returns>比較処理の結果データを返却します。</returns>
        public override IComparisonOutputData Process(IComparisonInputData comparisonInputData, int startNumber = Int32.MinValue, int endNumber = Int32.MaxValue)
        {
            // Input of any other type, including null, yields a null result instead of an
            // exception.
            if (comparisonInputData is not ROIComparisonInputData roiComparisonInputData)
            {
                return null;
            }

            // CurrentIndex is advanced for every entry, ROI or not, so when an exception escapes
            // it identifies the entry that was being processed.
            CurrentIndex = -1;
            try
            {
                foreach (var item in ComparisonDatas)
                {
                    CurrentIndex++;

                    if (item is ROIComparisonData roiComparisonData)
                    {
                        //有効無効フラグチェック ノーメソッドの場合、処理を省略する
                        if (roiComparisonData.Number >= startNumber &&  roiComparisonData.Number <= endNumber && roiComparisonData.ROIMethod != ROIMethod.NoneValue)
                        {
                            roiComparisonData.ROIComparison.Process(roiComparisonInputData.ComparisonImageBoundingBoxList);
                        }
                    }
                }

                return new ROIComparisonOutputDataTemp(roiComparisonInputData.ComparisonImageBoundingBoxList);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("ROI比較処理の途中でエラーが発生しました。", ex, false);
                // Rethrows the original exception after logging it, keeping its stack trace.
                throw;
            }
        }

        /// <summary>
        /// 比較処理の引数を作成します。
        /// </summary>
        /// <param name="comparisonImageBoundingBoxList">ターゲットとなるROI情報</param>
        /// <returns>比較処理の引数オブジェクト</returns>
        public override IComparisonInputData CreateInputData(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList)
        {
            if(comparisonImageBoundingBoxList == null)
            {
                throw new ArgumentNullException(nameof(comparisonImageBoundingBoxList));
            }
            return new ROIComparisonInputData(comparisonImageBoundingBoxList);
        }

    }
}
