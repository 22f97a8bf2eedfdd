/*
 * Serializable base option naming the class that an output-processing setting applies to.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class ClassOutputProcessOption : IClassOutputProcessOption
    {
        public string ClassName { get; }
    }
}
