/*
 * A serializable score map step that runs a Sobel filter on the score map. It uses the derivative
 * orders and kernel size it stores, and the optional second image is ignored.
 */
using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;


namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing
{
    #region クラス
    [Serializable]
    [DataContract]
    public class SobelScoreMapProcessing : IScoreMapProcessing
    {
        #region プロパティ
        private int _XOrder;
        private int _YOrder;
        private int _KernelSize;

        /// <summary>
        /// X方向の微分オーダー
        /// </summary>
        [DataMember(Name = "xOrder")]
        public int XOrder
        {
            get
            {
                return this._XOrder;
            }
            set
            {
                this._XOrder = value;
            }
        }


        /// <summary>
        /// Y方向の微分オーダー
        /// </summary>
        [DataMember(Name = "yOrder")]
        public int YOrder
        {
            get
            {
                return this._YOrder;
            }
            set
            {
                this._YOrder = value;
            }
        }


        /// <summary>
        /// カーネルサイズ
        /// </summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get
            {
                return this._KernelSize;
            }
            set
            {
                this._KernelSize = value;
            }
        }
        #endregion
        

        #region コンストラクタ
        /// <summary>
        /// The values are stored without checks and go straight to SobelFilter. Whether an order or
        /// kernel size is accepted is left to that call.
        /// </summary>
        public SobelScoreMapProcessing(int xOrder, int yOrder, int kernelSize)
        {
            this._XOrder = xOrder;
            this._YOrder = yOrder;
            this._KernelSize = kernelSize;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// The image argument is optional and unused, so only the score map matters. The filter is
        /// applied through scoreMap itself and nothing is returned.
        /// </summary>
        public void Process(IImage scoreMap, IImage image = null)
        {
            #region 引数チェック
            if (scoreMap == null)
            {
                throw new ArgumentNullException();
            }
            #endregion

            #region 処理
            try
            {
                // Any exception from the filter is logged and then rethrown unchanged.
                scoreMap.SobelFilter(this.XOrder, this.YOrder, this.KernelSize);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("エラー発生", ex);
                throw;
            }
            #endregion
        }

        
        #endregion
    }

    #endregion
}
