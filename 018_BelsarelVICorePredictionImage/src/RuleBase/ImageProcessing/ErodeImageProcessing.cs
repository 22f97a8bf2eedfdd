/*
 * Erodes an image in place with a kernel shape and either one kernel size or separate X and Y
 * sizes. The constructor chosen sets IsSeparateKernels, and Process branches on that flag to call
 * the matching Morphology overload, so the flag and the filled size fields have to agree. Failures
 * are logged and rethrown unchanged.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class ErodeImageProcessing : IImageProcessing
    {
        private int _KernelSize;
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get => _KernelSize;
            set => _KernelSize = value;
        }

        private KernelShape _KernelShape;
        [DataMember(Name = "kernelShape")]
        public KernelShape KernelShape
        {
            get => _KernelShape;
            set => _KernelShape = value;
        }

        /// <summary>
        /// Decides whether Process reads KernelSize or the X/Y pair; each constructor leaves the
        /// other sizes at 0, so flipping this flag via the setter also requires setting the
        /// matching sizes.
        /// </summary>
        private bool _IsSeparateKernels;
        [DataMember(Name = "isSeparateKernels")]
        public bool IsSeparateKernels
        {
            get => _IsSeparateKernels;
            set => _IsSeparateKernels = value;
        }

        private int _KernelSizeX;
        [DataMember(Name = "kernelSizeX")]
        public int KernelSizeX
        {
            get => _KernelSizeX;
            set => _KernelSizeX = value;
        }

        private int _KernelSizeY;
        [DataMember(Name = "kernelSizeY")]
        public int KernelSizeY
        {
            get => _KernelSizeY;
            set => _KernelSizeY = value;
        }

        /// <summary>
        /// Single-size form: the X and Y sizes keep their default of 0 and are ignored while the
        /// flag is false.
        /// </summary>
        public ErodeImageProcessing(int kernelSize, KernelShape kernelShape)
        {
            _KernelSize = kernelSize;
            _KernelShape = kernelShape;
            _IsSeparateKernels = false;
        }

        /// <summary>
        /// Separate-size form: KernelSize keeps 0 and is ignored while the flag is true; for
        /// example (3, 9, shape) erodes with KernelSizeX 3 and KernelSizeY 9.
        /// </summary>
        public ErodeImageProcessing(int kernelSizeX, int kernelSizeY, KernelShape kernelShape)
        {
            _KernelSizeX = kernelSizeX;
            _KernelSizeY = kernelSizeY;
            _KernelShape = kernelShape;
            _IsSeparateKernels = true;
        }

        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                // The flag is read at call time, so a deserialized instance follows whatever value
                // was stored for it.
                if (IsSeparateKernels)
                {
                    image.Morphology(MorphologyType.Erode, KernelSizeX, KernelSizeY, KernelShape);
                }
                else
                {
                    image.Morphology(MorphologyType.Erode, KernelSize, KernelShape);
                }
            }
            catch (Exception ex)
            {
                // Both overloads share one log message, and the bare throw keeps the original
                // exception for the caller.
                Logging.LogManager.Logger.Error("Failed to run a Erode image process.", ex);

                throw;
            }
        }
    }
}
