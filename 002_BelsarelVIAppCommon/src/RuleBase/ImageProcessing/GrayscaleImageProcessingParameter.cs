/*
 * Holds the grayscale conversion type for a grayscale step in the image-processing chain. The type
 * starts as GrayscaleType.Standard or is taken from a GrayscaleImageProcessing instance. Setting
 * GrayscaleType stores the value and then raises UpdateRuleBaseParameterEventArgs with the base
 * RuleBaseType and this object.
 */
using System;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class GrayscaleImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// The default is written to the field directly, so building the object raises no update
        /// notification.
        /// </summary>
        public
        GrayscaleImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Grayscale,
                  number )
        {
            _GrayscaleType = Core.Data.GrayscaleType.Standard;
        }

        public
        GrayscaleImageProcessingParameter(
            int                       number,
            GrayscaleImageProcessing  grayscaleImageProcessing )
            : base(
                  ImageProcessingMethod.Grayscale,
                  number )
        {
            // A null source throws ArgumentNullException before anything is copied.
            if ( grayscaleImageProcessing is null ) {
                throw new ArgumentNullException( nameof( grayscaleImageProcessing ) );
            }

            _GrayscaleType = grayscaleImageProcessing.GrayscaleType;
        }


        #region メンバ変数

        private
        GrayscaleType          _GrayscaleType;

        #endregion

        #region プロパティ

        /// <summary>
        /// Any enum value is stored and reported, including one that matches no named member.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "grayscaleType")]
        public
        GrayscaleType  GrayscaleType
        {
            get => _GrayscaleType;
            set {
                _GrayscaleType = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }

        #endregion
    }
}
