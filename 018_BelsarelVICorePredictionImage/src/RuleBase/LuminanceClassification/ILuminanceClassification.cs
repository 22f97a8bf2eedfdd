/*
 * Contract for classifiers that add a class score to a shared histogram container.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

public interface ILuminanceClassification
{
    string ClassName { get; }

    void Process(IImage image, ClassifierHistogram classifierHistogram, IImage maskImage = null);
}
