/*
 * Provides numeric helpers for significant-digit rounding and precision values.
 */
using System;

namespace _veltavo.org.util
{
	public class MathEx
	{
		/// <summary>
		/// For 12345 and 3 digits the significand is 10000, 1.2345 rounds to 1.23, giving 12300;
		/// zero or negative values give NaN.
		/// </summary>
		public static double RoundSignificantDigits(double value, int digits) 
		{
			double significand = Math.Pow(10.0, Math.Floor(Math.Log10(value)));
			return Math.Round(value / significand, digits - 1) * significand;
		}

		public static double CalculatePrecisionOfSignificanc (double significanc) 
		{
			return 1-Math.Pow(10.0, -significanc);
		}


		public static double CalculatePrecisionOf (double number) 
		{
			// Equals 1 - 1/number, e.g. 1000 gives 0.999.
			return 1-Math.Pow(10.0, -Math.Log10(number));
		}


	}
}
