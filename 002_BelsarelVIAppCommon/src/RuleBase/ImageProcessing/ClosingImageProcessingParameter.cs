/*
 * Holds the editable settings for a closing step in the rule-based image-processing chain: an
 * overall kernel size, a kernel shape, a separate-kernels flag, and per-axis sizes X and Y. An
 * object is built either with fixed defaults from a step number, or by copying the five values
 * from a ClosingImageProcessing instance. Each property setter stores the new value first and then
 * raises UpdateRuleBaseParameterEventArgs with the base RuleBaseType and this object, so listeners
 * see the change after it is saved. The method tag passed to the base is always Closing.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class ClosingImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// Gives a new step a 3 by 3 rectangular kernel with separate kernels off. The fields are
        /// written directly rather than through the properties, so building the object raises no
        /// update notification.
        /// </summary>
        public
        ClosingImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Closing,
                  number )
        {
            _KernelSize = 3;
            _KernelShape = Core.Data.KernelShape.Rect;
            _IsSeparateKernels = false;
            _KernelSizeX = 3;
            _KernelSizeY = 3;
        }

        /// <summary>
        /// Copies the five kernel settings from an existing core closing object. A null source
        /// throws ArgumentNullException before any field is set.
        /// </summary>
        public
        ClosingImageProcessingParameter(
            int                       number,
            ClosingImageProcessing    closingImageProcessing )
            : base(
                  ImageProcessingMethod.Closing,
                  number )
        {
            if ( closingImageProcessing is null ) {
                throw new ArgumentNullException( nameof( closingImageProcessing ) );
            }

            _KernelSize       = closingImageProcessing.KernelSize;
            _KernelShape      = closingImageProcessing.KernelShape;
            _IsSeparateKernels = closingImageProcessing.IsSeparateKernels;
            _KernelSizeX      = closingImageProcessing.KernelSizeX;
            _KernelSizeY      = closingImageProcessing.KernelSizeY;
        }


        #region メンバ変数

        /// <summary>
        /// These backing fields carry no DataMember attribute themselves; data-contract
        /// serialization reads and writes them only through the attributed properties below.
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


        /// <summary>
        /// Every assignment notifies, even when the new value equals the old one. The field is
        /// updated before the call, so a handler that reads KernelSize sees the new value.
        /// </summary>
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
        /// The flag and all three sizes are stored independently. Setting this flag changes none of
        /// KernelSize, KernelSizeX or KernelSizeY.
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
