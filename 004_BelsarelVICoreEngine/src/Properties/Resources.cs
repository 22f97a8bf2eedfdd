/*
 * Supplies fixed English texts for log messages and profiling section names, as properties that
 * return literals.
 */
namespace Belsarel.VI.Core.Engine.Properties
{
    /// <summary>
    /// 日志与性能分析的文本。
    /// </summary>
    internal static class Resources
    {
        internal static string Log_CallingNativeAPI => "Calling the native API.";
        internal static string Log_CallingNativeAPI_Failed => "Converting the native output failed.";
        internal static string Log_ConvertOutput => "Converting the native output.";
        internal static string Log_MergingSplitInput => "Merging the split input.";
        internal static string Log_MergingSplitInput_End => "Merged the split input.";
        /// <summary>
        /// This text ends with a space and Log_ImageResized starts with a comma. They read as one
        /// sentence when a width sits between them and a height follows.
        /// </summary>
        internal static string Log_PredictImageResized => "Predict image padded to width ";
        internal static string Log_ImageResized => ", height ";
        internal static string Log_PredictImageResizeFailed => "Padding the predict image failed.";
        internal static string Profile_BatchPrediction => "Batch prediction";
        internal static string Profile_SinglePrediction => "Single prediction";
        internal static string Profile_ConvertInput => "Convert input";
        internal static string Profile_CallingNativeAPI => "Calling native API";
    }
}
