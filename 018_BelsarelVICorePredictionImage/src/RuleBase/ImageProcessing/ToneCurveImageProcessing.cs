/*
 * Applies a tone curve to an image through a 256-entry byte lookup table. Setting Points rebuilds
 * the table at once: a straight line for exactly two points, a spline otherwise. Process then only
 * hands that table to the image's LUT call. The table is not serialized itself; it is rebuilt when
 * the serializer sets Points.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [System.Serializable]
    [DataContract]
    public class ToneCurveImageProcessing : IImageProcessing
    {
        private IList<ToneCurveIOPoint> _Points;
        [IgnoreDataMember]
        private byte[]? Table;
        private const int TableSize = 256;

        [DataMember(Name = "points")]
        public IList<ToneCurveIOPoint> Points
        {
            get => _Points;
            set
            {
                _Points = value;
                // Each point becomes a PointD with Input as X and Output as Y. A null list throws
                // here, from Select.
                var pointList = _Points.Select(a => new PointD(a.Input, a.Output)).ToList();
                Table = pointList.Count == 2 ? CreateLinearTable(pointList) : CreateSplineTable(pointList);
            }
        }

        public ToneCurveImageProcessing(IList<ToneCurveIOPoint> points)
        {
            Points = points;
        }


        /// <summary>
        /// トーンカーブ
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            try
            {
                image.LUT(Table!);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(nameof(ToneCurveImageProcessing), ex);
                throw;
            }
        }


        /// <summary>
        /// 1次の線形補間でToneカーブを作成する。
        /// </summary>
        private static byte[] CreateLinearTable(IReadOnlyCollection<PointD> pointList)
        {
            var table = new byte[TableSize];

            // Only the outputs of the first and last points are used, and the table runs evenly
            // from one to the other over indices 0 to 255. E.g. outputs 0 and 255 give a step of
            // 1, so table[i] = i; outputs 255 and 0 give the inverted curve.
            double x1 = pointList.First().Y;
            double x2 = pointList.Last().Y;
            double xwidth = (x2 - x1) / (TableSize - 1);

            for (int i = 0; i < TableSize; i++)
            {
                table[i] = (byte)Math.Round(x1 + xwidth * i, MidpointRounding.AwayFromZero);
            }

            return table;
        }


        /// <summary>
        /// スプラインでToneカーブを作成する。
        /// </summary>
        private static byte[] CreateSplineTable(List<PointD> pointList)
        {
            var spline = new SplineInterpolation();
            spline.CreateMatrix(pointList);
            // Each interpolated value is rounded half away from zero before the byte cast, so
            // 127.5 becomes 128.
            return spline.CreateInterpolateArray(pointList, TableSize, 0, 255).Select(a => (byte)Math.Round(a, MidpointRounding.AwayFromZero)).ToArray();

        }
    }
}
