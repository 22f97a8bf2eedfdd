/*
 * Reads image metadata and checks that an image file can be opened, choosing the approach by file
 * extension. Bmp, png, jpeg, tiff and pnm files go to a matching IImageReader, which parses the
 * header through a BinaryReader. Any other extension is opened with System.Drawing and, if that
 * rejects it, with OpenCvImage. Exceptions from the public entry points are logged and rethrown to
 * the caller.
 */
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.App.Common.Utility.Bmp;
using Belsarel.VI.App.Common.Utility.Jpeg;
using Belsarel.VI.App.Common.Utility.Pnm;
using Belsarel.VI.App.Common.Utility.Png;
using Belsarel.VI.App.Common.Utility.Tiff;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Belsarel.VI.App.Common.Utility
{
  public static class ImageUtils
  {
    public static ImageInformation ReadInformation(string path)
    {
      try
      {
        IImageReader? imageReader = AnalyzeImageFile(path);
        if(imageReader == null)
        {
          // Only files with an unrecognised extension reach the managed API; a recognised
          // extension always uses its header reader, even if the content is in another format.
          return ReadInformationUsingManagedAPI(path);
        }
        
        
        using FileStream fileStream = new(path, FileMode.Open, FileAccess.Read);
        using BinaryReader binaryReader = new(fileStream);
        return imageReader.GetInformation(binaryReader);
      }
      catch(Exception ex)
      {
        LogManager.Logger.Information("Failed", ex);
        throw;
      }
    }

    public static bool Validation(string path)
    {
      // A missing file is reported as invalid instead of throwing; other failures from a header
      // reader still propagate.
      if (File.Exists(path) == false)
      {
        return false;
      }

      try
      {
        IImageReader? imageReader = AnalyzeImageFile(path);
        if (imageReader == null)
        {
          return ValidationUsingManagedAPI(path);
        }

        using FileStream fileStream = new(path, FileMode.Open, FileAccess.Read);
        using BinaryReader binaryReader = new(fileStream);
        return imageReader.Validation(binaryReader);
      }
      catch (Exception ex)
      {
        LogManager.Logger.Information("Failed", ex);
        throw;
      }
    }

    /// <summary>
    /// Only the extension is checked, never the file content. Matching ignores case, so IMG.JPEG
    /// maps to Jpeg, and a path without an extension maps to Other.
    /// </summary>
    public static ImageFileType DetermineImageFormat(string path)
    {
      // ・ｽﾌ会ｿｽ・ｽpath・ｽ・ｽ・ｽ・ｽ・ｽgﾋ会ｿｽq・ｽﾌ厄ｿｽﾊ包厄ｿｽ。ｽs・ｽ・ｽ・ｽﾜゑｿｽ
      switch (Path.GetExtension(path).ToLower(CultureInfo.CurrentCulture))
      {
        case ".bmp":
          return ImageFileType.Bmp;

        case ".png":
          return ImageFileType.Png;

        case ".jpg":
        case ".jpeg":
          return ImageFileType.Jpeg;

        case ".tif":
        case ".tiff":
          return ImageFileType.Tiff;

        case ".pbm":
        case ".pgm":
        case ".ppm":
          return ImageFileType.Pnm;

        default:
          return ImageFileType.Other;
      }
    }

    //========================================
    // Private methods.
    //========================================
    private static IImageReader? AnalyzeImageFile(string path)
    {
      switch (ImageUtils.DetermineImageFormat(path))
      {
        case ImageFileType.Jpeg:
          return new JpegReader();

        case ImageFileType.Png:
          return new PngReader();

        case ImageFileType.Bmp:
          return new BmpReader();

        case ImageFileType.Tiff:
          return new TiffReader();

        case ImageFileType.Pnm:
          return new PnmReader();

        default:
          return null;

      }
    }

    private static ImageInformation ReadInformationUsingManagedAPI(string path)
    {
      //========================================
      //  ・ｽｵhRawImage ・ｽi・ｽ・ｽ.NET 6.0 ・ｽﾉ対会ｿｽ。ｽj・ｽ・ｽ・ｽg・ｽ・ｽ・ｽﾄ抵ｿｽ・ｽ・ｽ API
      //========================================
      try
      {
        using Image image = Image.FromFile(path);

        PixelFormat pixelFormat = image.PixelFormat;
        // bitDepth is the number of bits per whole pixel, for example 24 for Format24bppRgb, while
        // the channel count comes from ImageTypeAnalyzer.
        int bitDepth = Image.GetPixelFormatSize(pixelFormat);
        int channel = ImageTypeAnalyzer.GetChannels(pixelFormat);

        //========================================
        // Orientation ・ｽﾉ包厄ｿｽ。ｽ・ｽ・ｽﾄゑｿｽ・ｽﾜゑｿｽ
        //========================================
        PropertyItem? orientation = image.PropertyItems.FirstOrDefault(x => x.Id == 0x0112);
        // The tag looked up above, 0x0112 (274), is the same tag as
        // TiffIdentifier.OrientationMarker; when it is absent, the value stays 1.
        int orientationValue = 1;
        if (orientation != null)
        {
          // The first two bytes of the tag value are read in the machine's byte order.
          orientationValue = BitConverter.ToUInt16(orientation.Value, 0);
        }

        return new ImageInformation(image.Width, image.Height, channel, bitDepth, (ExifOrientation)orientationValue);
      }
      catch (System.Exception ex) when (ex is System.ArgumentException || ex is System.OutOfMemoryException)
      {
        using OpenCvImage image = new OpenCvImage(path);
        // System.Drawing signals unreadable or unsupported files with ArgumentException or
        // OutOfMemoryException, so only those two fall back to OpenCvImage. The fallback reports
        // no orientation.
        return new ImageInformation(image.Width, image.Height, image.ChannelNum, image.ElemSize1 * 8, ExifOrientation.None);
      }
    }

    private static bool ValidationUsingManagedAPI(string path)
    {
      try
      {
        using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
        {
          return true;
        }
      }catch(System.Exception ex) when (ex is System.ArgumentException || ex is System.OutOfMemoryException)
      {
        // Same fallback as ReadInformationUsingManagedAPI: OpenCvImage decides validity, and any
        // other exception from System.Drawing means the file is invalid.
        using (OpenCvImage image = new OpenCvImage(path))
        {
          return image.IsValid;
        }
      }
      catch (System.Exception)
      {
        return false;
      }
    }
  }
}
