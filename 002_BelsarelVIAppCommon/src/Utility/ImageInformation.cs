/*
 * Holds size, channel and bit-depth facts for one image as the file stores them, and reports
 * Width, Height and Size as displayed after the EXIF orientation is applied. Rotations by 90 or
 * 270 degrees swap the raw dimensions. Any field may be null when a reader could not find it.
 */
using System.Drawing;

namespace Belsarel.VI.App.Common.Utility
{
  public class ImageInformation
  {
    //========================================
    // Member variables.
    //========================================
    private readonly int? _RawWidth;

    private readonly int? _RawHeight;

    private readonly ExifOrientation _Orientation;

    private readonly int? _Channels;

    private readonly int? _BitDepth;

    //========================================
    // Properties.
    //========================================
    public int? Width
    {
      get
      {
        // Example: a raw 640×480 image with Rotate90 gives Width 480 and Height 640.
        if(_IsFlipChirality)
        {
          return _RawHeight;
        }
        else
        {
          return _RawWidth;
        }
      }
    }

    public int? Height
    {
      get
      {
        if (_IsFlipChirality)
        {
          return _RawWidth;
        }
        else
        {
          return _RawHeight;
        }
      }
    }

    public int? Channels
    {
      get
      {
        return _Channels;
      }
    }

    public int? BitDepth
    {
      get
      {
        return _BitDepth;
      }
    }

    public ExifOrientation Orientation
    {
      get
      {
        return _Orientation;
      }
    }

    public bool? IsColor
    {
      get
      {
        // A null channel count compares as false, so this lifted comparison yields false and never
        // null; 3 or 4 channels count as colour.
        return Channels > 2;
      }
    }

    public Size? Size
    {
      get
      {
        // Size is null unless both displayed dimensions are known.
        if (Width != null && Height != null)
        {
          return new Size(Width.Value, Height.Value);
        }
        else
        {
          return null;
        }
      }
    }

    private readonly bool _IsFlipChirality;

    //========================================
    // Public methods.
    //========================================
    public ImageInformation(int? rawWidth = 0, int? rawHeight = 0, int? channels = 0, int? bitDepth = 0, ExifOrientation orientation = ExifOrientation.None)
    {
      _RawWidth = rawWidth;
      _RawHeight = rawHeight;
      _Channels = channels;
      _BitDepth = bitDepth;
      _Orientation = orientation;
      // Computed once from Orientation, which must already return the assigned _Orientation, so
      // this line has to stay after the assignment above.
      _IsFlipChirality = ExifDataAnalyzer.IsFlipChirality(Orientation);
    }
  }
}
