using Belsarel.VI.Core.Data;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.Training
{
    /// <summary>
    /// 学習範囲クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public abstract class TrainingArea : ITrainingArea
    {
        /// <summary>
        /// 学習範囲種別
        /// </summary>
        [DataMember(Name = "trainingAreaType")]
        public TrainingAreaType TrainingAreaType { get; set; }

        /// <summary>
        /// 学習範囲クラスのコンストラクタ
        /// </summary>
        /// <param name="trainingAreaType">学習範囲種別</param>
        protected TrainingArea(TrainingAreaType trainingAreaType)
        {
            // The area type is set once by the subclass constructor and is serialized with the
            // data, so the concrete kind can be told apart after loading.
            this.TrainingAreaType = trainingAreaType;
        }

        /// <summary>
        /// データセット画像から学習（検査）領域を取得する
        /// <para>子クラスで実装すること</para>
        /// </summary>
        /// <param name="image">データセット画像</param>
        /// <returns>学習（検査）領域 リスト</returns>
        public abstract IReadOnlyList<IBoundingBox> GetROIs(IDatasetImage image);
    }
}
