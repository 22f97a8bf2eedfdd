/*
 * Holds the kernel size and sigma for a Gaussian step in the image-processing chain. The defaults
 * are a size of 3 and a sigma of 1.0. The other constructor copies both values from a
 * GaussianImageProcessing instance after a null check. Each setter stores its value and then
 * raises UpdateRuleBaseParameterEventArgs with the base RuleBaseType and this object.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class GaussianImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// The defaults go straight into the fields, so no notification fires during construction.
        /// </summary>
        public
        GaussianImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Gaussian,
                  number )
        {
            _KernelSize = 3;
            _Sigma = 1.0;
        }

        public
        GaussianImageProcessingParameter(
            int                       number,
            GaussianImageProcessing   gaussianImageProcessing )
            : base(
                  ImageProcessingMethod.Gaussian,
                  number )
        {
            if ( gaussianImageProcessing is null ) {
                throw new ArgumentNullException( nameof( gaussianImageProcessing ) );
            }

            _KernelSize = gaussianImageProcessing.KernelSize;
            _Sigma = gaussianImageProcessing.Sigma;
        }


        #region メンバ変数

        private
        int          _KernelSize;

        private
        double       _Sigma;

        #endregion


        #region プロパティ
        /// <summary>
        /// No range or odd-size check is made here; any int is stored and reported.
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


        /// <summary>
        /// Sigma changes independently of KernelSize. Each assignment notifies on its own, so
        /// setting both raises two notifications.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "sigma")]
        public
        double  Sigma
        {
            get => _Sigma;
            set {
                _Sigma = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }

        #endregion
    }
}
