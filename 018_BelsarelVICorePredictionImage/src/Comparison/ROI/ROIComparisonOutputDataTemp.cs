/*
 * Holds a list of comparison image bounding boxes as a comparison result and owns that list. Clone
 * wraps the list's Clone in a new instance. Disposing this object disposes the list, so anything
 * read through ComparisonImageBoundingBoxList should not be used after Dispose.
 */
using System;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

public class ROIComparisonOutputDataTemp : IComparisonOutputData
{
      #region [Fields]

      private readonly ComparisonType comparisonType;
      private readonly ComparisonImageBoundingBoxList comparisonImageBoundingBoxList;
      private bool disposed;

      #endregion

      #region [Properties]

      public ComparisonType ComparisonType => comparisonType;
      public ComparisonImageBoundingBoxList ComparisonImageBoundingBoxList => comparisonImageBoundingBoxList;

      #endregion

      #region [Constructors]

      public ROIComparisonOutputDataTemp(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList)
      {
            this.comparisonImageBoundingBoxList = comparisonImageBoundingBoxList;
      }

      #endregion

      #region [Methods]
      
      /// <summary>
      /// The new instance wraps whatever the list's Clone returns. It later disposes that object on
      /// its own, apart from this instance's list.
      /// </summary>
      public IImageProcessingOutput Clone() => 
            new ROIComparisonOutputDataTemp(this.ComparisonImageBoundingBoxList.Clone());

      protected virtual void Dispose(bool disposing)
      {
            if (disposed)
                  return;

            // The list is disposed only on the explicit Dispose path, where disposing is true. The
            // disposed flag set below makes a second call return before the list is touched again.
            if (disposing)
            {
                  this.ComparisonImageBoundingBoxList.Dispose();
            }
            
            disposed = true;
      }

      public void Dispose()
      {
            Dispose(true);
            GC.SuppressFinalize(this);
      }
      
      #endregion

}
