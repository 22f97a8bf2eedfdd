/*
 * Container for script results. The blob, point pair and line pair dictionaries and the numeric
 * output list are created empty in the constructor, and afterwards only their contents change. The
 * file name prefix, by contrast, can be replaced. Its members line up with the arguments of
 * ScriptInspectionItemConditionOutput's constructor.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    public class ScriptParameterOutput
    {
        /// <summary>
        /// These fields are readonly, so each property returns the same collection instance for the
        /// object's lifetime.
        /// </summary>
        private readonly Dictionary<string, List<IBlob>> blobsDictionary;
        private readonly List<double> scriptIOOutput;
        private readonly Dictionary<string, List<PointPair>> pointPairsDictionary;
        private readonly Dictionary<string, List<LinePair>> linePairsDictionary;
        private string fileNamePrefix;

        public Dictionary<string, List<IBlob>> BlobsDictionary => blobsDictionary;
        public List<double> ScriptIOOutput => scriptIOOutput;
        public Dictionary<string, List<PointPair>> PointPairsDictionary => pointPairsDictionary;
        public Dictionary<string, List<LinePair>> LinePairsDictionary => linePairsDictionary;
        public string FileNamePrefix { get => fileNamePrefix; set => fileNamePrefix = value; }

        public ScriptParameterOutput()
        {
            blobsDictionary = new Dictionary<string, List<IBlob>>();
            scriptIOOutput = new List<double>();
            pointPairsDictionary = new Dictionary<string, List<PointPair>>();
            linePairsDictionary = new Dictionary<string, List<LinePair>>();
        }
    }
}
