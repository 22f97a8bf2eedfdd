/*
 * Stores the kernel settings of a dilate step in the rule-based image-processing chain: an overall
 * kernel size, a kernel shape, a flag for separate kernels, and X and Y sizes. A new step gets a 3
 * by 3 rectangular kernel with the flag off, while the second constructor copies all five values
 * from a DilateImageProcessing object. The base constructor receives ImageProcessingMethod.Dilate
 * and the step number. After construction, every change goes through a property setter that saves
 * the value and then invokes UpdateRuleBaseParameterEventArgs with RuleBaseType and this, skipping
 * the call when no handler is attached.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class DilateImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// Writes the fields rather than the properties, so these defaults raise no update
        /// notification. Example: a new step numbered 2 reports KernelSize 3, KernelSizeX 3 and
        /// KernelSizeY 3.
        /// </summary>
        public
        DilateImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Dilate,
                  number )
        {
            _KernelSize = 3;
            _KernelShape = Core.Data.KernelShape.Rect;
            _IsSeparateKernels = false;
            _KernelSizeX = 3;
            _KernelSizeY = 3;
        }

        /// <summary>
        /// The null check runs first, so a null source throws ArgumentNullException and no object
        /// is produced.
        /// </summary>
        public
        DilateImageProcessingParameter(
            int                       number,
            DilateImageProcessing     dilateImageProcessing )
            : base(
                  ImageProcessingMethod.Dilate,
                  number )
        {
            if ( dilateImageProcessing is null ) {
                throw new ArgumentNullException( nameof( dilateImageProcessing ) );
            }

            _KernelSize = dilateImageProcessing.KernelSize;
            _KernelShape = dilateImageProcessing.KernelShape;
            _IsSeparateKernels = dilateImageProcessing.IsSeparateKernels;
            _KernelSizeX = dilateImageProcessing.KernelSizeX;
            _KernelSizeY = dilateImageProcessing.KernelSizeY;
        }


        #region メンバ変数

        /// <summary>
        /// These fields are not data members themselves; serialization reads and writes them
        /// through the attributed properties.
        /// </summary>
        private
        int          _KernelSize;

        private
        Core.Data.KernelShape _KernelShape;

        private
        bool         _IsSeparateKernels;

        private
        int          _KernelSizeX;

        private
        int          _KernelSizeY;
        #endregion


        #region プロパティ
        [System.Runtime.Serialization.DataMemberAttribute(Name = "kernelSize")]
        public
        int  KernelSize
        {
            get => _KernelSize;
            set {
                _KernelSize = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute(Name = "kernelShape")]
        public
        Core.Data.KernelShape KernelShape
        {
            get => _KernelShape;
            set {
                _KernelShape = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }


        /// <summary>
        /// Toggling this flag leaves KernelSize, KernelSizeX and KernelSizeY unchanged; all three
        /// stay stored whichever way it is set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "isSeparateKernels")]
        public
        bool  IsSeparateKernels
        {
            get => _IsSeparateKernels;
            set {
                _IsSeparateKernels = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute(Name = "kernelSizeX")]
        public
        int  KernelSizeX
        {
            get => _KernelSizeX;
            set {
                _KernelSizeX = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute(Name = "kernelSizeY")]
        public
        int  KernelSizeY
        {
            get => _KernelSizeY;
            set {
                _KernelSizeY = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }

        #endregion
    }
}
