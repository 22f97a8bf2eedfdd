/*
 * Locates a template within a box of a larger image by building AKAZE feature descriptors for both
 * and matching them. The constructor stores the seven AKAZE settings and then builds the template
 * descriptor from a file, so CreateTemplate always reads settings that are already set. Process
 * builds a descriptor for the search region, on a resized copy when ResizeSize asks for one, and
 * passes it to the template descriptor's Matching. It then moves the search descriptor's match
 * points by the box origin. The template descriptor, key points and match points live in the base
 * class and carry state from CreateTemplate into each Process call.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    [Serializable]
    [DataContract]
    public class AKAZEAlignmentProcessing : AlignmentProcessing
    {
        #region Members

        /// <summary>
        /// AKAZE settings, used alike for the template and for every searched region so that both
        /// descriptors are built the same way. Setting a property later changes only the search
        /// side until CreateTemplate is called again, because the setters rebuild nothing.
        /// </summary>
        private AKAZEDescriptorType _DescriptorType;
        private int _DescriptorSize;
        private int _DescriptorChannels;
        private float _Threshold;
        private int _NOctaves;
        private int _NOctaveLayers;
        private KAZEDiffusivityType _Diffusivity;

        #endregion

        #region Properties

        [DataMember(Name = "descriptorType")]
        public AKAZEDescriptorType DescriptorType
        {
            get { return _DescriptorType; }
            set { _DescriptorType = value; }
        }

        [DataMember(Name = "descriptorSize")]
        public int DescriptorSize
        {
            get { return _DescriptorSize; }
            set { _DescriptorSize = value; }
        }

        [DataMember(Name = "descriptorChannels")]
        public int DescriptorChannels
        {
            get { return _DescriptorChannels; }
            set { _DescriptorChannels = value; }
        }

        [DataMember(Name = "threshold")]
        public float Threshold
        {
            get { return _Threshold; }
            set { _Threshold = value; }
        }

        [DataMember(Name = "nOctaves")]
        public int NOctaves
        {
            get { return _NOctaves; }
            set { _NOctaves = value; }
        }

        [DataMember(Name = "nOctaveLayers")]
        public int NOctaveLayers
        {
            get { return _NOctaveLayers; }
            set { _NOctaveLayers = value; }
        }

        [DataMember(Name = "diffusivity")]
        public KAZEDiffusivityType Diffusivity
        {
            get { return _Diffusivity; }
            set { _Diffusivity = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The fields are assigned before CreateTemplate is called because that method reads them.
        /// With a default of zero they would reach the descriptor builder in place of the caller's
        /// values.
        /// </summary>
        public AKAZEAlignmentProcessing(
            string templateImagePath,
            bool useTemplateMaskImage,
            string templateMaskImagePath,
            int maxMatchPointCount,
            bool isScaling,
            int? resizeSize,
            AKAZEDescriptorType descriptorType,
            int descriptorSize,
            int descriptorChannels,
            float threshold,
            int nOctaves,
            int nOctaveLayers,
            KAZEDiffusivityType diffusivity) : base(useTemplateMaskImage, maxMatchPointCount, isScaling, resizeSize)
        {
            _DescriptorType = descriptorType;
            _DescriptorSize = descriptorSize;
            _DescriptorChannels = descriptorChannels;
            _Threshold = threshold;
            _NOctaves = nOctaves;
            _NOctaveLayers = nOctaveLayers;
            _Diffusivity = diffusivity;

            CreateTemplate(templateImagePath, templateMaskImagePath);
        }

        #endregion

        #region Methods

        public sealed override void CreateTemplate(string templateImagePath, string templateMaskImagePath)
        {
            // A missing template file returns at once and leaves TemplateFeatureDescriptor as it
            // was, so Process then returns null while it is still null.
            if (!File.Exists(templateImagePath)) return;

            using (var templateImage = new OpenCvImage(templateImagePath))
            {
                // The mask is used only when it is enabled and its file exists. Otherwise the
                // template descriptor is built without a mask.
                if (UseTemplateMaskImage && File.Exists(templateMaskImagePath))
                {
                    using (var templateMaskImage = new OpenCvImage(templateMaskImagePath))
                    {
                        // A mask of another size is stretched to the template's size with
                        // nearest-neighbour sampling, which copies existing pixel values rather
                        // than blending them. For example, a 50x50 mask on a 100x100 template
                        // becomes 100x100.
                        if (templateImage.Width != templateMaskImage.Width || templateImage.Height != templateMaskImage.Height)
                        {
                            templateMaskImage.Resize(templateImage.Width, templateImage.Height, ResizeMode.NearestNeighbour);
                        }

                        TemplateFeatureDescriptor = templateImage.CreateAKAZEFeatureDescriptor(null, templateMaskImage, _DescriptorType, _DescriptorSize, _DescriptorChannels, _Threshold, _NOctaves, _NOctaveLayers, _Diffusivity);
                    }
                }
                else
                {
                    TemplateFeatureDescriptor = templateImage.CreateAKAZEFeatureDescriptor(null, null, _DescriptorType, _DescriptorSize, _DescriptorChannels, _Threshold, _NOctaves, _NOctaveLayers, _Diffusivity);
                }
            }

            // Key points are taken from the descriptor just built. On the early return above they
            // are not touched.
            TemplateKeyPoints = TemplateFeatureDescriptor.KeyPoints;
        }

        public override IBoundingBox Process(IImage image, IBoundingBox boundingBox, IImage maskImage = null)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (boundingBox == null) throw new ArgumentNullException(nameof(boundingBox));

            // Without a template there is nothing to match against, so null is returned rather
            // than an exception thrown.
            if (TemplateFeatureDescriptor == null) return null;

            IFeatureDescriptor featureDescriptor = null;

            try
            {
                IBoundingBox match;

                // A ResizeSize of null or 1 means no resizing, and the original image and mask are
                // used directly.
                if (ResizeSize == null || ResizeSize.Value == 1)
                {
                    featureDescriptor = image.CreateAKAZEFeatureDescriptor(boundingBox, maskImage, _DescriptorType, _DescriptorSize, _DescriptorChannels, _Threshold, _NOctaves, _NOctaveLayers, _Diffusivity);
                }
                else
                {
                    using (var resizeImage = CreateResizeImage(image))
                    {
                        if (maskImage == null)
                        {
                            featureDescriptor = resizeImage.CreateAKAZEFeatureDescriptor(boundingBox, null, _DescriptorType, _DescriptorSize, _DescriptorChannels, _Threshold, _NOctaves, _NOctaveLayers, _Diffusivity);
                        }
                        else
                        {
                            // The mask is resized in the same way as the image, so it stays the
                            // same size as the image passed with it.
                            using (var resizeMaskImage = CreateResizeImage(maskImage))
                            {
                                featureDescriptor = resizeImage.CreateAKAZEFeatureDescriptor(boundingBox, resizeMaskImage, _DescriptorType, _DescriptorSize, _DescriptorChannels, _Threshold, _NOctaves, _NOctaveLayers, _Diffusivity);
                            }
                        }
                    }
                }

                // The box the caller receives comes only from Matching. The match points below are
                // a separate result that the base class exposes.
                match = TemplateFeatureDescriptor.Matching(featureDescriptor, IsScaling, MaxMatchPointCount);

                MatchPoints = featureDescriptor.MatchPoints;

                // The points are objects that are changed in place, so MatchPoints ends up holding
                // the shifted values. For example, a point at (5, 7) with a box at X=100, Y=200
                // becomes (105, 207).
                foreach (var point in MatchPoints)
                {
                    point.X = point.X + boundingBox.X;
                    point.Y = point.Y + boundingBox.Y;
                }

                return match;
            }
            catch (Exception ex)
            {
                // The error is logged with its exception and then rethrown unchanged, so callers
                // still see the failure.
                LogManager.Logger.Error("AKAZEアライメント処理でエラーが発生しました。", ex, false);
                throw;
            }
            finally
            {
                // The search descriptor is disposed whether matching succeeded or threw. It may be
                // null if building it failed.
                featureDescriptor?.Dispose();
            }
        }

        #endregion
    }
}
