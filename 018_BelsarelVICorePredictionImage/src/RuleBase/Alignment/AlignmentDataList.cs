/*
 * Runs a list of alignment steps over one input and returns the box found. It also builds that
 * input from a processing buffer, choosing the raw image or a score map. CreateInputData picks the
 * image that Process works on, while the original image is passed through to the output.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    [Serializable]
    [DataContract]
    public class AlignmentDataList : RuleBaseDataList
    {
        #region Properties

        /// <summary>
        /// Chooses which image CreateInputData hands to the alignment steps.
        /// </summary>
        [DataMember(Name = "alignmentInputType")]
        public AlignmentInputType AlignmentInputType { get; set; }

        #endregion

        #region Constructors

        public AlignmentDataList(AlignmentInputType alignmentInputType)
        {
            AlignmentInputType = alignmentInputType;
        }

        #endregion

        #region Methods

        public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue)
        {
            // Input of any other type gives null rather than an exception.
            if (!(ruleBaseInputData is AlignmentInputData)) return null;

            var input = (AlignmentInputData)ruleBaseInputData;

            var image = input.ProcessingImage;
            var maskImage = input.MaskImage;
            var boundingBox = input.BoundingBox;
            IBoundingBox alignedBoundingBox = null;
            IReadOnlyCollection<PointD> matchPoints = null;

            try
            {
                // CurrentIndex counts every entry, including skipped ones, because it is
                // incremented before any check. After the loop it ends at the last entry's
                // position.
                CurrentIndex = -1;

                foreach (var ruleBaseData in RuleBaseDatas)
                {
                    CurrentIndex++;

                    if (!(ruleBaseData is AlignmentData)) continue;

                    var data = (AlignmentData)ruleBaseData;

                    // The number range is inclusive, and the defaults let every step through. For
                    // example, startNumber 2 and endNumber 3 run only steps numbered 2 and 3.
                    if (data.Number < startNumber || data.Number > endNumber) continue;

                    if (data.AlignmentMethod == AlignmentMethod.None) continue;

                    // Every step works on the same image and the original input box, not on the
                    // previous step's result. Each call overwrites alignedBoundingBox, so the last
                    // step that runs decides the returned box, and it may be null.
                    alignedBoundingBox = data.AlignmentProcessing.Process(image, boundingBox, maskImage);

                    if (alignedBoundingBox != null)
                    {
                        // The step's angle already includes the input box's angle. Angles of 360
                        // or more are brought back, so 370 becomes 10. Negative angles are left as
                        // they are.
                        while (alignedBoundingBox.Angle >= 360d)
                        {
                            alignedBoundingBox.Angle -= 360d;
                        }

                        // Match points are replaced only when a box was found.
                        matchPoints = data.AlignmentProcessing.MatchPoints;
                    }
                }

                // The output carries the original image, not the processing image, along with the
                // last box and match points.
                return new AlignmentOutputData(input.Image, alignedBoundingBox, matchPoints);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("アライメント処理でエラーが発生しました。", ex, false);
                throw;
            }
        }

        /// <summary>
        /// A buffer whose output is not segmenter output gives null for ScoreMap input. For any
        /// other enum value the method throws, naming the value.
        /// </summary>
        public override IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer == null) throw new ArgumentNullException(nameof(processingImageBuffer));

            IImage processingImage;

            switch (AlignmentInputType)
            {
                case AlignmentInputType.Image:
                    processingImage = processingImageBuffer.Image;
                    break;
                case AlignmentInputType.ScoreMap:
                    var output = processingImageBuffer.Output as Engine.ImageSegmenterOutput;
                    if (output == null) return null;
                    // Only the first score map is used, and First throws if the collection is
                    // empty.
                    var scoreMapData = output.ScoreMaps.First();
                    processingImage = scoreMapData.Value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(AlignmentInputType.ToString());
            }

            return new AlignmentInputData(processingImageBuffer.Image, processingImage, processingImageBuffer.BoundingBox, processingImageBuffer.MaskImage);
        }

        #endregion
    }
}
