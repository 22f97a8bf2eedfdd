/*
 * Builds the contour input for shape extraction and runs the configured steps over it.
 * CreateInputData thresholds either the buffer's image or its first segmentation score map,
 * applies the mask when there is one, extracts contours and wraps them in
 * ShapeExtractionInputData. Process takes that input, runs each eligible entry on one contour list
 * in list order, and returns the list with the input image.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    [Serializable]
    [DataContract]
    public class ShapeExtractionDataList : RuleBaseDataList
    {
        [DataMember(Name = "inputContourType")]
        public InputContourType InputContourType { get; set; }
        [DataMember(Name = "threshold")]
        public double Threshold { get; set; }
        [DataMember(Name = "inverse")]
        public bool Inverse { get; set; }

        public ShapeExtractionDataList(InputContourType inputContourType, double threshold, bool inverse)
        {
            this.InputContourType = inputContourType;

            this.Threshold = threshold;
            this.Inverse = inverse;
        }

        /// <summary>
        /// Returns null when the input is not ShapeExtractionInputData. The start and end numbers
        /// are inclusive, and the defaults cover every int. For example, start 2 and end 4 runs the
        /// entries numbered 2, 3 and 4.
        /// </summary>
        public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue)
        {
            var shapeExtractionInputData = ruleBaseInputData as ShapeExtractionInputData;

            if (shapeExtractionInputData == null)
            {
                return null;
            }

            // The steps work on the list that Clone returns, not on the input's own ContourList
            // reference.
            var contourList = shapeExtractionInputData.ContourList.Clone();

            // CurrentIndex counts skipped entries too, so during a step it equals that entry's
            // position in RuleBaseDatas. It stays at -1 when there are no entries.
            this.CurrentIndex = -1;
            foreach (var ruleBaseData in this.RuleBaseDatas)
            {
                this.CurrentIndex++;

                var shapeExtractionData = ruleBaseData as ShapeExtractionData;
                if (shapeExtractionData == null || shapeExtractionData.Number < startNumber || shapeExtractionData.Number > endNumber || shapeExtractionData.ShapeExtractionMethod == ShapeExtractionMethod.InputContour)
                {
                    continue;
                }

                // Every step gets the same list, so later steps see whatever earlier ones left on
                // it, and reordering entries can change the results.
                shapeExtractionData.ShapeExtraction.Process(contourList);
            }

            return new ShapeExtractionOutputData(shapeExtractionInputData.InputImage, contourList);
        }
        public override IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer == null)
            {
                throw new ArgumentNullException(nameof(processingImageBuffer));
            }

            // Holes are requested when any entry uses the Holes method or an AreaShapeExtraction
            // with IsExcludeHole set, and the scan stops at the first match. For example, with the
            // entries Count, Area (IsExcludeHole true) and Holes, the scan stops at Area.
            var isContoursWithHole = false;
            foreach (var ruleBaseData in this.RuleBaseDatas)
            {
                var shapeExtractionData = ruleBaseData as ShapeExtractionData;
                if (shapeExtractionData == null)
                {
                    continue;
                }

                if (shapeExtractionData.ShapeExtractionMethod == ShapeExtractionMethod.Holes)
                {
                    isContoursWithHole = true;
                    break;
                }

                var areaShapeExtraction = shapeExtractionData.ShapeExtraction as AreaShapeExtraction;
                if (areaShapeExtraction == null || !areaShapeExtraction.IsExcludeHole)
                {
                    continue;
                }

                isContoursWithHole = true;
                break;
            }

            IImage image = null;

            try
            {
                switch (this.InputContourType)
                {
                    case InputContourType.Image:
                        // A single-channel image is thresholded directly. Any other image is first
                        // converted to grayscale, and the threshold is applied to that grayscale
                        // image.
                        if (processingImageBuffer.Image.ChannelNum == 1)
                        {
                            image = processingImageBuffer.Image.CreateThresholdedImage(this.Threshold, this.Inverse);
                        }
                        else
                        {
                            image = processingImageBuffer.Image.CreateGrayscaledImage();

                            image.Threshold(this.Threshold, this.Inverse);
                        }

                        break;
                    case InputContourType.ScoreMap:
                        var segmentationOutput = processingImageBuffer.Output as ImageSegmenterOutput;
                        if (segmentationOutput == null)
                        {
                            // The method returns null when there is no segmentation output. The
                            // finally block still runs, with image null.
                            return null;
                        }

                        // Only the first score map is used. First throws on an empty collection,
                        // and that exception is logged and rethrown below.
                        var score = segmentationOutput.ScoreMaps.First();

                        image = score.Value.CreateThresholdedImage(this.Threshold, this.Inverse);
                        
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(this.InputContourType.ToString());
                }

                if (processingImageBuffer.IsMasked)
                {
                    image.BitwiseAnd(processingImageBuffer.MaskImage);
                }

                var contourList = new ContourList();

                var contours = image.CreateContours(isContoursWithHole);
                if (contours == null)
                {
                    return new ShapeExtractionInputData(contourList, processingImageBuffer.Image);
                }

                foreach (var contour in contours)
                {
                    // Clone is called once per contour rather than all contours sharing one
                    // bounding-box reference.
                    contour.BoundingBox = processingImageBuffer.BoundingBox.Clone();

                    contourList.Add(contour);
                }

                return new ShapeExtractionInputData(contourList, processingImageBuffer.Image);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("ShapeExtractionDataList.CreateInputData exception.", ex);

                throw;
            }
            finally
            {
                // The working image is disposed on every exit. The returned data carries
                // processingImageBuffer.Image, not this working image.
                if (image != null)
                {
                    image.Dispose();
                }
            }
        }
    }
}
