/*
 * Applies a bilateral filter to a score map as one score-map processing step. Process rejects a
 * null map, passes the three stored values to the map's BilateralFilter, and logs then rethrows
 * any failure. Nothing is returned, so callers see the outcome only through the map they passed
 * in.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class BilateralScoreMapProcessing : IScoreMapProcessing
    {
        /// <summary>
        /// Stored as given, with no range check, so any value reaches BilateralFilter unchanged.
        /// </summary>
        private int _D;
        private double _SigmaSpace;
        private double _SigmaColor;

        [DataMember(Name = "d")]
        public int D { get => _D; set => _D = value; }

        [DataMember(Name = "sigmaSpace")]
        public double SigmaSpace { get => _SigmaSpace; set => _SigmaSpace = value; }
        [DataMember(Name = "sigmaColor")]
        public double SigmaColor { get => _SigmaColor; set => _SigmaColor = value; }

        public BilateralScoreMapProcessing(int d, double sigmaSpace, double sigmaColor)
        {
            _D = d;

            _SigmaSpace = sigmaSpace;
            _SigmaColor = sigmaColor;
        }

        public void Process(IImage scoreMap, IImage image = null)
        {
            if (scoreMap == null)
            {
                throw new ArgumentNullException(nameof(scoreMap));
            }

            try
            {
                scoreMap.BilateralFilter(_D, _SigmaSpace, _SigmaColor);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("BilateralScoreMapProcessing.Process exception.", ex);

                // A bare throw rethrows the caught exception with its original stack trace once it
                // has been logged.
                throw;
            }
        }
    }
}
