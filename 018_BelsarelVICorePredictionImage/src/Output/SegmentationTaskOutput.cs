/*
 * Holds a segmentation task's per-region class score maps and stitches them into one full-image
 * score map per class. MergedOutputs builds the merge lazily on first read and caches it, so
 * regions added after that first read are not reflected. MergeRegionOutputs takes its class list
 * from the first region and allocates a zeroed single-channel map of Width by Height for each
 * class. It then pastes every region's map into those maps in parallel under one lock and smooths
 * the collected peak ranges. Width and Height must be set before merging, because they size the
 * maps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;


namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(SegmentationRegionOutput))]
    public class SegmentationTaskOutput : TaskOutput, ISegmentationTaskOutput
    {
        /// <summary>
        /// JSON names; Regions and merged image IDs are persisted, while merged outputs are not and
        /// are recomputed.
        /// </summary>
        public const string RegionsAttr = "regions"; // JSON
        public const string MergedOutputImageIdsAttr = "mergedOutputImageIds"; // JSON

        [DataMember(Name = RegionsAttr)]
        private List<ISegmentationRegionOutput> _Regions = new List<ISegmentationRegionOutput>();

        /// <summary>
        /// Lazily filled cache for MergedOutputs; it is not a data member, so a deserialized
        /// instance rebuilds it on first access.
        /// </summary>
        private IReadOnlyList<ISegmentationClassOutput> InnerMergedOutputs;

        [DataMember(Name = MergedOutputImageIdsAttr)]
        private List<string> InnerMergedOutputImageIds;




        public IList<ISegmentationRegionOutput> Regions => _Regions;

        [DataMember(Name = "width")]
        public int Width { get; set; }

        [DataMember(Name = "height")]
        public int Height { get; set; }

        /// <summary>
        /// ??= runs MergeRegionOutputs only while the cache is null; if the merge throws, the cache
        /// stays null and the next read tries again.
        /// </summary>
        public IReadOnlyList<ISegmentationClassOutput> MergedOutputs => InnerMergedOutputs ??= MergeRegionOutputs();

        public IReadOnlyList<string> MergedOutputImageIds { 
            get => InnerMergedOutputImageIds;
            // Copies the incoming sequence into a new list; assigning null clears it.
            set => InnerMergedOutputImageIds = value?.ToList();
        }

        public SegmentationTaskOutput()
        {
            TaskType = TaskType.Segmentation;
        }

        /// <summary>
        /// Builds fresh merged outputs on every call, independent of the MergedOutputs cache.
        /// </summary>
        public List<ISegmentationClassOutput> MergeRegionOutputs()
        {
            LogManager.Logger.Debug($"Merging region outputs start", null);
            Dictionary<string, IImage> mergedScoreMaps = new Dictionary<string, IImage>();
            Dictionary<string, List<Rectangle>> peakRangesByClassName = default;

            try
            {
                 peakRangesByClassName = new Dictionary<string, List<Rectangle>>();
                // Create merged result score maps from all region scoremaps.
                var firstRegion = Regions.FirstOrDefault();
                // With no regions this returns an empty list, and finally has no maps to dispose.
                if (firstRegion == null)
                {
                    return new List<ISegmentationClassOutput>();
                }

                // The first region's classes define the merged set, so every region must carry the
                // same class names; a class missing here has no map, and the dictionary lookup
                // below would throw KeyNotFoundException.
                foreach (var classOutput in firstRegion.Classes)
                {
                    // ContainsKey skips a class name repeated within the first region.
                    if (!mergedScoreMaps.ContainsKey(classOutput.ClassName))
                    {
                        // Zeroed single-channel map at full task size, so each region map can be
                        // pasted at its ROI position.
                        mergedScoreMaps.Add(classOutput.ClassName, OpenCvImage.CreateZeroedImage(new System.Drawing.Size(Width, Height), 1));
                    }

                    if (!peakRangesByClassName.ContainsKey(classOutput.ClassName))
                    {
                        peakRangesByClassName.Add(classOutput.ClassName, new List<Rectangle>());
                    }
                }

                // Only CreateImage runs outside the lock; rotation and merging are serialized, so
                // the parallel gain comes from creating each region's score map image.
                Parallel.ForEach(Regions, (region) =>
                {
                    foreach (var classOutput in region.Classes)
                    {
                        using (var resultScoreMap = classOutput.ScoreMap.CreateImage())
                        {
                            // One lock guards both the merged maps and the peak-range lists,
                            // because neither Dictionary nor List is thread-safe for these
                            // concurrent writes.
                            lock (mergedScoreMaps)
                            {
                                IList<Rectangle> peakRanges;
                                // An axis-aligned ROI merges the region map straight into
                                // ROI.Rect; a rotated ROI is first rotated and then merged into
                                // its bounding rectangle.
                                if (region.ROI.Angle == 0)
                                {
                                    // Use source map for calculation speed.
                                    peakRanges = ImagePredictor.MergeSplitScoremaps(mergedScoreMaps[classOutput.ClassName], resultScoreMap, region.ROI.Rect);
                                }
                                else
                                {
                                    using (var rotatedImage = resultScoreMap.CreateRotatedImage(region.ROI, false))
                                    {
                                        var boundingRect = region.ROI.GetRotatedRectangle();
                                        peakRanges = ImagePredictor.MergeSplitScoremaps(mergedScoreMaps[classOutput.ClassName], rotatedImage, boundingRect);
                                    }
                                }

                                // The collected ranges drive the smoothing pass that runs after
                                // all regions are merged.
                                if (peakRanges.Any() == true)
                                {
                                    peakRangesByClassName[classOutput.ClassName].AddRange(peakRanges);
                                }
                            }
                        }
                    }
                });

                var output = new List<ISegmentationClassOutput>();
                foreach (var pair in mergedScoreMaps)
                {
                    // Smoothing is skipped for classes with no peak ranges.
                    if (peakRangesByClassName.ContainsKey(pair.Key) && peakRangesByClassName[pair.Key].Any())
                    {
                        ImagePredictor.SmoothScoremap(pair.Value, peakRangesByClassName[pair.Key]);
                    }

                    output.Add(new SegmentationClassOutput
                    {
                        ClassName = pair.Key,
                        ScoreMap = new ScoreMap(pair.Value)
                    });
                }

                return output;
            }
            catch (Exception e)
            {
                LogManager.Logger.Error($"Failed to merge score maps.", e);
                // throw; rethrows with the original stack trace after the error has been logged.
                throw;
            }
            finally
            {
                // Runs on success, on empty input and on failure, disposing every merged map
                // allocated above.
                foreach (var image in mergedScoreMaps.Values)
                {
                    image.Dispose();
                }
                LogManager.Logger.Debug($"Merging region outputs end", null);
            }

        }
    }
}
