/*
 * Wraps one comparison bounding box as an image-processing comparison result. Clone builds a new
 * instance around the box's own Clone. Dispose only flags the instance as disposed and leaves the
 * box alone.
 */
using System;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

public class ROIComparisonOutputData : IComparisonOutputData
{
      #region [Fields]

      private readonly ComparisonType comparisonType;
      private readonly ComparisonBoundingBox comparisonBoundingBox;
      private bool disposed;

      #endregion

      #region [Properties]

      public ComparisonType ComparisonType => comparisonType;
      public ComparisonBoundingBox ComparisonBoundingBox => comparisonBoundingBox;

      #endregion

      #region [Constructors]

      public ROIComparisonOutputData(ComparisonBoundingBox comparisonBoundingBox)
      {
            this.comparisonBoundingBox = comparisonBoundingBox;
      }

      #endregion

      #region [Methods]
      
      /// <summary>
      /// The copy is built from the bounding box alone, through its constructor, so it holds the
      /// box's Clone and not the same box reference.
      /// </summary>
      public IImageProcessingOutput Clone() => 
            new ROIComparisonOutputData(ComparisonBoundingBox.Clone());

      /// <summary>
      /// A repeat call returns at once. Whether disposing is true or false, nothing is released
      /// here, so the bounding box stays usable by anyone holding it.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
            if (disposed)
                  return;

            disposed = true;
      }

      public void Dispose()
      {
            Dispose(true);
            GC.SuppressFinalize(this);
      }
      
      #endregion

}
