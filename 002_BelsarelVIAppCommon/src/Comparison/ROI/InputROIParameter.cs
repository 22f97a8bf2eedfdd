/*
 * Provides a serializable ROI parameter preset to the Input method.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.Comparison.ROI
{
    [DataContract]
    [Serializable]
    public class InputROIParameter : ROIParameter 
    {
        /// <summary>
        /// Fixes the method to Input and passes 0 as the base constructor's second argument.
        /// </summary>
        public InputROIParameter() : base(ROIMethod.Input, 0) { }
    }
}
