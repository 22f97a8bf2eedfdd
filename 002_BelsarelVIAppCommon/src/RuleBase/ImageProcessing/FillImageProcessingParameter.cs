/*
 * Holds the area limits for a fill step in the rule-based image-processing chain. The limits are
 * either set by default from a step number or copied from a FillImageProcessing instance. Setting
 * MinArea or MaxArea stores the value and then raises UpdateRuleBaseParameterEventArgs with the
 * base RuleBaseType and this object.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class FillImageProcessingParameter
        : ImageProcessingParameter
    {
        /// <summary>
        /// Starts MinArea at 0. The fields are assigned directly, so constructing the object raises
        /// no update notification.
        /// </summary>
        public
        FillImageProcessingParameter( int number )
            : base(
                  ImageProcessingMethod.Fill,
                  number )
        {
            _MinArea = 0;
            _MaxArea = int.MinValue;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null source. Otherwise both limits are copied as
        /// given, with no ordering check between them.
        /// </summary>
        public
        FillImageProcessingParameter(
            int                       number,
            FillImageProcessing       fillImageProcessing )
            : base(
                  ImageProcessingMethod.Fill,
                  number )
        {
            if ( fillImageProcessing is null ) {
                throw new ArgumentNullException( nameof( fillImageProcessing ) );
            }

            _MinArea = fillImageProcessing.MinArea;
            _MaxArea = fillImageProcessing.MaxArea;
        }


        #region メンバ変数

        private
        int          _MinArea;

        private
        int          _MaxArea;

        #endregion


        #region プロパティ

        /// <summary>
        /// Notifies after every assignment, including one that repeats the current value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "minArea")]
        public
        int  MinArea
        {
            get => _MinArea;
            set {
                _MinArea = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute(Name = "maxArea")]
        public
        int  MaxArea
        {
            get => _MaxArea;
            set {
                _MaxArea = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(
                    this,
                    new UpdateRuleBaseParameterEventArgs( RuleBaseType, this ) );
            }
        }

        #endregion
    }
}
