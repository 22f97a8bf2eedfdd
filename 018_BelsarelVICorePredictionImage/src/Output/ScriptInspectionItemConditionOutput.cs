/*
 * Condition output of a script inspection item. It holds named groups of blobs, point pairs and
 * line pairs, a list of numeric script outputs, a file name prefix and a total result. Every
 * member except TotalResult is set only through the constructor.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    public class ScriptInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        /// <summary>
        /// Sums the list sizes across all three dictionaries, counting a null or empty dictionary
        /// as 0. For example, blobs {a:2, b:1} plus point pairs {p:3} with no line pairs gives 6.
        /// ScriptIOOutput is not counted.
        /// </summary>
        public int Count => (BlobsDictionary?.Any() == true ? BlobsDictionary.Values.Sum(x => x.Count) : 0) +
                            (PointPairsDictionary?.Any() == true ? PointPairsDictionary.Values.Sum(x => x.Count) : 0) +
                            (LinePairsDictionary?.Any() == true ? LinePairsDictionary.Values.Sum(x => x.Count) : 0);

        [DataMember(Name = "blobsDictionary")]
        public Dictionary<string, List<IBlob>> BlobsDictionary { get; private set; }
        [DataMember(Name = "scriptIOOutput")]
        public List<double> ScriptIOOutput { get; private set; }
        [DataMember(Name = "pointPairsDictionary")]
        public Dictionary<string, List<PointPair>> PointPairsDictionary { get; private set; }
        [DataMember(Name = "linePairsDictionary")]
        public Dictionary<string, List<LinePair>> LinePairsDictionary { get; private set; }
        [DataMember(Name = "fileNamePrefix")]
        public string FileNamePrefix { get; private set; }
        [DataMember(Name = "totalResult")]
        public bool TotalResult { get; set; }

        public ScriptInspectionItemConditionOutput(bool result,
            Dictionary<string, List<IBlob>> blobsDictionary,
            List<double> scriptIOOutput, Dictionary<string, List<PointPair>> pointPairsDictionary,
            Dictionary<string, List<LinePair>> linePairsDictionary, string fileNamePrefix)
        {
            // Result is inherited. TotalResult is not set here and stays false until assigned.
            Result = result;

            // The list and dictionaries are stored by reference, not copied.
            ScriptIOOutput = scriptIOOutput;
            BlobsDictionary = blobsDictionary;
            PointPairsDictionary = pointPairsDictionary;
            LinePairsDictionary = linePairsDictionary;
            FileNamePrefix = fileNamePrefix;
        }
    }
}
