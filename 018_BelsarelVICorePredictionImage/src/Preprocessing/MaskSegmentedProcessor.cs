/*
 * Masks an image using a per-class score map taken from the buffer's Output. The map comes either
 * from a segmenter output, looked up by ClassName, or from shape-extraction results converted at
 * the image's size. The private Process thresholds the map at Threshold and runs it through a
 * Masker built from the serialized properties, which applies morphology and an optional contour
 * fill. It then inverts the result unless IsInverse is set and builds a new buffer with the masked
 * image, a mask image and a copy of the bounding box. The returned buffer carries a cloned or
 * newly built segmenter output, and the input buffer is not changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;


namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
	// -------------------------------------------------------------------------
	[Serializable]
	[DataContract]
	public class MaskSegmentedProcessor : MaskProcessor
	{
		// プロパティ
		//--------------------------------------------------
		[DataMember(Name = "threshold")]
		public double Threshold
		{
			get;
			set;
		}

		/// <summary>
		/// When set, the working mask is used without BitwiseNot, which reverses the side that
		/// receives the mask color compared with the default.
		/// </summary>
		[DataMember(Name = "isInverse")]
		public bool IsInverse
		{
			get;
			set;
		}

		/// <summary>
		/// Turns on FillContours inside Masker, with FillMinArea and FillMaxArea as its area range.
		/// </summary>
		[DataMember(Name = "isFill")]
		public bool IsFill
		{
			get;
			set;
		}

		[DataMember(Name = "fillMinArea")]
		public int FillMinArea
		{
			get;
			set;
		}

		[DataMember(Name = "fillMaxArea")]
		public int FillMaxArea
		{
			get;
			set;
		}

		/// <summary>
		/// Signed size: positive grows the mask, negative shrinks it, and 0 leaves it as is. Used
		/// only when IsSeparateKernels is false.
		/// </summary>
		[DataMember(Name = "morphologySize")]
		public int MorphologySize
		{
			get;
			set;
		}

		/// <summary>
		/// When true, Masker gets the per-axis MorphologySizeX and MorphologySizeY instead of
		/// MorphologySize.
		/// </summary>
		[DataMember(Name = "isSeparateKernels")]
		public bool IsSeparateKernels
		{
			get;
			set;
		}

		[DataMember(Name = "morphologySizeX")]
		public int MorphologySizeX
		{
			get;
			set;
		}

		[DataMember(Name = "morphologySizeY")]
		public int MorphologySizeY
		{
			get;
			set;
		}

		// コンストラクタ
		//--------------------------------------------------
		public MaskSegmentedProcessor(bool isInherit)
			: base(MaskType.Segmented, isInherit)
		{
		}

		// マスク加工処理
		//--------------------------------------------------
		public override ProcessingImageBuffer Process(ProcessingImageBuffer imageBuffer)
		{
			if (imageBuffer == null)
				throw new ArgumentNullException("imageBuffer");

			// Only the two output types below are handled; any other type, or a null output,
			// raises NotSupportedException.
			object output = imageBuffer.Output;

			// IImage
			if (output is IImageSegmenterOutput segmenterResult)
			{
				IImage scoreMap = segmenterResult.ScoreMaps[this.ClassName];
				// The result gets its own copy of the segmenter output, so the input buffer's
				// output stays intact.
				IImageSegmenterOutput cloned = segmenterResult.Clone() as IImageSegmenterOutput;
				return Process(imageBuffer, scoreMap, cloned);
			}

			// ScoreMap
			if (output is ShapeExtractionOutputData shapeExtractionResult)
			{
				Size imageSize = new Size(imageBuffer.Image.Width, imageBuffer.Image.Height);
				IImage scoreMap = shapeExtractionResult.ToScoreMap(imageSize);

				Dictionary<string, IImage> scoreMaps = new Dictionary<string, IImage>()
				{
					{ ClassName, scoreMap },
				};

				// The converted map is wrapped in a new segmenter output under ClassName, with a
				// cloned input image, so both branches pass Process the same kind of data.
				ImageSegmenterOutput result = new ImageSegmenterOutput()
				{
					InputImage = imageBuffer.Image.Clone(),
					ScoreMaps = scoreMaps,
				};

				return Process(imageBuffer, scoreMap, result);
			}

			throw new NotSupportedException();
		}

		private ProcessingImageBuffer Process(ProcessingImageBuffer imageBuffer, IImage scoreMap, IImageSegmenterOutput output)
		{
			IImage maskedImage = null;
			IImage maskImage = null;
			try
			{
				Color maskColor = Masker.GetColor(MaskColor);
				Masker masker = IsSeparateKernels
					? new Masker(MaskColor, IsFill, FillMinArea, FillMaxArea, MorphologySizeX, MorphologySizeY)
					: new Masker(MaskColor, IsFill, FillMinArea, FillMaxArea, MorphologySize);
				// The score map is first thresholded at Threshold; Masker then thresholds that
				// result again at 0.5 before morphology and fill.
				using (IImage thresholdedMap = scoreMap.CreateThresholdedImage(Threshold, false))
				using (IImage workImage = masker.CreatePreprocessingMaskImage(thresholdedMap))
				{
					if (!IsInverse)
					{
						workImage.BitwiseNot();
					}
					maskedImage = imageBuffer.Image.CreateFillMaskImage(workImage, maskColor);
					maskImage = CreateMaskImage(workImage, imageBuffer);
				}

				ProcessingImageBuffer result = new ProcessingImageBuffer(maskedImage, true)
				{
					BoundingBox = new BoundingBox()
					{
						Angle = imageBuffer.BoundingBox.Angle,
						Rect = imageBuffer.BoundingBox.Rect,
					},
					MaskImage = maskImage,
					IsMasked = true,
					Output = output,
				};

				return result;
			}
			catch (Exception ex)
			{
				// Disposes the images made so far, logs the error and rethrows it.
				maskedImage?.Dispose();
				maskImage?.Dispose();
				LogManager.Logger.Error("マスク処理中にエラーが発生しました。", ex, false);
				throw;
			}
		}


		// シリアライズ/デシリアライズ
		//--------------------------------------------------
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// A stored MaskType of SegmentedInverse is turned into Segmented with IsInverse set,
			// so Process only needs to check the IsInverse flag.
			if (MaskType != MaskType.SegmentedInverse)
				return;
			IsInverse = true;
			MaskType = MaskType.Segmented;
		}
	}
}
