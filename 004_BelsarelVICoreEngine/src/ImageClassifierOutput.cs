/*
 * Holds one image's class scores and keeps the top class name and score in step with them whenever
 * Scores is assigned. Clone shares the score dictionary and the input image but deep-copies the
 * optional explanation map. Dispose frees that map once, after the base cleanup has run.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像分类器的输出。
    /// </summary>
    public class ImageClassifierOutput : ImagePredictorOutput, IImageClassifierOutput
    {
        private IReadOnlyDictionary<string, double> _Scores;
        private string _BestClassName;
        private double _BestClassScore = 0;
        private IImage? _BestClassExplainableMap = null;


        /// <summary>
        /// 图像分类的详细评分，例如物体表面缺陷数据。
        /// </summary>
        public IReadOnlyDictionary<string, double> Scores
        {
            get => _Scores;
            set
            {
                _Scores = value;
                // A null or empty dictionary leaves the previous best name and score unchanged.
                // The strict > keeps the first maximum in enumeration order on ties: {a: 0.2, b:
                // 0.7, c: 0.7} gives b and 0.7.
                if (Scores is not null && Scores.Count > 0)
                {
                    double bestScore = Scores.First().Value;
                    string bestClass = Scores.First().Key;
                    foreach (var kvp in Scores)
                    {
                        if (kvp.Value > bestScore)
                        {
                            bestScore = kvp.Value;
                            bestClass = kvp.Key;
                        }
                    }
                    BestClassName = bestClass;
                    BestClassScore = bestScore;
                }
            }
        }

        /// <summary>
        /// 图像分类的最佳类名。
        /// </summary>
        public string BestClassName { get => _BestClassName; private set => _BestClassName = value; }

        /// <summary>
        /// 图像分类的最佳类分数。
        /// </summary>
        public double BestClassScore { get => _BestClassScore; private set => _BestClassScore = value; }

        /// <summary>
        /// 图像分类的解释性图像，用于表示图像分类的详细评分。
        /// </summary>
        public IImage? BestClassExplainableMap { get => _BestClassExplainableMap; set => _BestClassExplainableMap = value; }

        public ImageClassifierOutput() : base(ImagePredictorType.Classification)
        {
        }

        public override IImageProcessingOutput Clone()
        {
            return new ImageClassifierOutput()
            {
                InputImage = this.InputImage,
                Scores = this.Scores,
                BestClassName = this.BestClassName,
                BestClassScore = this.BestClassScore,
                BestClassExplainableMap = this.BestClassExplainableMap?.Clone()
            };
        }


        /// <summary>
        /// Guards against disposing the explanation map twice; base.Dispose still runs on every
        /// call.
        /// </summary>
        bool disposed = false;
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed)
            {

                BestClassExplainableMap?.Dispose();
                disposed = true;
            }
        }
    }
}
