/*
 * Builds a natural cubic spline through a list of control points and samples it into an array of
 * fixed size. CreateMatrix must be called first: it solves for the second derivatives at the
 * points and stores per-segment coefficients in _A, _B and _C. CreateInterpolateArray then reads
 * those arrays for the same points and clamps each sample to a given range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// スプライン補間のクラス
    /// </summary>
    public class SplineInterpolation
    {
        /// <summary>
        /// スプライン補間の係数a
        /// </summary>
        private double[] _A = null;

        /// <summary>
        /// スプライン補間の係数b
        /// </summary>
        private double[] _B = null;

        /// <summary>
        /// スプライン補間の係数c
        /// </summary>
        private double[] _C = null;

        #region CreateInterpolateArray
        
        /// <summary>
        /// 補間配列を作成する
        /// </summary>
        /// <param name="points">基準点が定義されたPointDコレクション</param>
        /// <param name="size">配列のサイズ</param>
        /// <param name="minValue">配列の最小値</param>
        /// <param name="maxValue">配列の最大値</param>
        /// <returns>補間配列</returns>
        public double[] CreateInterpolateArray(List<PointD> points, int size, double minValue = double.MinValue, double maxValue = double.MaxValue)
        {
            if(points == null)
                throw new ArgumentNullException(nameof(points));

            var buffer = new double[size];

            // An empty list throws from First before the try, so that case is not logged.
            var minX = points.First().X;
            // The curve spans the first to the last point's X in size samples; with X from 0
            // to 255 and size 256, the step is 1, so the last sample lands on the final X.
            // Points must be sorted by X.
            var width = (points.Last().X - minX) / (size - 1);

            //制御点の添字
            var n = 1;
            try
            {
                for (int idx = 0; idx < size; ++idx)
                {
                    var curveX = minX + (width * idx);
                    // n moves to the next segment once a sample passes the current control point,
                    // so a sample exactly at a point's X still comes from the segment ending
                    // there. For points (0,0), (1,1), (2,0) and size 5, the step is 0.5 and n
                    // becomes 2 at X 1.5, not at X 1.
                    if (curveX > points[n].X)
                    {
                        ++n;
                    }

                    var dx = curveX - points[n - 1].X;
                    // Evaluates C*dx^3 + B*dx^2 + A*dx + y for segment n in nested form, with dx
                    // measured from points[n-1]. In the example, the sample at X 0.5 is ((-0.5*0.5
                    // + 0)*0.5 + 1.5)*0.5 = 0.6875.
                    var y = (((_C[n] * dx + _B[n]) * dx) + _A[n - 1]) * dx + points[n - 1].Y;
                    // Clamping keeps overshoot between points inside [minValue, maxValue]; with
                    // the default bounds nothing is clamped.
                    buffer[idx] = Math.Max(Math.Min(y, maxValue), minValue);
                }

                return buffer;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("補間配列の作成中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion

        #region CreateMatrix

        /// <summary>
        /// スプライン補間の係数(a:ベクトル, b :ベクトル, c : ベクトル)を生成する
        /// </summary>
        /// <param name="points">基準点が定義されたPointDコレクション</param>
        public void CreateMatrix(List<PointD> points)
        {
            if (points == null)
                throw new ArgumentNullException(nameof(points));

            var nCount = points.Count;

            _A = new double[nCount];
            _B = new double[nCount];
            _C = new double[nCount];

            var alpha = new double[nCount];
            var beta = new double[nCount];

            var h = new double[nCount];
            var d = new double[nCount];
            var r = new double[nCount];

            var mc1 = nCount - 2;
            try
            {
                double w, t;
                // Sets up the tridiagonal system alpha*r[i-1] + 2*r[i] + beta*r[i+1] = d[i] for
                // the inner points, where r holds second derivatives. For (0,0), (1,1), (2,0) this
                // gives alpha 0.5, beta 0.5 and d[1] = 6*(-1 - 1)/2 = -6.
                for (var idx = 1; idx <= mc1; ++idx)
                {
                    w = points[idx].X - points[idx - 1].X;

                    var T = points[idx + 1].X - points[idx].X;

                    alpha[idx] = w / (w + T);
                    beta[idx] = 1.0 - alpha[idx];

                    var a = (points[idx + 1].Y - points[idx].Y) / T;
                    var b = (points[idx].Y - points[idx - 1].Y) / w;

                    d[idx] = 6.0 * ((a - b) / (w + T));
                    h[idx] = 2.0;
                }

                // Forward elimination scales each row by its diagonal and removes the lower term
                // from the next row; with only one inner point the loop does not run.
                for (var i = 1; i <= mc1 - 1; ++i)
                {
                    beta[i] /= h[i];
                    d[i] /= h[i];

                    h[i + 1] -= alpha[i + 1] * beta[i];
                    d[i + 1] -= alpha[i + 1] * d[i];
                }

                // Back substitution. r[0] and r[nCount-1] keep their initial 0, which makes the
                // spline natural; in the example r[1] = -6/2 = -3.
                r[mc1] = d[mc1] / h[mc1];

                for (var idx = mc1 - 1; idx >= 1; idx--)
                {
                    r[idx] = d[idx] - (beta[idx] * r[idx + 1]);
                }

                // _A holds the first derivatives at the points. A[0] is the first slope corrected
                // by the curvature, here 1 - (1*(-3))/6 = 1.5. Each later A adds the integral of
                // the linearly varying second derivative, giving A[1] = 0 and A[2] = -1.5.
                t = points[1].X - points[0].X;
                _A[0] = (points[1].Y - points[0].Y) / t - ((t * r[1]) / 6.0);

                var mCount1 = mc1 + 1;
                for (var i = 1; i <= mCount1; ++i)
                {
                    w = points[i].X - points[i - 1].X;
                    _A[i] = _A[i - 1] + w * (r[i - 1] + r[i]) / 2.0;
                    // _C[i] and _B[i] are the cubic and quadratic coefficients of segment i, so
                    // index 0 of both is never set; in the example C[1] = -0.5, B[1] = 0, C[2] =
                    // 0.5 and B[2] = -1.5.
                    _C[i] = (r[i] - r[i - 1]) / (6.0 * w);
                    _B[i] = r[i - 1] / 2.0;
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("スプライン補間の係数の作成中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
