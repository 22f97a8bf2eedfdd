/*
 * Turns a grayscale mask into a working binary mask and applies it to images.
 * CreatePreprocessingMaskImage thresholds the mask at 0.5 into a new image. It then grows the mask
 * for a positive morphology size or shrinks it for a negative one, using a rectangular kernel, and
 * can fill contours within an area range. The public masking methods invert that result and fill
 * the image with the color from GetColor. Large kernels run on a downscaled copy whose factor
 * comes from InternalCalcScale, followed by a correction pass at full size, while kernels wider
 * than the image collapse into a single threshold over the whole mask.
 */
using System;
using System.Drawing;
using System.Linq;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;


namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
	// -------------------------------------------------------------------------
	public class Masker
	{
		// 定数
		//--------------------------------------------------
		private const double MaskThresholdLevel = 0.5;
		private const double MinThresholdLevel = 0d;
		/// <summary>
		/// Sizes are clamped to plus or minus 49999, so the largest kernel is 49999*2+1 = 99999.
		/// </summary>
		private const int MaxMorphologySize = 49999;

		// フィールド
		//--------------------------------------------------
		private readonly MaskColor m_MaskColor;
		private readonly bool m_IsFill;
		private readonly int m_FillMinArea;
		private readonly int m_FillMaxArea;
		private readonly int m_MorphologySize;
		private readonly int m_MorphologySizeX;
		private readonly int m_MorphologySizeY;
		/// <summary>
		/// Set by the constructor used: the five-argument one leaves the X and Y sizes at 0, and
		/// the six-argument one leaves m_MorphologySize at 0.
		/// </summary>
		private readonly bool m_IsSeparateMorphologySize;

		// プロパティ
		//--------------------------------------------------
		public MaskColor MaskColor
		{
			get { return m_MaskColor; }
		}

		// コンストラクタ
		//--------------------------------------------------
		public Masker(MaskColor maskColor, bool isFill, int fillMinArea, int fillMaxArea, int morphologySize)
		{
			this.m_MaskColor = maskColor;
			this.m_IsFill = isFill;
			this.m_FillMinArea = fillMinArea;
			this.m_FillMaxArea = fillMaxArea;
			this.m_MorphologySize = morphologySize;
			this.m_IsSeparateMorphologySize = false;
		}

		public Masker(MaskColor maskColor, bool isFill, int fillMinArea, int fillMaxArea, int morphologySizeX, int morphologySizeY)
		{
			this.m_MaskColor = maskColor;
			this.m_IsFill = isFill;
			this.m_FillMinArea = fillMinArea;
			this.m_FillMaxArea = fillMaxArea;
			this.m_MorphologySizeX = morphologySizeX;
			this.m_MorphologySizeY = morphologySizeY;
			this.m_IsSeparateMorphologySize = true;
		}

		// マスク加工画像生成
		//--------------------------------------------------
		public IImage CreateMaskedImage(IImage image, IImage mask)
		{
			if (image == null)
				throw new ArgumentNullException("image");
			if (mask == null)
				throw new ArgumentNullException("mask");

			// Returns a new image and leaves the input unchanged; the preprocessed mask is
			// inverted before the fill, the same as in MaskedImage.
			Color color = GetColor(m_MaskColor);
			using (IImage maskImage = CreatePreprocessingMaskImage(mask))
			{
				maskImage.BitwiseNot();
				return image.CreateFillMaskImage(maskImage, color);
			}
		}

		// マスク加工画像焼きこみ
		//--------------------------------------------------
		public void MaskedImage(IImage image, IImage mask)
		{
			MaskedImage(image, mask, m_MaskColor);
		}

		/// <summary>
		/// Writes the fill into the given image in place, and the color may differ from the one
		/// given to the constructor.
		/// </summary>
		public void MaskedImage(IImage image, IImage mask, MaskColor maskColor)
		{
			if (image == null)
				throw new ArgumentNullException("image");
			if (mask == null)
				throw new ArgumentNullException("mask");

			Color color = GetColor(maskColor);
			using (IImage maskImage = CreatePreprocessingMaskImage(mask))
			{
				maskImage.BitwiseNot();
				image.FillMaskImage(maskImage, color);
			}
		}

		// 前処理済マスク画像生成
		//--------------------------------------------------
		public IImage CreatePreprocessingMaskImage(IImage mask)
		{
			if (mask == null)
				throw new ArgumentNullException("mask");

			// 閾値加工
			IImage maskImage = mask.CreateThresholdedImage(MaskThresholdLevel, false);

			// The thresholded image is a new one, so the caller's mask is not touched; the caller
			// owns the returned image and must dispose it.
			if (m_IsSeparateMorphologySize)
				InternalMorphologySeparately(maskImage);
			else
				InternalMorphology(maskImage);

			// 塗り潰し
			if (m_IsFill)
			{
				// Runs only when fill is on, passing m_FillMinArea and m_FillMaxArea as the area
				// range.
				maskImage.FillContours(m_FillMinArea, m_FillMaxArea);
			}

			return maskImage;
		}

		// モルフォロジー処理
		//--------------------------------------------------
		private void InternalMorphology(IImage mask)
		{
			if (mask == null)
				throw new ArgumentNullException("mask");

			const double expandThresholdLevel = 0.3;
			const double shrinkThresholdLevel = 0.3;
			const int minKernel = 8;

			// A size of 0 after clamping does nothing. For example, 70000 clamps to 49999 and
			// -70000 to -49999.
			int ksize = FixMinMorphologySize(m_MorphologySize);

			if (ksize > 0)
			{
				// A size n becomes kernel 2n+1, for example 3 becomes 7. If that kernel is longer
				// than the longer image side, one threshold below MinThresholdLevel replaces the
				// dilation; this is the global mask case.
				int kernel = FixKernel(ksize);
				int maxLength = Math.Max(mask.Width, mask.Height);
				if (kernel > maxLength)
				{
					// グローバルマスク
					mask.Threshold(MinThresholdLevel - 0.1, false);
					return;
				}
				// Sizes below 8 dilate directly at full resolution.
				if (ksize < minKernel)
				{
					// 小さいカーネル
					mask.Morphology(MorphologyType.Dilate, kernel, KernelShape.Rect, true);
					return;
				}
				// Larger sizes work on a shrunken copy. Example: a 400x300 mask with ksize 21 and
				// scale 4 shrinks to 100x75, dilates with kernel (21/4)*2+1 = 11 and is restored
				// to 400x300. The remainder kernel (21%4)*2+1 = 3 then covers what the integer
				// division dropped; with ksize 20 the remainder kernel is 1 and that pass is
				// skipped.
				int scale = InternalCalcScale(mask);

				int w = mask.Width;
				int h = mask.Height;
				int shrinkWidth = Math.Max(w / scale, 1);
				int shrinkHeight = Math.Max(h / scale, 1);
				int dilateKsize = (ksize / scale) * 2 + 1;
				int dilateAmend = (ksize % scale) * 2 + 1;
				mask.Resize(shrinkWidth, shrinkHeight, ResizeMode.Nearest);
				mask.Threshold(expandThresholdLevel, false);
				mask.Morphology(MorphologyType.Dilate, dilateKsize, KernelShape.Rect, true);
				mask.Resize(w, h, ResizeMode.Nearest);
				mask.Threshold(shrinkThresholdLevel, false);
				if (dilateAmend >= 3)
				{
					mask.Morphology(MorphologyType.Dilate, dilateAmend, KernelShape.Rect, true);
				}
			}
			else if (ksize < 0)
			{
				// FixMorphologySize keeps Math.Abs from overflowing; ksize here is already clamped
				// to -49999 or above.
				int absKsize = Math.Abs(FixMorphologySize(ksize));
				int kernel = FixKernel(absKsize);
				int maxLength = Math.Max(mask.Width, mask.Height);
				// An erode kernel longer than the longer image side is replaced by one threshold
				// at 1, the global mask case for shrinking.
				if (kernel > maxLength)
				{
					// グローバルマスク
					mask.Threshold(1d, false);
					return;
				}
				if (absKsize < minKernel)
				{
					// 小さいカーネル
					InternalErode(mask, absKsize, kernel);
					return;
				}
				int scale = InternalCalcScale(mask);

				int w = mask.Width;
				int h = mask.Height;
				int shrinkWidth = Math.Max(w / scale, 1);
				int shrinkHeight = Math.Max(h / scale, 1);
				// Unlike the dilate branch, erodeKsize and erodeAmend are sizes that FixKernel
				// turns into kernels, and they also serve as padding in InternalErode. Example:
				// absKsize 21 with scale 4 gives erodeKsize 5 (kernel 11) and erodeAmend 1 (kernel
				// 3), so the correction pass runs with padding 21.
				int erodeKsize = absKsize / scale;
				int erodeAmend = absKsize % scale;
				int erodeKernel = FixKernel(erodeKsize);
				int erodeAmendKernel = FixKernel(erodeAmend);
				mask.Resize(shrinkWidth, shrinkHeight, ResizeMode.Nearest);
				mask.Threshold(expandThresholdLevel, false);
				InternalErode(mask, erodeKsize, erodeKernel);
				mask.Resize(w, h, ResizeMode.Nearest);
				mask.Threshold(shrinkThresholdLevel, false);
				if (erodeAmendKernel >= 3)
				{
					InternalErode(mask, absKsize, erodeAmendKernel);
				}
			}
		}

		// モルフォロジー処理（分割版）
		//--------------------------------------------------
		private void InternalMorphologySeparately(IImage mask)
		{
			if (mask == null)
				throw new ArgumentNullException("mask");

			// Each axis is clamped on its own, and 0 on either axis skips morphology entirely; for
			// example, X=5 with Y=0 does nothing.
			int ksizeX = FixMinMorphologySize(m_MorphologySizeX);
			int ksizeY = FixMinMorphologySize(m_MorphologySizeY);
			if (ksizeX == 0 || ksizeY == 0)
				return;

			if (ksizeX > 0 && ksizeY > 0)
			{
				InternalMorphologySeparately(mask, ksizeX, ksizeY, false);
				return;
			}
			if (ksizeX < 0 && ksizeY < 0)
			{
				InternalMorphologySeparately(mask, ksizeX, ksizeY, true);
				return;
			}
			// Mixed signs run two passes: first dilate along the positive axis, then erode along
			// the negative one, with size 1 on the other axis each time. For example, X=5 and Y=-3
			// dilate with an 11x3 kernel, then erode with a 3x7 kernel.
			if (ksizeX > 0 && ksizeY < 0)
			{
				InternalMorphologySeparately(mask, ksizeX, 1, false);
				InternalMorphologySeparately(mask, 1, ksizeY, true);
				return;
			}
			if (ksizeX < 0 && ksizeY > 0)
			{
				InternalMorphologySeparately(mask, 1, ksizeY, false);
				InternalMorphologySeparately(mask, ksizeX, 1, true);
				return;
			}
		}

		/// <summary>
		/// Uses the same downscale scheme as InternalMorphology, with a kernel per axis. isErode
		/// selects shrinking by padded erosion; otherwise positive sizes are dilated.
		/// </summary>
		private static void InternalMorphologySeparately(IImage mask, int morphologySizeX, int morphologySizeY, bool isErode)
		{
			const double expandThresholdLevel = 0.3;
			const double shrinkThresholdLevel = 0.3;
			const int minKernel = 8;

			int kernelX;
			int kernelY;
			int maxLength;
			if (isErode)
			{
				int absKsizeX = Math.Abs(FixMorphologySize(morphologySizeX));
				int absKsizeY = Math.Abs(FixMorphologySize(morphologySizeY));
				kernelX = FixKernel(absKsizeX);
				kernelY = FixKernel(absKsizeY);
				maxLength = Math.Max(mask.Width, mask.Height);
				// Both kernels must exceed the longer side for the global case, since the smaller
				// one is compared.
				if (Math.Min(kernelX, kernelY) > maxLength)
				{
					// グローバルマスク
					mask.Threshold(1d, false);
					return;
				}

				// The direct full-size erode is taken only when both sizes are below 8.
				int maxAbsKsize = Math.Max(absKsizeX, absKsizeY);
				if (maxAbsKsize < minKernel)
				{
					// 小さいカーネル
					InternalErode(mask, absKsizeX, absKsizeY, kernelX, kernelY);
					return;
				}

				int scale = InternalCalcScale(mask);

				int w = mask.Width;
				int h = mask.Height;
				int shrinkWidth = Math.Max(w / scale, 1);
				int shrinkHeight = Math.Max(h / scale, 1);
				int erodeKsizeX = absKsizeX / scale;
				int erodeKsizeY = absKsizeY / scale;
				int erodeKernelX = FixKernel(erodeKsizeX);
				int erodeKernelY = FixKernel(erodeKsizeY);
				int erodeAmendX = absKsizeX % scale;
				int erodeAmendY = absKsizeY % scale;
				int erodeAmendKernelX = FixKernel(erodeAmendX);
				int erodeAmendKernelY = FixKernel(erodeAmendY);
				mask.Resize(shrinkWidth, shrinkHeight, ResizeMode.Nearest);
				mask.Threshold(expandThresholdLevel, false);
				InternalErode(mask, erodeKsizeX, erodeKsizeY, erodeKernelX, erodeKernelY);
				mask.Resize(w, h, ResizeMode.Nearest);
				mask.Threshold(shrinkThresholdLevel, false);
				// The correction pass runs when either axis has a remainder kernel of at least 3.
				if (erodeAmendKernelX >= 3 || erodeAmendKernelY >= 3)
				{
					InternalErode(mask, absKsizeX, absKsizeY, erodeAmendKernelX, erodeAmendKernelY);
				}
				return;
			}
			else
			{
				// Sizes here are positive, and each axis gets kernel 2n+1.
				kernelX = FixKernel(morphologySizeX);
				kernelY = FixKernel(morphologySizeY);
				maxLength = Math.Max(mask.Width, mask.Height);
				if (Math.Min(kernelX, kernelY) > maxLength)
				{
					// グローバルマスク
					mask.Threshold(MinThresholdLevel - 0.1, false);
					return;
				}

				int maxKsize = Math.Max(morphologySizeX, morphologySizeY);
				if (maxKsize < minKernel)
				{
					// 小さいカーネル
					mask.Morphology(MorphologyType.Dilate, kernelX, kernelY, KernelShape.Rect, true);
					return;
				}

				int scale = InternalCalcScale(mask);

				int w = mask.Width;
				int h = mask.Height;
				int shrinkWidth = Math.Max(w / scale, 1);
				int shrinkHeight = Math.Max(h / scale, 1);
				int dilateKsizeX = morphologySizeX / scale;
				int dilateKsizeY = morphologySizeY / scale;
				int dilateKernelX = FixKernel(dilateKsizeX);
				int dilateKernelY = FixKernel(dilateKsizeY);
				int dilateAmendX = morphologySizeX % scale;
				int dilateAmendY = morphologySizeY % scale;
				int dilateAmendKernelX = FixKernel(dilateAmendX);
				int dilateAmendKernelY = FixKernel(dilateAmendY);
				mask.Resize(shrinkWidth, shrinkHeight, ResizeMode.Nearest);
				mask.Threshold(expandThresholdLevel, false);
				mask.Morphology(MorphologyType.Dilate, dilateKernelX, dilateKernelY, KernelShape.Rect, true);
				mask.Resize(w, h, ResizeMode.Nearest);
				mask.Threshold(shrinkThresholdLevel, false);
				if (dilateAmendKernelX >= 3 || dilateAmendKernelY >= 3)
				{
					mask.Morphology(MorphologyType.Dilate, dilateAmendKernelX, dilateAmendKernelY, KernelShape.Rect, true);
				}
				return;
			}
		}

		/// <summary>
		/// Pastes the mask onto a larger canvas of value 0, with minErode pixels on every side,
		/// then erodes it and copies the center back. Area beyond the image edges therefore counts
		/// as value 0 during the erode, so shapes touching the border shrink too. Callers pass a
		/// padding of at least half the kernel width.
		/// </summary>
		private static void InternalErode(IImage mask, int minErode, int kernel)
		{
			int imageWidth = mask.Width + minErode * 2;
			int imageHeight = mask.Height + minErode * 2;
			using (IImage enlargeImage = OpenCvImage.CreateGrayRectangle(imageWidth, imageHeight, 0))
			{
				enlargeImage.PasteImage(mask, minErode, minErode);
				enlargeImage.Morphology(MorphologyType.Erode, kernel, KernelShape.Rect, true);
				using (IImage croppedImage = enlargeImage.Crop(minErode, minErode, mask.Width, mask.Height))
				{
					mask.PasteImage(croppedImage, 0, 0);
				}
			}
		}

		/// <summary>
		/// Per-axis version of the padded erosion above, with separate padding and kernel for X and
		/// Y.
		/// </summary>
		private static void InternalErode(IImage mask, int minErodeX, int minErodeY, int kernelX, int kernelY)
		{
			int imageWidth = mask.Width + minErodeX * 2;
			int imageHeight = mask.Height + minErodeY * 2;
			using (IImage enlargeImage = OpenCvImage.CreateGrayRectangle(imageWidth, imageHeight, 0))
			{
				enlargeImage.PasteImage(mask, minErodeX, minErodeY);
				enlargeImage.Morphology(MorphologyType.Erode, kernelX, kernelY, KernelShape.Rect, true);
				using (IImage croppedImage = enlargeImage.Crop(minErodeX, minErodeY, mask.Width, mask.Height))
				{
					mask.PasteImage(croppedImage, 0, 0);
				}
			}
		}

		// カーネルのサイズ計算
		//--------------------------------------------------
		private static int FixKernel(int morphologySize)
		{
			// Clamps, then maps a size n to the odd kernel width 2n+1. For example, 0 gives 1, 3
			// gives 7 and 60000 gives 99999.
			return Math.Min(MaxMorphologySize, morphologySize) * 2 + 1;
		}

		// 縮小の計算
		//--------------------------------------------------
		private static int InternalCalcScale(IImage mask)
		{
			// Shrinks the mask by 8 with nearest resizing (for example, 800x600 becomes 100x75)
			// and takes the smallest side of any connected blob found. The scale is that value
			// capped at 8, or 8 when no blob is found, so thin shapes are shrunk less.
			const int minLength = 8;
			const int maxScale = 8;
			int preWidth = Math.Max(mask.Width / minLength, 1);
			int preHeight = Math.Max(mask.Height / minLength, 1);
			using (IImage preImage = mask.CreateResizedImage(preWidth, preHeight, ResizeMode.Nearest))
			{
				return Math.Min(
					preImage.GetConnectedComponetBlobs(0)
						.Select(x => Math.Min(x.Width, x.Height))
						.DefaultIfEmpty(int.MaxValue)
						.Min(),
					maxScale);
			}
		}

		// モルフォロジーサイズの再計算
		//--------------------------------------------------
		private static int FixMorphologySize(int morphologySize)
		{
			// Math.Abs throws OverflowException on int.MinValue, so that one value is moved up by
			// 1.
			if (morphologySize == int.MinValue)
				return morphologySize + 1;
			return morphologySize;
		}

		// モルフォロジーサイズの再計算
		//--------------------------------------------------
		private static int FixMinMorphologySize(int morphologySize)
		{
			// Clamps the size to the range -49999 to 49999; 0 stays 0.
			if (morphologySize <= 0)
				return Math.Max(morphologySize, -MaxMorphologySize);
			return Math.Min(morphologySize, MaxMorphologySize);
		}

		// マスク色取得
		//--------------------------------------------------
		public static Color GetColor(MaskColor maskColor)
		{
			switch (maskColor)
			{
				case MaskColor.Transpose:
					return Color.Transparent;
				case MaskColor.Black:
					return Color.Black;
				case MaskColor.White:
					return Color.White;
				default:
					// Any other enum value throws.
					throw new ArgumentOutOfRangeException(maskColor.ToString());
			}
		}
	}
}
