/*
 * Runs the crop and mask steps over each input buffer and returns a new list of processed buffers,
 * with duplicate bounding boxes removed. For each input, the crop processor may return a list of
 * buffers; when it is absent or returns null, the input alone is used. The mask processor, if set,
 * then makes new buffers from those, after which the crop outputs are disposed. With neither
 * processor set, each input is cloned. On failure, buffers created so far are disposed and the
 * error is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;


namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    // -------------------------------------------------------------------------
	public class Preprocessor
	{
		// フィールド
		//--------------------------------------------------
		private IMaskProcessor m_MaskProcessor;
		private ICropProcessor m_CropProcessor;

		// プロパティ
		//--------------------------------------------------
		public IMaskProcessor MaskProcessor
		{
			get { return m_MaskProcessor; }
			set { m_MaskProcessor = value; }
		}

		public ICropProcessor CropProcessor
		{
			get { return m_CropProcessor; }
			set { m_CropProcessor = value; }
		}

		// コンストラクタ
		//--------------------------------------------------
		public Preprocessor(IMaskProcessor maskProcessor, ICropProcessor cropProcessor)
		{
			this.MaskProcessor = maskProcessor;
			this.CropProcessor = cropProcessor;
		}

		// 前処理
		//--------------------------------------------------
		public List<ProcessingImageBuffer> PreprocessImage(IImage originalImage, IReadOnlyList<ProcessingImageBuffer> imageBuffers)
		{
			if (imageBuffers == null)
				throw new ArgumentNullException("imageBuffers");

			List<ProcessingImageBuffer> preprocessedImages = new List<ProcessingImageBuffer>();
			try
			{
				foreach (ProcessingImageBuffer imageBuffer in imageBuffers)
				{
					if (MaskProcessor == null && CropProcessor == null)
					{
						// マスカーもクロッパーもなければ、元画像をそのまま利用する。
						preprocessedImages.Add(imageBuffer.Clone());
						continue;
					}

					IList<ProcessingImageBuffer> cropImageBuffers = null;
					IReadOnlyList<ProcessingImageBuffer> maskedImageBuffers = null;
					IList<ProcessingImageBuffer> processingImageBuffers = null;
					try
					{
						// クロップ
						string cropProfilerID = Profiler.GenerateID("PreprocessImage::CropProcess");
						{
							Profiler.Start(cropProfilerID);

							// A missing CropProcessor, or a null result from it, falls back to the
							// input buffer itself.
							cropImageBuffers = CropProcessor?.Process(originalImage, imageBuffer);
							processingImageBuffers = cropImageBuffers;
							if (processingImageBuffers == null)
							{
								processingImageBuffers = new List<ProcessingImageBuffer>()
								{
									imageBuffer
								};
							}

							Profiler.End(cropProfilerID);
						}

						// マスク加工
						// 前処理をする時は、既存の画像をDisposeせずに新規の画像を生成する。
						// ※一覧に既存の画像を含めて返却する。
						string maskProfilerID = Profiler.GenerateID("PreprocessImage::MaskProcess");
						{
							Profiler.Start(maskProfilerID);

							if (MaskProcessor != null)
							{
								maskedImageBuffers = processingImageBuffers
									.Select(ImageBuffer => PreprocessImage(ImageBuffer))
									.ToList();
								preprocessedImages.AddRange(maskedImageBuffers);
								// Only buffers made by cropping are disposed after masking. The
								// caller's input is kept because cropImageBuffers is null whenever
								// the input itself was used.
								if (cropImageBuffers != null)
								{
									foreach (ProcessingImageBuffer buffer in processingImageBuffers)
									{
										buffer?.Dispose();
									}
								}
							}
							else
							{
								// Without a mask processor, the buffers themselves go into the
								// result and are marked unmasked. When there was no crop, this
								// includes the caller's input buffer.
								foreach (ProcessingImageBuffer buffer in processingImageBuffers)
								{
									buffer.IsMasked = false;
								}
								preprocessedImages.AddRange(processingImageBuffers);
							}

							Profiler.End(maskProfilerID);
						}
					}
					catch (Exception ex)
					{
						LogManager.Logger.Error("処理中にエラーが発生しました。", ex, false);

						// Disposes what this input's processing created, then rethrows; buffers
						// from earlier inputs are handled by the outer catch.
						if (maskedImageBuffers != null)
						{
							foreach (ProcessingImageBuffer buffer in maskedImageBuffers)
							{
								buffer?.Dispose();
							}
						}
						if (cropImageBuffers != null)
						{
							foreach (ProcessingImageBuffer buffer in cropImageBuffers)
							{
								buffer?.Dispose();
							}
						}
						throw;
					}
				}

				// 重複する画像を削除する。
				var grouped = preprocessedImages
					.GroupBy(a => (a.BoundingBox.Angle, a.BoundingBox.X, a.BoundingBox.Y, a.BoundingBox.Width, a.BoundingBox.Height));
				// Buffers with equal angle, X, Y, width and height count as duplicates. The first
				// in list order is kept and the rest are disposed, so two crops that yield the
				// same box leave one buffer.
				List<ProcessingImageBuffer> imageBufferList = new List<ProcessingImageBuffer>();
				foreach (var group in grouped)
				{
					imageBufferList.Add(group.First());
					foreach (var buffer in group.Skip(1))
					{
						buffer?.Dispose();
					}
				}
				return imageBufferList;
			}
			catch (Exception ex)
			{
				LogManager.Logger.Error("前処理中にエラーが発生しました。", ex, false);
				// Disposes every buffer collected so far, including those from earlier inputs.
				foreach (ProcessingImageBuffer buffer in preprocessedImages)
				{
					buffer.Dispose();
				}
				throw;
			}
		}

		/// <summary>
		/// Called only when MaskProcessor is set.
		/// </summary>
		private ProcessingImageBuffer PreprocessImage(ProcessingImageBuffer imageBuffer)
		{
			return MaskProcessor.Process(imageBuffer);
		}
	}
}
