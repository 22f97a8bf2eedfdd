/*
 * Holds fixed English log texts used when aggregate result files are written. Each property
 * returns the same literal on every read, so the texts cannot be changed at run time.
 */
namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// ログ・画面に出す文言です（元はリソースファイル）。
    /// </summary>
    public static class Resource
    {
        public static string AggregateResultProvider_ExportSegmentationCsv_ImageNotExist => "The image or its score map could not be read; it is left out of the aggregate result.";

        public static string AggregateResultProvider_ExportSegmentationCsv_FileLoadException => "The segmentation aggregate result could not be written.";

        public static string AggregateResultProvider_ExportClassificationCsv_FileLoadException => "The classification aggregate result could not be written.";
    }
}
