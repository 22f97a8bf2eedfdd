/*
 * Processing parameters for the barcode reader task kind. They carry only the task type, which the
 * constructor fixes to BarcodeReader and which is written under the data member name "taskType".
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// バーコードリーダー種別の処理パラメータークラスです。
    /// </summary>
    [DataContract]
    public class BarcodeReaderProcessingParameters : IProcessingParameters
    {
        #region プロパティ

        /// <inheritdoc/>
        [DataMember(Name = "taskType")]
        public TaskType TaskType { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// バーコードリーダー種別の処理パラメータークラスを初期化します。
        /// </summary>
        public BarcodeReaderProcessingParameters()
            : base()
        {
            // TaskType has a private setter, so outside of deserialization only this constructor
            // can give it a value.
            TaskType = TaskType.BarcodeReader;
        }
        #endregion
    }
}
