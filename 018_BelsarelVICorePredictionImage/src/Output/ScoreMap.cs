/*
 * Holds a score map image in one of two forms: encoded image bytes, or a raw pixel buffer copied
 * from an IImage along with its width, height, channel count and bit depth. CreateImage builds an
 * OpenCvImage from whichever form is present, preferring the raw buffer. ImageBytes encodes that
 * image once and caches the result. Only a Base64 string is serialized: OnSerializing fills it
 * unless ImageId is set, and OnDeserialized decodes it back into encoded bytes, so a deserialized
 * map has no raw buffer.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    public class ScoreMap : IScoreMap
    {
        public const string ImageIdAttr = "imageId";

        /// <summary>
        /// Encoded image bytes. They are set by the byte-array constructor, lazily from
        /// CreateImage, or from Base64 during deserialization.
        /// </summary>
        private byte[] InnerImageBytes;

        [DataMember(Name = "imageBytes")]
        private string ImageBytesBase64;

        /// <summary>
        /// The raw pixel copy and its layout fields are set only by the IImage constructor.
        /// </summary>
        private byte[] InnerRawImageBytes;
        private int InnerRawImageWidth;
        private int InnerRawImageHeight;
        private int InnerRawImageChannelNum;
        private int InnerRawImageChannelDepth;

        public IReadOnlyCollection<byte> ImageBytes
        {
            get
            {
                if (InnerImageBytes == null)
                {
                    using (var image = CreateImage())
                    {
                        if (image != null)
                        {
                            InnerImageBytes = image.ToBytes();
                        }
                    }
                }

                // When neither form can produce an image, an empty list is returned instead of
                // null.
                if (InnerImageBytes == null)
                    return new List<byte>();

                return Array.AsReadOnly(InnerImageBytes);
            }
        }

        [DataMember(Name = "imageId")]
        public string ImageId { get; set; }

        [DataMember(Name = "scale")]
        public double Scale { get; set; } = 1;

        public ScoreMap(byte[] imageBytes)
        {
            InnerImageBytes = imageBytes ?? throw new ArgumentNullException();
        }

        public ScoreMap(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException();

            InnerRawImageBytes = new byte[image.DataSize];
            // Copies DataSize bytes out of the image's native memory into a managed array.
            Marshal.Copy(image.Data, InnerRawImageBytes, 0, image.DataSize);

            InnerRawImageWidth = image.Width;
            InnerRawImageHeight = image.Height;
            InnerRawImageChannelNum = image.ChannelNum;
            // ElemSize1 is taken as bytes per channel element and multiplied by 8 to give bits;
            // for example, 1 byte gives depth 8.
            InnerRawImageChannelDepth = image.ElemSize1 * 8;
        }

        public virtual unsafe IImage CreateImage()
        {
            if (InnerRawImageBytes != null)
            {
                // fixed pins the array so the garbage collector cannot move it while its address
                // is passed to OpenCvImage.
                fixed (byte* p = InnerRawImageBytes)
                {
                    return new OpenCvImage((IntPtr)p, InnerRawImageChannelNum, InnerRawImageHeight, InnerRawImageWidth, InnerRawImageChannelDepth);
                }
            }

            if (InnerImageBytes != null)
            {
                return new OpenCvImage(InnerImageBytes);
            }

            // Returns null when the map holds pixels in neither form.
            return null;
        }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // When ImageId is set, no Base64 string is produced here.
            if (ImageId == null)
            {
                if (InnerImageBytes == null)
                {
                    using (var image = CreateImage())
                    {
                        // The null-conditional call covers CreateImage returning null.
                        InnerImageBytes = image?.ToBytes();
                    }
                }

                if (InnerImageBytes != null)
                {
                    LogManager.Logger.Information("[Image/Prediction/Output/ScoreMap.cs OnSerializing] Begin to convert image to base64.");

                    ImageBytesBase64 = Convert.ToBase64String(InnerImageBytes);

                    LogManager.Logger.Information("[Image/Prediction/Output/ScoreMap.cs OnSerializing] End of convert image to base64.");
                }
            }
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (!string.IsNullOrEmpty(ImageBytesBase64))
            {
                LogManager.Logger.Information("[Image/Prediction/Output/ScoreMap.cs OnDeserialized] Begin to convert base64 to image.");

                InnerImageBytes = Convert.FromBase64String(ImageBytesBase64);
                // Cleared after decoding so the Base64 text is not kept alongside the bytes.
                ImageBytesBase64 = null;

                LogManager.Logger.Information("[Image/Prediction/Output/ScoreMap.cs OnDeserialized] End of convert base64 to image.");
            }
        }
    }
}
