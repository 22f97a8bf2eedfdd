using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.Training;

/// <summary>
/// Represents the additional information for defining a free area for comparing the current ROIs with images.
/// </summary>
[DataContract]
[Serializable]
public class FreeTrainingArea : TrainingArea
{
    /// <summary>
    /// If check true, the process uses the following bounding boxes for regions of interest.
    /// </summary>
    [DataMember(Name = "isFixed")]
    public bool IsFixed { get; set; }

    /// <summary>
    /// The bounding boxes for verifying the predictions.
    /// </summary>
    [DataMember(Name = "boundingBoxes")]
    private List<IBoundingBox> _BoundingBoxes;

    /// <summary>
    /// The bounding boxes for the specified image for verifying the predictions.<br></br>
    /// The key equals the file name of images.
    /// </summary>
    [DataMember(Name = "imageBoundingBoxes")]
    private Dictionary<string, List<IBoundingBox>> _ImageBoundingBoxes;

    /// <summary>
    /// Initializes a new instance of the FreeTrainingArea class with the specified properties.
    /// </summary>
    /// <param name="isFixed">If check true, the process uses the following bounding boxes for regions of interest.</param>
    /// <param name="boundingBoxes">The bounding boxes for verifying the predictions.</param>
    /// <param name="imageBoundingBoxes">The bounding boxes for the specified image for verifying the predictions. The key equals the file name of images.</param>
    public FreeTrainingArea(bool isFixed, List<IBoundingBox> boundingBoxes, Dictionary<string, List<IBoundingBox>> imageBoundingBoxes)
        : base(TrainingAreaType.FreeArea)
    {
        this.IsFixed = isFixed;
        this._BoundingBoxes = boundingBoxes;
        this._ImageBoundingBoxes = imageBoundingBoxes;
    }

    /// <summary>
    /// The bounding boxes for verifying the predictions.
    /// </summary>
    [IgnoreDataMember]
    public IReadOnlyList<IBoundingBox> BoundingBoxes
    {
        get { return this._BoundingBoxes; }
        // The setter copies, but the getter returns the stored list, so casting back allows
        // modification.
        set { this._BoundingBoxes = value.ToList(); }
    }

    /// <summary>
    /// The bounding boxes for the specified image for verifying the predictions.<br></br>
    /// The key equals the file name of images.
    /// </summary>
    [IgnoreDataMember]
    public IReadOnlyDictionary<string, List<IBoundingBox>> ImageBoundingBoxes
    {
        // Both accessors copy the dictionary and its lists, so edits to a returned dictionary
        // never change stored state.
        get { return this._ImageBoundingBoxes.ToDictionary(a => a.Key, a => a.Value.ToList()); }
        set { this._ImageBoundingBoxes = value.ToDictionary(a => a.Key, a => a.Value.ToList()); }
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

        // With IsFixed, the shared boxes apply to every image and per-image entries are ignored.
        if (this.IsFixed)
        {
            return this._BoundingBoxes;
        }

        // A missing file name, or an empty list below, falls back to the image's own ROIs.
        if (!this._ImageBoundingBoxes.TryGetValue(image.FileName, out var rois))
        {
            return image.ROIs;
        }

        if (!rois.Any())
        {
            return image.ROIs;
        }

        IReadOnlyList<IBoundingBox> roiArray = rois;

        return roiArray;
    }

    /// <summary>
    /// Update the bounding boxes for the predictions.
    /// </summary>
    /// <param name="boundingBoxes">The bounding boxes for the predictions.</param>
    public void UpdateBoundingBoxes(List<IBoundingBox> boundingBoxes)
    {
        // Stores the given list itself, so later changes by the caller show through.
        this._BoundingBoxes = boundingBoxes;
    }

    /// <summary>
    /// Update the bounding boxes for the predictions of the specified image.
    /// </summary>
    /// <param name="boundingBoxes">The bounding boxes for the predictions.</param>
    /// <param name="fileName">The file name of the put boundinng boxes.</param>
    public void UpdateImageBoundingBoxes(List<IBoundingBox> boundingBoxes, string fileName)
    {
        // Replaces any existing entry for the file name; an empty list makes GetROIs fall back to
        // the image's ROIs.
        this._ImageBoundingBoxes[fileName] = boundingBoxes;
    }
}
