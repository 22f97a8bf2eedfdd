/*
 * Abstract base for image predictors that keeps a serializable configuration (type, usable memory,
 * batch size, device string) and derives a device type and index from the device string. It also
 * supplies static helpers for assembling a full score map from tiles: PasteSplitScoreMap copies a
 * tile's interior with its overlap margins trimmed, MergeSplitScoremaps blends a tile into the map
 * and returns the rectangles where the two overlapped, and SmoothScoremap blurs enlarged regions
 * around such rectangles. Its List<Rectangle> result has the shape SmoothScoremap accepts.
 * Subclasses supply Load and Predict.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// Defines the <see cref="ImagePredictor" />
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class ImagePredictor : IImagePredictor, IDisposable
    {
        #region Constants
        /// <summary>
        /// These substrings are matched against Device with string.Contains, which is ordinal and
        /// case-sensitive, so "CUDA:0" matches none of them.
        /// </summary>
        protected const string CUDAName = "cuda";
        protected const string IntelGpuName = "iGPU";
        protected const string MyriadName = "MYRIAD";
        protected const string CpuName = "cpu";
        #endregion

        #region Constructor and Desturctor
        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so
        /// DllDirectoryInitializer.Initialize precedes every subclass constructor.
        /// </summary>
        static ImagePredictor()
        {
            DllDirectoryInitializer.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImagePredictor"/> class.
        /// </summary>
        /// <param name="type">The inspectionType<see cref="ImagePredictorType"/></param>
        public ImagePredictor(ImagePredictorType type)
        {
            // Type has a private setter, so outside deserialization it only changes here.
            Type = type;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        [DataMember(Name = "type")]
        public ImagePredictorType Type { get; private set; }

        /// <summary>
        /// Gets or sets the UsableMemory
        /// </summary>
        [DataMember(Name = "usableMemory")]
        public int? UsableMemory { get; set; }

        /// <summary>
        /// Gets or sets the BatchSize
        /// </summary>
        [DataMember(Name = "batchSize")]
        public int BatchSize { get; set; } = 1;

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [DataMember(Name = "device")]
        public string Device { get; set; }

        /// <summary>
        /// Gets the DeviceType
        /// </summary>
        public DeviceType DeviceType
        {
            get
            {
                // The checks run in order: CUDA, then MYRIAD, then iGPU. A null Device or one that
                // matches none of them falls through to CPU.
                if (Device != null)
                {
                    if (Device.Contains(CUDAName))
                        return DeviceType.GPU;
                    else if (Device.Contains(MyriadName))
                        return DeviceType.MYRIAD;
                    else if (Device.Contains(IntelGpuName))
                        return DeviceType.iGPU;
                }
                return DeviceType.CPU;
            }
        }

        /// <summary>
        /// Gets the DeviceIndex
        /// </summary>
        public int DeviceIndex
        {
            get
            {
                // For non-CPU devices the index is the text after the first colon, so "cuda:1"
                // gives 1. A string with no colon makes [1] throw IndexOutOfRangeException, and
                // non-numeric text makes int.Parse throw FormatException. CPU always gives 0.
                if (DeviceType == Engine.DeviceType.GPU ||
                    DeviceType == Engine.DeviceType.iGPU ||
                    DeviceType == Engine.DeviceType.MYRIAD)
                    return int.Parse(Device.Split(':')[1]);
                return 0;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The PasteSplitScoreMap
        /// </summary>
        /// <param name="scoreMap">The scoreMap<see cref="IImage"/></param>
        /// <param name="splitScoreMap">The splitScoreMap<see cref="IImage"/></param>
        /// <param name="rectangle">The rectangle<see cref="Rectangle"/></param>
        /// <param name="overlapPitch">The overlapPitch<see cref="int"/></param>
        protected static void PasteSplitScoreMap(IImage scoreMap, IImage splitScoreMap, Rectangle rectangle, int overlapPitch)
        {
            if (scoreMap is null)
                throw new ArgumentNullException(nameof(scoreMap));

            if (splitScoreMap is null)
                throw new ArgumentNullException(nameof(splitScoreMap));

            // Half of overlapPitch is trimmed from each side of the tile. Example: overlapPitch
            // 32, a 256-wide tile at X=224 gives srcX 16, srcWidth 224 and dstX 240.
            int quarterOverlap = overlapPitch / 2;
            int srcX = quarterOverlap;
            int srcY = quarterOverlap;
            int srcWidth = splitScoreMap.Width - overlapPitch;
            int srcHeight = splitScoreMap.Height - overlapPitch;

            int dstX = rectangle.X + quarterOverlap;
            int dstY = rectangle.Y + quarterOverlap;

            // A tile in the first column keeps its left edge and loses only the right trim. If it
            // also reaches the right edge, srcWidth is still Width - overlapPitch/2.
            if (rectangle.X == 0)
            {
                srcX = 0;
                dstX = 0;
                srcWidth = splitScoreMap.Width - quarterOverlap;
            }

            // A tile that reaches the map's right edge keeps its columns up to that edge, so the
            // border is filled.
            if (rectangle.X + splitScoreMap.Width >= scoreMap.Width)
                srcWidth = splitScoreMap.Width - quarterOverlap;

            if (rectangle.Y == 0)
            {
                srcY = 0;
                dstY = 0;
                srcHeight = splitScoreMap.Height - quarterOverlap;
            }

            if (rectangle.Y + splitScoreMap.Height >= scoreMap.Height)
                srcHeight = splitScoreMap.Height - quarterOverlap;

            Rectangle srcRect = new Rectangle(srcX, srcY, srcWidth, srcHeight);

            // A tile no wider or taller than the trim gives a non-positive size, and then the map
            // is left unchanged.
            if (srcWidth > 0 && srcHeight > 0)
            {
                using var imgPart = splitScoreMap.Crop(srcRect);
                scoreMap.PasteImage(imgPart, dstX, dstY);
            }
        }

        /// <summary>
        /// The MergeSplitScoremaps
        /// </summary>
        /// <param name="scoremap">The scoremap<see cref="IImage"/></param>
        /// <param name="addScoremap">The addScoremap<see cref="IImage"/></param>
        /// <param name="rectangle">The rectangle<see cref="Rectangle"/></param>
        /// <returns>The <see cref="List{Rectangle}"/></returns>
        public static List<Rectangle> MergeSplitScoremaps(IImage scoremap, IImage addScoremap, Rectangle rectangle)
        {
            if (scoremap is null)
                throw new ArgumentNullException(nameof(scoremap));

            if (addScoremap is null)
                throw new ArgumentNullException(nameof(addScoremap));

            // The result stays empty unless both maps hold scores in the same area.
            List<Rectangle> rectangles = new List<Rectangle>();
            if (addScoremap.IsAllZero())
                return rectangles;

            // If the target area is still empty, the tile is pasted as is, with no blending.
            if (scoremap.IsAllZero(rectangle))
            {
                scoremap.PasteImage(addScoremap, rectangle.X, rectangle.Y);
                return rectangles;
            }

            // The crop is combined pixel by pixel with addScoremap, so rectangle is expected to
            // have addScoremap's size.
            using (var crop = scoremap.Crop(rectangle))
            {
                using var bitAnd = crop.CreateBitwiseAndImage(addScoremap);
                bitAnd.Threshold(0);
                using (var addWeight = crop.CreateAddWeightedImage(addScoremap, bitAnd, 0.5))
                {
                    // The OR comes first so that the masked paste of the 0.5-weighted blend then
                    // replaces the OR'd values where both maps overlap. The result is written back
                    // at rectangle's position.
                    crop.BitwiseOR(addScoremap);
                    crop.PasteImage(addWeight, bitAnd);
                    scoremap.PasteImage(crop, rectangle.X, rectangle.Y);
                    // Blobs are found in crop coordinates on the overlap mask.
                    var blobs = bitAnd.GetConnectedComponetBlobs(null);
                    if (blobs.Any())
                    {
                        // The tuple chain only shifts each blob by rectangle's offset. Example: a
                        // blob at (3,4) sized 10x6 with rectangle at (100,200) becomes
                        // (103,204,10,6).
                        rectangles.AddRange(blobs.Select(a => new Tuple<IBlob, int>(a, a.Rect.X + rectangle.X))
                                     .Select(a => new Tuple<Tuple<IBlob, int>, int>(a, a.Item1.Rect.Y + rectangle.Y))
                                     .Select(a => new Rectangle(a.Item1.Item2, a.Item2, a.Item1.Item1.Rect.Width, a.Item1.Item1.Rect.Height)));
                    }
                }
                return rectangles;
            }
        }

        /// <summary>
        /// The SmoothScoremap
        /// </summary>
        /// <param name="scoremap">The scoremap<see cref="IImage"/></param>
        /// <param name="overlappingRects">The overlappingRects<see cref="IList{Rectangle}"/></param>
        public static void SmoothScoremap(IImage scoremap, IList<Rectangle> overlappingRects)
        {
            if (scoremap is null)
                throw new ArgumentNullException(nameof(scoremap));

            // A null or empty list leaves the map untouched.
            if (overlappingRects is not null && overlappingRects.Any())
            {
                List<Rectangle> outRectangles = new ();
                // Each rectangle is scaled fivefold about its centre. Example: (100,100,10,8)
                // becomes width 50 and height 40, centred at (105,104), giving (80,84,50,40).
                double up = 5.0;
                foreach (var rect in overlappingRects)
                {
                    int rectWidth = (int)(rect.Width * up);
                    int rectHeight = (int)(rect.Height * up);
                    // Zero-sized input rectangles are skipped.
                    if (rectWidth <= 0 || rectHeight <= 0)
                        continue;

                    int random2Avg_X = rect.X + rect.Width / 2;
                    int random2Avg_Y = rect.Y + rect.Height / 2;

                    int x = random2Avg_X - rectWidth / 2;
                    int y = random2Avg_Y - rectHeight / 2;

                    // Clamping x to 0 keeps the width, so x=-10 with width 50 becomes x 0 with
                    // width 50. Only the right-edge check then shrinks it.
                    if (x < 0)
                        x = 0;
                    if (x + rectWidth > scoremap.Width)
                        rectWidth = scoremap.Width - x;

                    if (y < 0)
                        y = 0;
                    if (y + rectHeight > scoremap.Height)
                        rectHeight = scoremap.Height - y;

                    outRectangles.Add(new Rectangle(x, y, rectWidth, rectHeight));
                }

                // Regions are blurred one after another on the live map, so an area shared by two
                // regions is blurred twice.
                foreach (var rect in outRectangles)
                {
                    using (var smallScoremap = scoremap.Crop(rect))
                    {
                        smallScoremap.GaussianFilter(5, 1);
                        scoremap.PasteImage(smallScoremap, rect.X, rect.Y);
                    }
                }
            }
        }

        /// <summary>
        /// The ProfileGpuMemoryUsage
        /// </summary>
        /// <returns>The <see cref="Func{T}"/></returns>
        public virtual Func<(string, double)> ProfileGpuMemoryUsage()
        {
            // The usage value is sampled when the returned delegate is invoked. This base version
            // always reports Device with 0.
            return () => (Device, 0d);
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            // The base holds no resources and only sets the flag. Overrides release their own
            // resources here.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }


        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed after disposal, so the finalizer's Dispose(false) does
            // not run as well.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Finalize
        /// </summary>
        ~ImagePredictor()
        {
            // Passes false because managed objects may already be finalized when this runs.
            Dispose(disposing: false);
        }
        #endregion

        #region IImageProcessor Implementation Methods

        /// <summary>
        /// The Load
        /// </summary>
        /// <param name="runtimeLocation">The runtimeLocation<see cref="string"/></param>
        /// <param name="device">The device<see cref="string"/></param>
        public abstract void Load(string runtimeLocation, string device = "", string pythonPath = null);

        /// <summary>
        /// The Predict
        /// </summary>
        /// <param name="images">The images<see cref="IReadOnlyList{IImage}"/></param>
        public abstract IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images);
        #endregion
        #region Fields
        /// <summary>
        /// Set on the first Dispose call, so later calls do nothing in the base.
        /// </summary>
        private bool disposedValue;
        #endregion
    }
}
