/*
 * Pairs a source image with its processed result and can bring the result back to the source's
 * width, height and channel count by changing it in place. Cloning copies only the processed image
 * and shares the source reference, and disposal releases only the processed image.
 */
using System;
using Belsarel.VI.Core.Data;
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{ 
    public class ImageProcessingOutputData : IRuleBaseOutputData, IImageProcessingOutput, IDisposable
    {
        private RuleBaseType ruleBaseType;
        private IImage inputImage;

        public RuleBaseType RuleBaseType => ruleBaseType;

        public IImage InputImage { get => inputImage; set { inputImage = value; } }
        private IImage image;
        public IImage Image => image;
        public ImageProcessingOutputData(IImage inputImage, IImage image)
        {
            ruleBaseType = RuleBaseType.ImageProcessing;
            this.inputImage = inputImage;
            this.image = image;
        }

        private bool IsSameSize()
        {
            return image.Width == inputImage.Width && image.Height == inputImage.Height;
        }

        public void RevertSize()
        {
            if (!IsSameSize())
            {
                // Only the processed image is resized; the source image only supplies the target
                // size.
                image.Resize(inputImage.Width, inputImage.Height, ResizeMode.None);
            }
        }

        private bool IsSameChannel()
        {
            return image.ChannelNum == inputImage.ChannelNum;
        }

        public void RevertChannels()
        {
            if (!IsSameChannel())
            {
                // Converts to the source's channel count, so a three-channel result of a
                // one-channel source becomes one-channel.
                image.ConvertChannel(inputImage.ChannelNum);
            }
        }

        public IImageProcessingOutput Clone()
        {
            // A null processed image stays null in the clone.
            return new ImageProcessingOutputData(inputImage, image?.Clone());
        }

        #region IDisposable
        private bool disposed = false;


        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // The source image is never disposed here.
                image?.Dispose();
                image = null!;
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
