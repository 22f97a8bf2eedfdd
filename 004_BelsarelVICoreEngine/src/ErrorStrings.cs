/*
 * Supplies fixed English error texts for the engine. The two ArgumentNull entries hold parameter
 * names rather than sentences.
 */
namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 错误信息。
    /// </summary>
    internal static class ErrorStrings
    {
        internal static string ArgumentNull_Image => "image";
        internal static string ArgumentNull_Items => "items";
        internal static string ImagesIsEmpty => "The image list is empty.";
        internal static string ImageSizeMustBeTheSame => "All images must have the same size, channel count and depth.";
        internal static string NativeSegmenterIsDisposed => "The native segmenter is not loaded or has been disposed.";
    }
}
