/*
 * Builds evaluation results for classification and segmentation inference and writes them to CSV
 * files. For classification, each predicted region is paired with its nearest annotated class, and
 * the judgment compares the two class names. For segmentation, the score map and annotation image
 * are thresholded into blobs. It counts annotation blobs that overlap the prediction, annotation
 * blobs that do not, and predicted blobs left over after the matched areas are removed; the
 * judgment is derived from these counts. Each export method writes one header row from
 * caller-supplied strings, then data rows, on a background task, and returns the output path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// One predicted classification region together with the annotation matched to it. Its setters
    /// are private, so instances are only filled by GetAggregateAggregateClassificationResults.
    /// </summary>
    public class AggregateClassificationResult
    {
        /// <summary>
        /// 判定タイプ
        /// </summary>
        public enum JudgmentType
        {
            /// <summary>
            /// アノテーションなし
            /// </summary>
            NoAnnotation,
            /// <summary>
            /// 正解
            /// </summary>
            Correct,
            /// <summary>
            /// 不正解
            /// </summary>
            Incorrect
        }
        /// <summary>
        /// <inheritdoc cref="JudgmentType"/>
        /// </summary>
        public JudgmentType MyJudgmentType
        {
            // Computed on every read, not stored. The class names are compared with the string ==
            // operator, which is ordinal and case-sensitive, so annotation "A" against prediction
            // "a" gives Incorrect.
            get
            {
                if (HasAnnotation)
                {
                    if (AnnotationClassName == PredictionClassName)
                    {
                        return JudgmentType.Correct;
                    }
                    else
                    {
                        return JudgmentType.Incorrect;
                    }
                }
                else
                {
                    // Reached when no annotation was matched; AnnotationClassName is then still
                    // null.
                    return JudgmentType.NoAnnotation;
                }
            }
        }
        /// <summary>
        /// 分類推論結果の領域
        /// </summary>
        public Core.Data.IBoundingBox ROI { get; private set; }
        /// <summary>
        /// アノテーションがあるかどうか
        /// </summary>
        public bool HasAnnotation { get; private set; }
        /// <summary>
        /// アノテーションク名
        /// </summary>
        public string AnnotationClassName { get; private set; }
        /// <summary>
        /// 推論結果のクラス名
        /// </summary>
        public string PredictionClassName { get; private set; }
        /// <summary>
        /// 推論結果のクラススコア
        /// </summary>
        public double PredictionClassScore { get; private set; }
        /// <summary>
        /// 分類推論結果の全クラススコア<see cref="ClassificationRegionPredictionData.ClassScores"/>
        /// </summary>
        public IReadOnlyDictionary<string, double> PredictionClassScoreAll { get; private set; }

        /// <summary>
        /// 集約した分類推論結果の取得
        /// </summary>
        /// <param name="classificationAnnotationData"></param>
        /// <param name="classificationPredictionData"></param>
        /// <returns><see cref="AggregateClassificationResult"/>　<see cref="ClassificationPredictionData"/>がnullの場合は返さない</returns>
        public static IList<AggregateClassificationResult> GetAggregateAggregateClassificationResults(ClassificationAnnotationData classificationAnnotationData, ClassificationPredictionData classificationPredictionData)
        {
            // Returns null rather than an empty list, so callers must handle null;
            // ExportClassificationCsvAsync does this with "?? []".
            if (classificationPredictionData == null)
            {
                return null;
            }

            IList<AggregateClassificationResult> results = new List<AggregateClassificationResult>();

            // Produces one result per predicted region, in the order of Regions; an empty Regions
            // gives an empty list.
            foreach (var predRegion in classificationPredictionData.Regions)
            {
                AggregateClassificationResult result = new AggregateClassificationResult();
                result.ROI = predRegion.ROI;
                result.PredictionClassName = predRegion.BestClassName;
                result.PredictionClassScore = predRegion.BestScore;
                result.PredictionClassScoreAll = predRegion.ClassScores;

                // With no annotation data, every result keeps HasAnnotation false and is judged
                // NoAnnotation.
                if (classificationAnnotationData != null)
                {
                    // 存在する場合はアノテーション結果を取得
                    var annot = classificationAnnotationData.GetNearestClassData(predRegion.ROI);
                    // GetNearestClassData can return null, in which case the region stays
                    // unannotated, even though annotation data exists.
                    if (annot != null)
                    {
                        result.HasAnnotation = true;
                        result.AnnotationClassName = annot.ClassName;
                    }
                }

                results.Add(result);
            }

            return results;
        }
    }

    /// <summary>
    /// Region counts for one image, found by comparing a thresholded score map with a thresholded
    /// annotation image. Together they drive MyJudgmentType.
    /// </summary>
    public class AggregateSegmentationResult
    {
        public enum JudgmentType
        {
            /// <summary>
            /// アノテーション情報が無い
            /// </summary>
            NoAnnotation,
            /// <summary>
            /// 発見
            /// </summary>
            Detected,
            /// <summary>
            /// だぶり発見
            /// </summary>
            OverDetected,
            /// <summary>
            /// 部分的発見
            /// </summary>
            PartOfCorrectDetected,

            /// <summary>
            /// 未発見
            /// </summary>
            NotDetected,
            /// <summary>
            /// 　正解としてスルー
            /// </summary>
            CorrectNotDetected,
            /// <summary>
            /// 　不正解で過検出　
            /// </summary>
            FalseOverDetected,
            /// <summary>
            /// 　部分的未発見
            /// </summary>
            PartOfCorrectOverAndNotDetected,
        }

        /// <summary>
        /// Derived on every read from the three counts. OverDetectedRegionCount and
        /// NotDetectedRegionCount have public setters, so changing them later changes the judgment.
        /// Example: 3 annotation blobs, 1 missed and 2 leftover predicted blobs gives
        /// PartOfCorrectOverAndNotDetected; 3 blobs, 0 missed and 0 leftover gives Detected.
        /// </summary>
        public JudgmentType MyJudgmentType
        {
            get
            {
                // HasAnnotation is false only when no annotation image was given; the
                // over-detection count is then ignored here.
                if (!HasAnnotation)
                {
                    return JudgmentType.NoAnnotation;
                }
                else
                {
                    // An annotation image can exist but contain no blob at the threshold; that
                    // case is handled in the else branch.
                    if (AnnotationRegionCount > 0)
                    {
                        if (OverDetectedRegionCount == 0)
                        {
                            if (NotDetectedRegionCount == 0)
                            {
                                return JudgmentType.Detected;
                            }
                            else if (NotDetectedRegionCount == AnnotationRegionCount)
                            {
                                return JudgmentType.NotDetected;
                            }
                            else
                            {
                                return JudgmentType.PartOfCorrectDetected;
                            }
                        }
                        else
                        {
                            if (NotDetectedRegionCount == 0)
                            {
                                return JudgmentType.OverDetected;
                            }
                            else if (NotDetectedRegionCount == AnnotationRegionCount)
                            {
                                // All annotation blobs missed while predicted blobs remain yields
                                // the same value as the no-annotation-region case at the end.
                                return JudgmentType.FalseOverDetected;
                            }
                            else
                            {
                                return JudgmentType.PartOfCorrectOverAndNotDetected;
                            }
                        }
                    }
                    else
                    {
                        // No annotation regions: predicting nothing is judged correct, and any
                        // predicted blob is judged a false detection.
                        if (OverDetectedRegionCount == 0)
                        {
                            return JudgmentType.CorrectNotDetected;
                        }
                        else
                        {
                            return JudgmentType.FalseOverDetected;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 閾値
        /// </summary>
        private double score { get; set; }
        /// <summary>
        /// Annotationデータが存在するかどうか
        /// </summary>
        public bool HasAnnotation { get; private set; }
        /// <summary>
        /// Annotationの領域数
        /// </summary>
        public int AnnotationRegionCount { get; private set; }
        /// <summary>
        /// 正解の領域数
        /// </summary>
        public int CorrectRegionCount { get; private set; }
        /// <summary>
        /// だぶり発見（過検出）領域数
        /// </summary>
        public int OverDetectedRegionCount { get; set; }
        /// <summary>
        /// 未発見領域数
        /// </summary>
        public int NotDetectedRegionCount { get; set; }


        /// <summary>
        /// 正解データを返しているかどうかの判定
        /// </summary>
        /// <param name="annotationImage">推論用の正解データ</param>
        /// <param name="scoremap">推論結果のスコアマップ</param>
        /// <param name="score">閾値</param>
        /// <returns></returns>
        public static AggregateSegmentationResult GetAggregateSegmentationResult(Core.Data.IImage annotationImage, Core.Data.IImage scoremap, double score = 0.5f)
        {
            // A null score map yields null, not an empty result.
            if (scoremap == null)
            {
                return null;
            }

            var aggregateSegmentationResult = new AggregateSegmentationResult();
            // This one value is the binarization threshold for both images and for every blob
            // extraction below.
            aggregateSegmentationResult.score = score;

            Core.Data.IImage annotationThresholded = null;
            Core.Data.IImage scoreThresholded = null;
            // Working copy of the predicted mask. Neighborhoods of matched annotation blobs are
            // cut out of it, and the blobs that remain are the over-detections.
            Core.Data.IImage oDetectedImage = null;

            // The finally block disposes only the intermediate images made here. The
            // annotationImage and scoremap passed in are left to the caller.
            try
            {
                // スコアマップを閾値で２値化
                scoreThresholded = scoremap.CreateThresholdedImage(aggregateSegmentationResult.score);
                // 初期値は過検出されたすべての領域（結果表示用）
                oDetectedImage = scoreThresholded.Clone();

                // 過検出領域を求めておく（結果表示用）
                var scoreRegions = scoreThresholded.GetConnectedComponetBlobs(aggregateSegmentationResult.score);

                // 結果のカスタム判定
                if (annotationImage != null)
                {
                    // Set as soon as an annotation image is present, even if it turns out to have
                    // no blobs.
                    aggregateSegmentationResult.HasAnnotation = true;
                    // アノテーションデータを２値化してブロブを求める
                    annotationThresholded = annotationImage.CreateThresholdedImage(aggregateSegmentationResult.score);
                    var annoRegions = annotationThresholded.GetConnectedComponetBlobs(aggregateSegmentationResult.score);
                    // Each connected blob of the thresholded annotation counts as one annotation
                    // region.
                    aggregateSegmentationResult.AnnotationRegionCount = annoRegions.Count;


                    int goodCount = 0;
                    int noFoundCount = 0;

                    // Each blob is tested against the current oDetectedImage, which already has
                    // earlier matched neighborhoods removed. So when annotation blobs lie close
                    // together, blob order can affect whether a later one is found.
                    foreach (var annoRegion in annoRegions)
                    {
                        // ブロブのみの画像
                        using (Core.Data.IImage blobImage = annoRegion.GetBlobImage(annotationThresholded))
                        {
                            // 概数で抽出したスコアマップと重なっているかどうかを調べる
                            blobImage.BitwiseAnd(oDetectedImage);
                            // Any single overlapping nonzero pixel is enough for the blob to count
                            // as detected.
                            if (!blobImage.IsAllZero())
                            {
                                // 正解を正解を導き出す２値化画像ないに含まれているかどうかをチェック
                                goodCount++;

                                // 領域の大きい方に合わせて膨張させてOver検出画像から除去
                                int amount = (int)(Math.Min(annoRegion.Width, annoRegion.Height) * 1.5);
                                // The dilation size is the smaller side times 1.5, truncated; a
                                // 10x20 blob gives 15 and a 1x1 blob gives 1. The widened blob
                                // removes predicted pixels around the match, so they are not
                                // counted as over-detections.
                                blobImage.Morphology(Core.Data.MorphologyType.Dilate, amount);

                                // CreateSubtractImage returns a new image. The old one is kept
                                // here and disposed only after the swap, so no image is leaked.
                                var preImage = oDetectedImage;
                                oDetectedImage = oDetectedImage.CreateSubtractImage(blobImage);
                                preImage.Dispose();
                            }
                            else
                            {
                                // The blob had no overlap with the prediction, so it is counted as
                                // not detected.
                                noFoundCount++;
                            }
                        }
                    }

                    // Predicted blobs that survive every subtraction are counted as over-detected
                    // regions.
                    var oDRegions = oDetectedImage.GetConnectedComponetBlobs(aggregateSegmentationResult.score);
                    aggregateSegmentationResult.OverDetectedRegionCount = oDRegions.Count;

                    aggregateSegmentationResult.CorrectRegionCount = goodCount;
                    // Correct plus not-detected always equals AnnotationRegionCount, because each
                    // blob increments exactly one of them.
                    aggregateSegmentationResult.NotDetectedRegionCount = noFoundCount;

                }
                else
                {
                    aggregateSegmentationResult.HasAnnotation = false;
                    // Without annotation, every predicted blob counts as over-detected; this is
                    // the only use of scoreRegions.
                    aggregateSegmentationResult.OverDetectedRegionCount = scoreRegions.Count;
                }
            }
            finally
            {
                annotationThresholded?.Dispose();
                scoreThresholded?.Dispose();
                oDetectedImage?.Dispose();
            }

            return aggregateSegmentationResult;
        }
    }

    /// <summary>
    /// Column titles for the classification CSV, written verbatim. The write order is FileName,
    /// Region, IsTrain, JudgmentHeader, AnnotationClassName, PredictionClassName,
    /// PredictionClassScore, ImageComment. This differs from the declaration order, because
    /// JudgmentHeader comes before the class names.
    /// </summary>
    public class AggregateClassificationResultHeader
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 領域
        /// </summary>
        public string Region { get; set; }
        /// <summary>
        /// トレーニングかどうか
        /// </summary>
        public string IsTrain { get; set; }
        /// <summary>
        /// アノテーションクラス名
        /// </summary>
        public string AnnotationClassName { get; set; }
        /// <summary>
        ///　推論クラス名
        /// </summary>
        public string PredictionClassName { get; set; }
        /// <summary>
        /// 推論クラススコア
        /// </summary>
        public string PredictionClassScore { get; set; }
        /// <summary>
        /// 判定
        /// </summary>
        public string JudgmentHeader { get; set; }
        /// <summary>
        /// 画像コメント
        /// </summary>
        public string ImageComment { get; set; }
    }

    /// <summary>
    /// Column titles for the segmentation CSV. They are written in the same order the properties
    /// are declared, and a null property becomes an empty field.
    /// </summary>
    public class AggregateSegmentationResultHeader
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// トレーニングかどうか
        /// </summary>
        public string IsTrain { get; set; }
        /// <summary>
        /// アノテーション検出ステータス
        /// </summary>
        public string AnnotationDetectedStatus { get; set; }
        /// <summary>
        /// 判定
        /// </summary>
        public string JudgmentHeader { get; set; }
        /// <summary>
        /// アノテーション数
        /// </summary>
        public string AnnotationRegionCount { get; set; }
        /// <summary>
        /// 発見領域数
        /// </summary>
        public string CorrectRegionCount { get; set; }
        /// <summary>
        /// だぶり発見（過検出）領域数
        /// </summary>
        public string OverDetectedRegionCount { get; set; }
        /// <summary>
        /// 未発見領域数
        /// </summary>
        public string NotDetectedRegionCount { get; set; }
        /// <summary>
        /// 画像コメント
        /// </summary>
        public string ImageComment { get; set; }
    }

    /// <summary>
    /// Writes the aggregated results of a dataset to a CSV file. Each row is built by the Aggregate
    /// result classes above.
    /// </summary>
    public static class AggregateResultProvider
    {
        /// <summary>
        /// sementicSegmentation の集約結果を csv ファイルに書き出すタスクを開始します
        /// </summary>
        /// <param name="datasetImages">集約する対象のデータ群</param>
        /// <param name="segmentationResultHeader">sementicSegmentation の集約結果の header情報</param>
        /// <param name="threshold">閾値</param>
        /// <param name="filePath">出力先のファイルパス</param>
        /// <returns>ファイル書き出しの結果</returns>
        /// <exception cref="ArgumentNullException">MergeResultHeader segmentationResultHeader or IList<IDatasetImage> datasetImages が null だった</exception>
        public static async Task<string> ExportSegmentationCsvAsync(IList<IDatasetImage> datasetImages, AggregateSegmentationResultHeader segmentationResultHeader, double threshold, string filePath)
        {
            // Because the method is async, these exceptions are stored in the returned Task and
            // surface when it is awaited.
            if (segmentationResultHeader == null)
            {
                throw new ArgumentNullException(nameof(segmentationResultHeader));
            }
            if (datasetImages == null)
            {
                throw new ArgumentNullException(nameof(datasetImages));
            }

            string output = null;

            try
            {
                // Any extension on filePath is replaced: "out/res.txt" becomes "out/res" plus the
                // segmentation extension constant. Directory.CreateDirectory does nothing when the
                // directory already exists.
                var fileName = Path.GetFileNameWithoutExtension(filePath);
                var dir = Path.GetDirectoryName(filePath);
                Directory.CreateDirectory(dir);
                output = Path.Combine(dir, fileName + CommonConstants.AggregateSemanticSegmentationFileExtension);


                Action WriteFile = () =>
                {
                    // FileMode.Create overwrites an existing file. UTF8Encoding(true) writes a
                    // byte order mark, and FileShare.Read lets other readers open the file while
                    // it is written.
                    using (StreamWriter sw = new StreamWriter(new FileStream(output, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), new UTF8Encoding(true)))
                    {
                        // Fields are joined with the separator constant exactly as given, so a
                        // null header property produces an empty field.
                        string headStr = segmentationResultHeader.FileName + CommonConstants.MergeResultSegmentationFileSeparator + segmentationResultHeader.IsTrain + CommonConstants.MergeResultSegmentationFileSeparator +
                            segmentationResultHeader.AnnotationDetectedStatus + CommonConstants.MergeResultSegmentationFileSeparator + segmentationResultHeader.JudgmentHeader + CommonConstants.MergeResultSegmentationFileSeparator +
                            segmentationResultHeader.AnnotationRegionCount + CommonConstants.MergeResultSegmentationFileSeparator + segmentationResultHeader.CorrectRegionCount + CommonConstants.MergeResultSegmentationFileSeparator +
                            segmentationResultHeader.OverDetectedRegionCount + CommonConstants.MergeResultSegmentationFileSeparator + segmentationResultHeader.NotDetectedRegionCount + CommonConstants.MergeResultSegmentationFileSeparator +
                            segmentationResultHeader.ImageComment;

                        sw.WriteLine(headStr);

                        foreach (var data in datasetImages)
                        {
                            // A missing prediction or score map, or a failure while judging or
                            // writing one image, is logged and that image gets no row. The export
                            // then continues with the next image.
                            try
                            {
                                // The casts assume segmentation data; any other type throws, and
                                // the catch below turns that into a skipped row.
                                SegmentationAnnotationData annoData = (SegmentationAnnotationData)data.AnnotationData;
                                // The score map is loaded from its file for each image and
                                // disposed after the row is written.
                                using (var scoreMapImage = new Core.Data.OpenCv.OpenCvImage(((SegmentationPredictionData)data.PredictionData).ScoreMapImageFilePath))
                                {
                                    // The annotation image is cloned so that this using block
                                    // disposes only the copy. A null AnnotationImage gives null,
                                    // and that row is judged NoAnnotation.
                                    using (var annoImage = annoData.AnnotationImage?.Clone())
                                    {
                                        var result = AggregateSegmentationResult.GetAggregateSegmentationResult(annoImage, scoreMapImage, threshold);

                                        // IsTrain and DetectStatus come from the annotation data,
                                        // and the counts come from the judged result.
                                        string resultStr = data.FileName + CommonConstants.MergeResultSegmentationFileSeparator + annoData.IsTrain.ToString() + CommonConstants.MergeResultSegmentationFileSeparator +
                                            annoData.DetectStatus.ToString() + CommonConstants.MergeResultSegmentationFileSeparator + result.MyJudgmentType.ToString() + CommonConstants.MergeResultSegmentationFileSeparator +
                                            result.AnnotationRegionCount.ToString() + CommonConstants.MergeResultSegmentationFileSeparator + result.CorrectRegionCount.ToString() + CommonConstants.MergeResultSegmentationFileSeparator +
                                            result.OverDetectedRegionCount.ToString() + CommonConstants.MergeResultSegmentationFileSeparator + result.NotDetectedRegionCount.ToString() + CommonConstants.MergeResultSegmentationFileSeparator +
                                            data.Comment;

                                        sw.WriteLine(resultStr);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The logged resource message is used for every per-image failure,
                                // not only for a missing image file.
                                Core.Logging.LogManager.Logger.Error(Resource.AggregateResultProvider_ExportSegmentationCsv_ImageNotExist, ex);
                            }
                        }
                    }
                };

                // File work runs on a thread-pool thread. ConfigureAwait(true) resumes on the
                // captured context, and exceptions other than FileLoadException reach the caller.
                await Task.Run(WriteFile).ConfigureAwait(true);
            }
            catch (FileLoadException e)
            {
                Core.Logging.LogManager.Logger.Error(Resource.AggregateResultProvider_ExportSegmentationCsv_FileLoadException, e);
                // On FileLoadException the method returns null instead of the path, and the file
                // may be partly written.
                return null;
            }

            // The path is returned even when some images were skipped.
            return output;
        }

        /// <summary>
        /// classification の集約結果を csv ファイルに書き出すタスクを開始します
        /// </summary>
        /// <param name="datasetImages">集約する対象のデータ群</param>
        /// <param name="classificationResultHeader">classification の集約結果の header情報</param>
        /// <param name="filePath">出力先のファイルパス</param>
        /// <returns>ファイル書き出しの結果</returns>
        /// <exception cref="ArgumentNullException">MergeResultHeader classificationResultHeader or IList<IDatasetImage> datasetImages が null だった</exception>
        public static async Task<string> ExportClassificationCsvAsync(IList<IDatasetImage> datasetImages, AggregateClassificationResultHeader classificationResultHeader, string filePath)
        {

            // As in the segmentation export, these exceptions surface when the returned Task is
            // awaited.
            if (classificationResultHeader == null)
            {
                throw new ArgumentNullException(nameof(classificationResultHeader));
            }
            if (datasetImages == null)
            {
                throw new ArgumentNullException(nameof(datasetImages));
            }

            string output = null;

            try
            {
                var fileName = Path.GetFileNameWithoutExtension(filePath);
                var dir = Path.GetDirectoryName(filePath);
                Directory.CreateDirectory(dir);
                // The extension of filePath is replaced by the classification extension constant.
                output = Path.Combine(dir, fileName + CommonConstants.AggregateClassificationFileExtension);


                Action WriteFile = () =>
                {
                    // The stream is opened the same way as in the segmentation export: the file is
                    // overwritten and written as UTF-8 with a byte order mark.
                    using (StreamWriter sw = new StreamWriter(new FileStream(output, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), new UTF8Encoding(true)))
                    {
                        // This header order must match the field order of resultStr below.
                        string headStr = classificationResultHeader.FileName + CommonConstants.MergeResultClassificationFileSeparator + classificationResultHeader.Region + CommonConstants.MergeResultClassificationFileSeparator +
                            classificationResultHeader.IsTrain + CommonConstants.MergeResultClassificationFileSeparator + classificationResultHeader.JudgmentHeader + CommonConstants.MergeResultClassificationFileSeparator +
                            classificationResultHeader.AnnotationClassName + CommonConstants.MergeResultClassificationFileSeparator + classificationResultHeader.PredictionClassName + CommonConstants.MergeResultClassificationFileSeparator +
                            classificationResultHeader.PredictionClassScore + CommonConstants.MergeResultClassificationFileSeparator + classificationResultHeader.ImageComment;

                        sw.WriteLine(headStr);

                        foreach (var data in datasetImages)
                        {
                            // Unlike the segmentation export, there is no per-image try/catch
                            // here. A failed cast or any error in one image ends the whole export,
                            // and the exception propagates unless it is a FileLoadException.
                            ClassificationAnnotationData annoData = (ClassificationAnnotationData)data.AnnotationData;
                            ClassificationPredictionData preData = (ClassificationPredictionData)data.PredictionData;

                            // 集約した分類推論結果の取得
                            var results = AggregateClassificationResult.GetAggregateAggregateClassificationResults(annoData, preData);

                            // Each predicted region becomes one row, so an image without prediction
                            // data or predicted regions produces no row.
                            foreach (var result in results ?? [])
                            {
                                // PredictionClassScore.ToString() follows the current culture, so
                                // the decimal mark can differ between machines. A null
                                // AnnotationClassName or annotation becomes an empty field.
                                string resultStr = data.FileName + CommonConstants.MergeResultClassificationFileSeparator + result.ROI.ToStringRegion() + CommonConstants.MergeResultClassificationFileSeparator +
                                annoData?.IsTrain.ToString() + CommonConstants.MergeResultClassificationFileSeparator + result.MyJudgmentType.ToString() + CommonConstants.MergeResultClassificationFileSeparator +
                                result.AnnotationClassName + CommonConstants.MergeResultClassificationFileSeparator + result.PredictionClassName + CommonConstants.MergeResultClassificationFileSeparator +
                                result.PredictionClassScore.ToString() + CommonConstants.MergeResultClassificationFileSeparator + data.Comment;

                                // One line is written per predicted region, so an image can
                                // produce several rows that share its file name and comment.
                                sw.WriteLine(resultStr);
                            }
                        }
                    }
                };

                // File writing runs on the thread pool; the continuation resumes on the captured
                // context.
                await Task.Run(WriteFile).ConfigureAwait(true);
            }
            catch (FileLoadException e)
            {
                Core.Logging.LogManager.Logger.Error(Resource.AggregateResultProvider_ExportClassificationCsv_FileLoadException, e);
                // On FileLoadException the method returns null instead of the path, and the file
                // may be partly written.
                return null;
            }

            // Returns the actual output path, which can differ from filePath in its extension.
            return output;
        }
    }
}
