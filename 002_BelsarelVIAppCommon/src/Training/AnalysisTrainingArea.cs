using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.Training;

/// <summary>
/// Represents the additional information for defining a analysis area for comparing the current ROIs with images.
/// </summary>
[DataContract]
[Serializable]
public class AnalysisTrainingArea : TrainingArea
{
    /// <summary>
    /// Initializes a new instance of the AnalysisTrainingArea class.
    /// </summary>
    public AnalysisTrainingArea()
        : base(TrainingAreaType.AnalysisArea)
    {
    }

    /// <summary>
    /// Gets regions of interest or free regions from the parsed image.
    /// </summary>
    /// <param name="image">The <see cref="IDatasetImage"/>, otherwise, <c>null</c>.</param>
    /// <returns>The regions of interest.</returns>
    public override IReadOnlyList<IBoundingBox> GetROIs(IDatasetImage image)
    {
        // Check
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }

        // Analysis areas always use the image's own ROIs, with no override.
        return image.ROIs;
    }
}
