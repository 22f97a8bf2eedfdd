/*
 * Masks an input image with a fixed mask image loaded from a file and returns a new buffer holding
 * the masked image, a mask image, and copies of the input's bounding box and output. Setting the
 * path loads the mask image. Process reads the mask through a clone on each call, and Release
 * disposes it. When no mask is loaded, a gray rectangle of value 255 at the input's size is used
 * as the source.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;


namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
	// -------------------------------------------------------------------------
	[Serializable]
	[DataContract]
	public class MaskFixedProcessor : MaskProcessor
	{
		// 外部マスク画像
		//--------------------------------------------------
		private string _MaskFixedImagePath;
		private IImage _MaskFixedImage;

		/// <summary>
		/// Both properties are left out of the data contract. The setter loads a file only when it
		/// exists; for a missing file the path changes but any image loaded before is kept.
		/// </summary>
		[IgnoreDataMember]
		public string MaskFixedImagePath
		{
			get { return _MaskFixedImagePath; }
			set
			{
				_MaskFixedImagePath = value;
				if (File.Exists(MaskFixedImagePath))
				{
					MaskFixedImage = new OpenCvImage(_MaskFixedImagePath);
				}
			}
		}

		/// <summary>
		/// Assigning a new image disposes the one held before, so the processor owns whatever image
		/// it holds.
		/// </summary>
		[IgnoreDataMember]
		public IImage MaskFixedImage
		{
			get { return _MaskFixedImage; }
			set
			{
				_MaskFixedImage?.Dispose();
				_MaskFixedImage = value;
			}
		}


		// コンストラクタ
		//--------------------------------------------------
		public MaskFixedProcessor(string maskFixedImagePath, bool isInherit)
			: base(MaskType.Fixed, isInherit)
		{
			MaskFixedImagePath = maskFixedImagePath;
		}


		// マスク加工処理
		//--------------------------------------------------
		public override ProcessingImageBuffer Process(ProcessingImageBuffer imageBuffer)
		{
			if (imageBuffer == null)
				throw new ArgumentNullException("imageBuffer");

			IImage maskedImage = null;
			IImage maskImage = null;
			try
			{
				int width = imageBuffer.Image.Width;
				int height = imageBuffer.Image.Height;
				Color maskColor = Masker.GetColor(MaskColor);
				// Fill is off and the morphology size is 0, so CreatePreprocessingMaskImage only
				// thresholds the source at 0.5.
				Masker masker = new Masker(MaskColor, false, 0, -1, 0);
				// A clone is taken so that the using block disposes the copy rather than the
				// stored mask image.
				using (IImage src = MaskFixedImage?.Clone() ?? OpenCvImage.CreateGrayRectangle(width, height, 255))
				using (IImage workImage = masker.CreatePreprocessingMaskImage(src))
				{
					workImage.BitwiseNot();
					// The mask may differ in size from the input. For example, a 640x480 mask on a
					// 1280x960 image is scaled up with area resizing before it is applied.
					if (workImage.Width != width || workImage.Height != height)
					{
						workImage.Resize(width, height, ResizeMode.Area);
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
					Output = imageBuffer.Output?.Clone(),
				};

				return result;
			}
			catch (Exception ex)
			{
				// Only images created in this call are disposed here; the input buffer stays with
				// its caller.
				maskedImage?.Dispose();
				maskImage?.Dispose();
				LogManager.Logger.Error("マスク処理中にエラーが発生しました。", ex, false);
				throw;
			}
		}


		// 解放処理
		//--------------------------------------------------
		protected override void Release()
		{
			// Writes the field directly, disposing and clearing the image without going through
			// the setter.
			_MaskFixedImage?.Dispose();
			_MaskFixedImage = null;
		}
	}
}
