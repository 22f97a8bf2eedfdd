/*
 * Internal processing parameters for the classification task kind. They carry only the task type,
 * which the constructor fixes to Classification and which is serialized as "taskType".
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 分類モデル種別の処理パラメータークラスです。
    /// </summary>
    [DataContract]
    internal class ClassificationProcessingParameters
        : IProcessingParameters
    {
        #region プロパティ

        /// <inheritdoc/>
        [DataMember(Name = "taskType")]
        public TaskType TaskType { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 分類モデル種別の処理パラメータークラスを初期化します。
        /// </summary>
        public ClassificationProcessingParameters()
            : base()
        {
            // The private setter leaves this constructor as the only code path here that assigns
            // TaskType.
            TaskType = TaskType.Classification;
        }
        #endregion
    }
}
