using System;
using System.Globalization;

namespace Docs.Excel
{
	/// <summary>
	/// For reference use one of data formats "FormatTemplates.xml".
	/// </summary>
	public class DefinedFormats
	{
		/// <summary>
		/// Numerical - 0,00.
		/// </summary>
		public static String Numerical
		{
			// The decimal separator is a hard-coded comma, unlike Currency, which takes it from
			// the current culture.
			get { return "0,00"; }
		}

		/// <summary>
		///Numerical with divided - # ##0,00.
		/// </summary>
		public static String NumericalWithDivided
		{
			get { return "# ##0,00"; }
		}


		/// <summary>
		/// Currency - # ##0,00 СИМВОЛ РУБЛЯ.
		/// </summary>
		public static String Currency
		{
			// Built again on every read from CultureInfo.CurrentCulture, so the string depends on
			// the thread's culture at call time.
			get 
			{
				CultureInfo currCulture= CultureInfo.CurrentCulture; 
				// For a culture with "." as separator and "$" as symbol, this gives "# ##0.00$".
				String currformat = "# ##0" +  currCulture.NumberFormat.NumberDecimalSeparator.ToString()+ "00"+ currCulture.NumberFormat.CurrencySymbol;
				return currformat;
			}
		}

		/// <summary>
		/// Currency $ - # ##0,00$.
		/// </summary>
		public static String CurrencyDollar
		{
			// A fixed string: the comma separator and dollar sign do not follow the culture.
			get { return  "# ##0,00"+"$"; }
		}


		/// <summary>
		/// Financial  - # ##0,00 СИМВОЛ РУБЛЯ.
		/// </summary>
		public static String Financial
		{
			get 
			{
				CultureInfo currCulture = CultureInfo.CurrentCulture; 
				// Built the same way as Currency, so the two return identical strings for a given
				// culture.
				String currformat = "# ##0" + currCulture.NumberFormat.NumberDecimalSeparator+"00" + currCulture.NumberFormat.CurrencySymbol;
				return currformat;
			}
		}

		/// <summary>
		/// Financial $ - # ##0,00$.
		/// </summary>
		public static String FinancicalDollar
		{
			get { return "# ##0,00" + "$"; }
		}



		/// <summary>
		/// Data Month Day One - MM.dd.
		/// </summary>
		public static String Data_Month_Day_One
		{
			get { return "MM.dd"; }
		}

		/// <summary>
		/// Data Month Day Two - MMM.dd.
		/// </summary>
		public static String Data_Month_Day_Two
		{
			get { return "MMM.dd"; }
		}



		/// <summary>
		/// Data Full One - MM.dd.yy.
		/// </summary>
		public static String DataFullOne
		{
			get { return "MM.dd.yy"; }
		}

		/// <summary>
		/// DataFullTwo - MM.dd.yyyy
		/// </summary>
		public static String DataFullTwo
		{
			get { return "MM.dd.yyyy"; }
		}


		/// <summary>
		/// DataFullThree - MMM.dd.yyyy
		/// </summary>
		public static String DataFullThree
		{
			get { return "MMM.dd.yyyy"; }
		}



		
		/// <summary>
		/// Time AM/PM One - h:mm AM/PM
		/// </summary>
		public static String Time_AMPM_One
		{
			get { return "h:mm AM/PM"; }
		}

		/// <summary>
		/// Time AM/PM Two - h:mm:ss AM/PM
		/// </summary>
		public static String Time_AMPM_Two
		{
			get { return "h:mm:ss AM/PM"; }
		}


		/// <summary>
		/// Time 24-Hour One - hh:mm
		/// </summary>
		public static String Time_24Hour_One
		{
			get { return "hh:mm"; }
		}

		/// <summary>
		/// Time 24-Hour Two - hh:mm:ss
		/// </summary>
		public static String Time_24Hour_Two
		{
			get { return "hh:mm:ss"; }
		}


		/// <summary>
		/// DataTime- MM.dd.yy h:mm
		/// </summary>
		public static String Date_Time
		{
			get { return "MM.dd.yy h:mm"; }
		}


		/// <summary>
		/// Percentage - #0%
		/// </summary>
		public static String Percentage
		{
			// The % in a spreadsheet format multiplies by 100, so 0.25 is shown as 25%.
			get { return "0%"; }
		}

		/// <summary>
		/// Percent divided - 0.00%
		/// </summary>
		public static String PercentageWithDivided
		{
			get { return "0.00%"; }
		}

		/// <summary>
		/// Simple fraction =#  ?/?
		/// </summary>
		public static String SimpleFraction
		{
			// Each ? reserves one digit, so denominators are limited to one digit. For example,
			// 1.25 is shown as 1 1/4.
			get { return "# ?/?" ; }

		}

		/// <summary>
		/// Two-number fraction - # ??/??
		/// </summary>
		public static String TwoNumberFraction
		{
			// With two ? per part, denominators go up to 99.
			get { return "# ??/??"; }

		}

		/// <summary>
		/// Three-number fraction - # ???/???
		/// </summary>
		public static String TreeNumberFraction
		{
			get { return "# ???/???"; }

		}

		/// <summary>
		///  Exponential - #0.00E+00
		/// </summary>
		public static String Exponential
		{
			// For example, 12345 is shown as 1.23E+04.
			get { return "0.00E+00"; }

		}

		/// <summary>
		///  Text - @ 
		/// </summary>
		public static String Textual
		{
			// The @ format shows the cell content as text, exactly as entered.
			get { return "@"; }

		}







	}

}
