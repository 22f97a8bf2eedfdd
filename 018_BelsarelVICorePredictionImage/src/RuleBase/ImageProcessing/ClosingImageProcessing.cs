/*
 * Runs a morphological closing on an image in place with a kernel shape and either one kernel size
 * or separate X and Y sizes. The constructor that is used sets IsSeparateKernels, and Process
 * reads that flag to pick the matching Morphology overload, so the flag and the filled size fields
 * must agree. Failures are logged and rethrown unchanged.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class ClosingImageProcessing : IImageProcessing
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
        /// Decides which size fields Process reads; each constructor leaves the other sizes at 0,
        /// so switching this flag through its setter also requires setting the matching size fields
        /// first.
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
        /// Single-size form: KernelSizeX and KernelSizeY keep their default of 0 and are ignored
        /// while the flag is false.
        /// </summary>
        public ClosingImageProcessing(int kernelSize, KernelShape kernelShape)
        {
            _KernelSize = kernelSize;
            _KernelShape = kernelShape;
            _IsSeparateKernels = false;
        }

        /// <summary>
        /// Separate-size form: KernelSize keeps its default of 0 and is ignored while the flag is
        /// true; for example (5, 3, shape) closes with KernelSizeX 5 and KernelSizeY 3.
        /// </summary>
        public ClosingImageProcessing(int kernelSizeX, int kernelSizeY, KernelShape kernelShape)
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
                    image.Morphology(MorphologyType.Closing, KernelSizeX, KernelSizeY, KernelShape);
                }
                else
                {
                    image.Morphology(MorphologyType.Closing, KernelSize, KernelShape);
                }

            }
            catch (Exception ex)
            {
                // The same message is logged for both overloads, and the bare throw keeps the
                // original exception.
                Logging.LogManager.Logger.Error("Failed to run a Closing image process.", ex);

                throw;
            }
        }
    }
}
