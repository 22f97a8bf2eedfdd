/*
 * Task output that bundles other task outputs with the source image and string parameters. Only
 * the task outputs are serialized; Image and Parameters are runtime-only and set solely by the
 * constructor, so a deserialized instance has them null. The lookups return null instead of
 * throwing when the data is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    public class TaskOutputList : TaskOutput
    {
        [DataMember(Name = "taskOutputs")]
        private List<ITaskOutput> _TaskOutputs;
        public List<ITaskOutput> TaskOutputs { get => _TaskOutputs; }

        [IgnoreDataMember]
        public Dictionary<string, string> Parameters { get; }

        [IgnoreDataMember]
        public IImage Image { get; }

        public TaskOutputList()
        {
            
        }

        public TaskOutputList(List<ITaskOutput> taskOutputs, IImage image, Dictionary<string, string> parameters = null)
        {
            // Stores the caller's list itself, so later changes to it show through TaskOutputs.
            _TaskOutputs = taskOutputs;

            Image = image;

            Parameters = parameters;
        }

        /// <summary>
        /// Returns the first output whose name matches exactly; null when none matches or the list
        /// is null.
        /// </summary>
        public ITaskOutput GetTaskOutput(string name)
        {
            return TaskOutputs?.FirstOrDefault(a => a.Name == name);
        }

        public string GetParameter(string name)
        {
            return Parameters == null || !Parameters.TryGetValue(name, out string value) ? null : value;
        }

        public double? GetParameterAsNumeric(string name)
        {
            // A null Parameters dictionary and a missing key both give null.
            if(Parameters?.ContainsKey(name) != true)
            {
                return null;
            }

            // Parses with the current culture, so the accepted decimal separator depends on it;
            // unparsable text such as "abc" returns null.
            if (!double.TryParse(Parameters[name], out double value))
            {
                return null;
            }

            return value;
        }
    }
}
