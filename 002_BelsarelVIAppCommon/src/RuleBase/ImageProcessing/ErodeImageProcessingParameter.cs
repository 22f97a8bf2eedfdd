/*
 * Keeps the kernel configuration for an erode step in the rule-based image-processing chain. It
 * holds five values: KernelSize, KernelShape, IsSeparateKernels, KernelSizeX and KernelSizeY. They
 * are either set to a 3 by 3 rectangle with separate kernels off, or copied from an
 * ErodeImageProcessing object, and the base is always told the method is Erode. Later edits go
 * through the property setters. Each setter writes its field and then raises
 * UpdateRuleBaseParameterEventArgs with the base RuleBaseType and this object when a handler is
 * attached.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class ErodeImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// The defaults are assigned to the fields directly, so constructing the object raises no
        /// notification. Data-contract deserialization does not run this constructor, so these
        /// defaults do not apply to deserialized objects.
        /// </summary>
        public
        ErodeImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Erode,
                  number )
        {
            _KernelSize = 3;
            _KernelShape = Core.Data.KernelShape.Rect;
            _IsSeparateKernels = false;
            _KernelSizeX = 3;
            _KernelSizeY = 3;
        }

        /// <summary>
        /// A null source throws ArgumentNullException. Otherwise each of the five values is copied
        /// once, in the same order the default constructor sets them.
        /// </summary>
        public
        ErodeImageProcessingParameter(
            int                       number,
            ErodeImageProcessing      erodeImageProcessing )
            : base(
                  ImageProcessingMethod.Erode,
                  number )
        {
            if ( erodeImageProcessing is null ) {
                throw new ArgumentNullException( nameof( erodeImageProcessing ) );
            }

            _KernelSize = erodeImageProcessing.KernelSize;
            _KernelShape = erodeImageProcessing.KernelShape;
            _IsSeparateKernels = erodeImageProcessing.IsSeparateKernels;
            _KernelSizeX = erodeImageProcessing.KernelSizeX;
            _KernelSizeY = erodeImageProcessing.KernelSizeY;
        }


        #region メンバ変数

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
        /// There is no range check: zero, negative or even sizes are stored and reported as given.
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


        /// <summary>
        /// Setting X and then Y raises two separate notifications. A handler that runs after the
        /// first one sees the new X alongside the old Y.
        /// </summary>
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
