using System.Globalization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// A class that provides multipurpose extension methods for<see cref="double"/> type.
    /// </summary>
    public static class DoubleExtensions
    {
        #region メソッド

        /// <summary>
        /// Converts <paramref name="fraction" /> to a whole number.
        /// </summary>
        /// <typeparam name="T">Integer type to return.</typeparam>
        /// <param name="fraction">The fraction to convert to a whole number.</param>
        /// <param name="significantFigures">The amount of significant digits in the fraction.</param>
        /// <returns><paramref name="fraction" /> converted to a whole number.</returns>
        public static T GetFractionAsWholeNumber<T>(this double fraction, int significantFigures)
            where T : struct
        {
            // Exit if the type supplied is not a number.
            if (!default(T).IsNumber())
            {
                // A non-numeric T yields default(T) rather than an exception. A numeric T must be
                // wide enough: byte with 0.999 and 3 figures gives 999, and ChangeType throws
                // OverflowException.
                return default;
            }

            // Factor the negative sign for outputted numbers.
            int sign = fraction < 0 ? -1 : 1;

            // Round the absolute value entire parts of the fraction.
            fraction = Math.Abs(fraction);
            // Working on the magnitude makes truncation drop the whole part toward zero, and the
            // sign is restored at the end. For example, 3.14159 with 3 figures gives 141, -2.75
            // with 2 gives -75, and 0.05 with 2 gives 5.
            double entireParts = Math.Truncate(fraction);

            // Extracts the fractional parts of the fraction.
            fraction -= entireParts;

            // Exit if the fractional parts fraction is less than or equal to zero, or is not a number.
            if (fraction <= 0 || double.IsInfinity(fraction) || double.IsNaN(fraction))
            {
                // A zero fraction returns 0. An infinite input also ends here, since infinity
                // minus its truncation is NaN. With zero or negative figures the fraction stays
                // below 1 and truncates to 0.
                return (T)Convert.ChangeType(0, typeof(T), CultureInfo.InvariantCulture);
            }

            // While there are still significant digits in the fraction to convert to whole number...
            while (significantFigures > 0)
            {
                // Shifts the whole number one spot to left. This converts the left-most
                // significant (non-zero) digit of the fraction to a whole number.
                fraction *= 10;

                // Remove significant digit(s) if any.
                significantFigures--;
            }

            // Returns the fraction as a whole number.
            return (T)Convert.ChangeType((Math.Truncate((decimal)fraction) * sign), typeof(T), CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
