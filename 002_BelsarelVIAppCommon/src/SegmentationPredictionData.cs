/*
 * Describes a segmentation prediction as a score map image file plus a MaxScore derived from it.
 * ConsiderProcessingParameters loads that file, applies ThresholdBlob with the given threshold and
 * minimum area, and sets MaxScore from the filtered pixels. It disposes the loaded image
 * afterwards. GetBlobs applies the same filtering to a clone of a caller-supplied image and
 * returns its connected components at the threshold. UpdateMaxScore scales the brightest pixel
 * into 0..1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.App.Common
{
    public class SegmentationPredictionData : PredictionData
    {
        #region Public properties

        public double MaxScore
        {
            get { return maxScore; }
            set { maxScore = value; }
        }

        public string ScoreMapImageFileName
        {
            // Path.GetFileName returns null for a null path, which is what the parameterless
            // constructor leaves behind.
            get { return Path.GetFileName(ScoreMapImageFilePath); }
        }

        public string ScoreMapImageFilePath
        {
            get { return scoreMapImageFilePath; }
            private set { scoreMapImageFilePath = value; }
        }

        /// <summary>
        /// The field defaults to true; only the parameterless constructor sets it to false.
        /// </summary>
        public bool HasROI
        {
            get { return hasROI; }
            private set { hasROI = value; }
        }

        #endregion

        #region Constructors

        public SegmentationPredictionData(string scoreMapImageFilePath)
            : base()
        {
            PredictionType = TaskType.Segmentation;

            // Only null is rejected here; an empty or nonexistent path is accepted and fails later
            // in LoadScoreMapImage.
            ScoreMapImageFilePath = scoreMapImageFilePath ?? throw new ArgumentNullException(nameof(scoreMapImageFilePath));
        }

        public SegmentationPredictionData()
            : base()
        {
            PredictionType = TaskType.Segmentation;
            HasROI = false;
        }

        #endregion

        #region Public methods

        public IImage LoadScoreMapImage()
        {
            // A missing file raises FileNotFoundException with the path as its message. The caller
            // owns the returned image and must dispose it.
            if (!File.Exists(ScoreMapImageFilePath))
            {
                throw new FileNotFoundException(ScoreMapImageFilePath);
            }

            return new OpenCvImage(ScoreMapImageFilePath);
        }

        public void ConsiderProcessingParameters(SegmentationProcessingParameters processingParameters)
        {
            if (processingParameters == null)
            {
                throw new ArgumentNullException(nameof(processingParameters));
            }

            if (processingParameters != null)
            {
                // ThresholdBlob runs on the loaded image before UpdateMaxScore reads it, so
                // MaxScore reflects only what survives the threshold and area filtering.
                using (IImage scoreMap = LoadScoreMapImage())
                {
                    scoreMap.ThresholdBlob(processingParameters.Threshold, 0, processingParameters.MinAreaThreshold);

                    UpdateMaxScore(scoreMap);
                }
            }
        }

        public static IList<IBlob> GetBlobs(IImage targetScoreMap, SegmentationProcessingParameters processingParameters)
        {
            if (targetScoreMap == null)
            {
                throw new ArgumentNullException(nameof(targetScoreMap));
            }

            if (processingParameters == null)
            {
                throw new ArgumentNullException(nameof(processingParameters));
            }

            IList<IBlob> blobs = new List<IBlob>();

            // Works on a clone so the caller's image is not altered. Area filtering runs only when
            // MinAreaThreshold is positive, and the components are then extracted at the same
            // Threshold.
            using (IImage scoreMap = targetScoreMap.Clone())
            {
                if (processingParameters.MinAreaThreshold > 0)
                {
                    scoreMap.ThresholdBlob(processingParameters.Threshold, 0, processingParameters.MinAreaThreshold);
                }

                blobs = scoreMap.GetConnectedComponetBlobs(processingParameters.Threshold);
            }

            return blobs;
        }

        public void UpdateMaxScore(IImage scoreMap)
        {
            if (scoreMap != null)
            {
                // The maximum pixel value is scaled by 255; for example, a maximum of 204 gives
                // 0.8. A null image yields 0.0.
                MaxScore = scoreMap.Max() / 255.0;
                return;
            }

            MaxScore = 0.0;
        }

        #endregion

        #region Private fields

        private double maxScore;
        private string scoreMapImageFilePath;
        private bool hasROI = true;

        #endregion
    }
}
