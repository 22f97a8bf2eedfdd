using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Learning parameters
    /// </summary>
    [DataContract]
    [Serializable]
    public class TrainingParameters
    {
        // default section
        #region style constant

        // Learning parameters
        public static readonly int DefaultBatchSize = 2;
        /// <summary>
        /// These defaults also serve as property initializers; the Python side receives
        /// percentage-style values divided by 100.
        /// </summary>
        public static readonly double DefaultLearningRate = 0.0001;
        public static readonly int DefaultImageChannel = 3;
        public static readonly int DefaultEpoch = 1000;
        public static readonly int DefaultAnomalyDetectionPadimEpoch = 1;
        public static readonly int DefaultAnomalyDetectionGlassEpoch = 50;

        /// <summary>
        /// Crop size sent to the trainer as crop_image_size_w and crop_image_size_h.
        /// </summary>
        public static readonly Size DefaultDetectCropSize = new Size(256, 256);

        // Default augmentation parameters
        public static readonly double DefaultRotation = 0;
        /// <summary>
        /// Contrast, brightness, noise, scale and distortion are given as percentages; 3.0 becomes
        /// 0.03 in the trainer file.
        /// </summary>
        public static readonly double DefaultContrast = 3.0;
        public static readonly double DefaultBrightness = 3.0;
        public static readonly bool DefaultHorizontalFlip = true;
        public static readonly bool DefaultVerticalFlip = true;
        public static readonly double DefaultNoise = 0;
        public static readonly double DefaultScale = 5.0;
        public static readonly double DefaultDistortion = 5.0;
        /// <summary>
        /// Segmentation model sizes run from 1 to 9, so the default of 8 is near the large end.
        /// </summary>
        public static readonly int DefaultSegmentationModelSize = 8;
        /// <summary>
        /// A MaxTilingNumber of 0 means unlimited.
        /// </summary>
        public static readonly int DefatultMaxTilingNumber = 6;

        #endregion style constant

        /// <summary>
        /// Version info
        /// </summary>
        [DataMember(Name = "version")]
        public double Version { get; set; } = 0.3;

        /// <summary>
        /// Execution device name
        /// </summary>
        [DataMember(Name = "trainingDeviceName")]
        public string TrainingDeviceName { get; set; }

        /// <summary>
        /// Whether to use pretrained model
        /// </summary>
        [DataMember(Name = "isPretrain")]
        public bool IsPretrain { get; set; } = true;

        /// <summary>
        /// Whether to use containd detect blob labling
        /// </summary>
        [DataMember(Name = "isContainsOverDetectBlob")]
        public bool IsContainsOverDetectBlob { get; set; } = true;

        /// <summary>
        /// Whether to use auto stop
        /// </summary>
        [DataMember(Name = "useAutoStop")]
        public bool UseAutoStop { get; set; } = false;

        /// <summary>
        /// Whether to use image split
        /// </summary>
        [DataMember(Name = "useAutoImageSplit")]
        public bool UseAutoImageSplit { get; set; } = true;

        /// <summary>
        /// Whether to use a split image
        /// </summary>
        [DataMember(Name = "isImageSplit")]
        public bool IsImageSplit { get; set; }

        /// <summary>
        /// Mini batch size
        /// </summary>
        [DataMember(Name = "batchSize")]
        public int BatchSize { get; set; } = DefaultBatchSize;

        /// <summary>
        /// Learning rate
        /// </summary>
        [DataMember(Name = "learningRate")]
        public double LearningRate { get; set; } = DefaultLearningRate;

        /// <summary>
        /// Number of image channels to use for learning
        /// </summary>
        [DataMember(Name = "imageChannel")]
        public int ImageChannel { get; set; } = DefaultImageChannel;

        /// <summary>
        /// Number of learnings (number of epochs)
        /// </summary>
        [DataMember(Name = "epoch")]
        public int Epoch { get; set; } = DefaultEpoch;

        /// <summary>
        /// Size for detect cropping.
        /// </summary>
        [DataMember(Name = "detectCropSize")]
        public Size DetectCropSize { get; set; } = DefaultDetectCropSize;

        /// <summary>
        /// Rotation angle range
        /// </summary>
        [DataMember(Name = "rotation")]
        public double Rotation { get; set; } = DefaultRotation;

        /// <summary>
        /// 画像コントラストの調整幅
        /// </summary>
        [DataMember(Name = "contrast")]
        public double Contrast { get; set; } = DefaultContrast;

        /// <summary>
        /// Adjustment range of image brightness
        /// </summary>
        [DataMember(Name = "brightness")]
        public double Brightness { get; set; } = DefaultBrightness;

        /// <summary>
        /// horizontal flip
        /// </summary>
        [DataMember(Name = "horizontalFlip")]
        public bool HorizontalFlip { get; set; } = DefaultHorizontalFlip;

        /// <summary>
        /// vertical flip
        /// </summary>
        [DataMember(Name = "verticalFlip")]
        public bool VerticalFlip { get; set; } = DefaultVerticalFlip;

        /// <summary>
        /// noise adjustment width
        /// </summary>
        [DataMember(Name = "noise")]
        public double Noise { get; set; } = DefaultNoise;

        /// <summary>
        /// Image size adjustment width
        /// </summary>
        [DataMember(Name = "scale")]
        public double Scale { get; set; } = DefaultScale;

        /// <summary>
        /// distortion adjustment width
        /// </summary>
        [DataMember(Name = "distortion")]
        public double Distortion { get; set; } = DefaultDistortion;

        /// <summary>
        /// Segmentation model size
        /// 1:tiny - 9:very_large
        /// </summary>
        [DataMember(Name = "segmentationModelSize")]
        public int SegmentationModelSize { get; set; } = DefaultSegmentationModelSize;

        /// <summary>
        /// Max tiling number
        /// 0 : Unlimited
        /// </summary>
        [DataMember(Name = "maxTilingNumber")]
        public int MaxTilingNumber { get; set; } = DefatultMaxTilingNumber;

        /// <summary>
        /// Learning device type
        /// </summary>
        [IgnoreDataMember]
        public DeviceType TrainingDeviceType
        {
            get
            {
                if (TrainingDeviceName is not null)
                {
                    // Any device name that contains "GPU" counts as a GPU; null or any other name
                    // means CPU.
                    if (TrainingDeviceName.Contains(DeviceType.GPU.ToString()) is true)
                    {
                        return DeviceType.GPU;
                    }
                }
                return DeviceType.CPU;
            }
        }

        /// <summary>
        /// Learning device index
        /// </summary>
        [IgnoreDataMember]
        public int TrainingDeviceIndex
        {
            get
            {
                if (TrainingDeviceType is DeviceType.GPU)
                {
                    // Expects a name of the form "GPU_<n>", so "GPU_1" gives 1; any other text
                    // left after removing "GPU_" makes int.Parse throw.
                    return int.Parse(TrainingDeviceName.Replace(DeviceType.GPU.ToString() + "_", ""), System.Globalization.CultureInfo.CurrentCulture);
                }
                return 0;
            }
        }

        /// <summary>
        /// Whether to predict filtered images
        /// </summary>
        [DataMember(Name = "isPredictFilteredImages")]
        public bool IsPredictFilteredImages { get; set; }

        /// <summary>
        /// Sets default values before deserializing
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        private void SetDefaultValue(StreamingContext context)
        {
            // Compatibility with old version where the number of grids is limited to 2
            // If the default value is set in the constructor of the class, it will not be set correctly if the field is missing, so set it in OnDeserializing
            IsContainsOverDetectBlob = true;
            // Data contract deserialization skips constructors and initializers, so these values
            // stand only when the stored data lacks the field.
            SegmentationModelSize = DefaultSegmentationModelSize;
            MaxTilingNumber = DefatultMaxTilingNumber;
        }

    }
}
