/*
 * Holds the single Gamma setting for a gamma step in the image-processing chain. The value
 * defaults to 2.0 or is copied from a GammaImageProcessing instance. Setting Gamma stores the new
 * value and then raises UpdateRuleBaseParameterEventArgs with the base RuleBaseType and this
 * object.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class GammaImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// The default is written to the field directly, so no update notification fires during
        /// construction.
        /// </summary>
        public
        GammaImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Gamma,
                  number )
        {
            _Gamma = 2.0;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source before copying its Gamma.
        /// </summary>
        public
        GammaImageProcessingParameter(
            int                       number,
            GammaImageProcessing      gammaImageProcessing )
            : base(
                  ImageProcessingMethod.Gamma,
                  number )
        {
            if ( gammaImageProcessing is null ) {
                throw new ArgumentNullException( nameof( gammaImageProcessing ) );
            }

            _Gamma = gammaImageProcessing.Gamma;
        }


        #region メンバ変数

        private
        double          _Gamma;

        #endregion


        #region プロパティ
        /// <summary>
        /// Any double is accepted here, including zero, negative values or NaN. Each assignment
        /// raises the update notification.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "gamma")]
        public
        double  Gamma
        {
            get => _Gamma;
            set {
                _Gamma = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }

        #endregion
    }
}
