/*
 * Holds the single kernel size of a Laplacian score map processing step as a serializable
 * parameter object. The size starts at 3 or is copied from a LaplacianScoreMapProcessing. Each
 * write through the property calls the base class's UpdateRuleBaseParameterEventArgs handler with
 * this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.App.Common.Resources;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class LaplacianScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>ラプラシアンに使用するカーネルサイズ</summary>
        private int _KernelSize;

        #endregion

        #region プロパティ定義

        /// <summary>ラプラシアンに使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // The value is stored before the handler is called, and it is not checked, so even
                // or negative sizes are kept.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public LaplacianScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Laplacian, number)
        {
            // The field is set directly, so construction raises no notification.
            this._KernelSize = 3;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="laplacianScoreMapProcessing">保存等を行うラプラシアン</param>
        public LaplacianScoreMapProcessingParameter(int number, LaplacianScoreMapProcessing laplacianScoreMapProcessing) : base(ScoreMapProcessingMethod.Laplacian, number)
        {
            // A null source throws before the field is written.
            if (laplacianScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(laplacianScoreMapProcessing));

            // The size is copied unchanged, without notification.
            this._KernelSize = laplacianScoreMapProcessing.KernelSize;
        }

        #endregion
    }
}
