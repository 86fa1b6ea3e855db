using System;

namespace Docs.Excel
{
    /// <summary>
    /// Provides math helper functions
    /// </summary>
    class MathUtilities
    {
        /// <summary>
        /// Figures used to round the number to a designated ammount of decimal places
        /// </summary>
        private static int[] powers = { 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

        /// <summary>
        /// This function is used to round a particular number
        /// </summary>
        /// <param name="number">The number to be rounded</param>
        /// <param name="decimal_places">The places the number will be rounded to. The total range for this 
        /// fucntion is 0-9</param>
        /// <returns>The rounded number.</returns>

        public static double round(double number, int decimal_places)
        {

            /* n is used to generate large number in order to 'round' 
                        * the decimal expansion to the given number of decimal places.
                        */
            if (decimal_places < 0 || decimal_places > 9)
            {

                // The range 0 to 9 matches the ten entries in powers; anything else would index
                // outside it.
                throw new ArgumentException("Precision out of range [0,9]", "decimal_places");
            }
            // Example: round(1.25, 1) gives 12.5 + 0.5 = 13, then 13 / 10 = 1.3.
            int n = powers[decimal_places];

            // Floor the scaled value, so halves round up on both sides of zero (-1.26 gives
            // -12.1, then -13); a double holds what an int cannot.
            double y = Math.Floor(number * n + 0.5);

            //divide back to the designated decimal places.
            return y / n;
        }//method

        /// <summary>
        /// Converts radians to degrees
        /// </summary>
        /// <param name="radians"></param>
        /// <returns></returns>
        public static double rad2deg(double radians)
        {
            // π radians give 180 degrees.
            return radians / Math.PI * 180.0;
        }//method

        /// <summary>
        /// Converts dregrees to radians
        /// </summary>
        /// <param name="degrees"></param>
        /// <returns></returns>
        public static double deg2rad(double degrees)
        {
            // 180 degrees give π radians.
            return degrees * Math.PI / 180.0;
        }//method
    }
}
