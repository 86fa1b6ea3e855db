/*
 * Builds and queries a static registry of spreadsheet functions, operators and error strings used
 * when evaluating formulas. InitFunctions must run first: it picks a location index from the
 * current culture, constructs the listed functions with it, keys each by its ID, and fills the
 * operator and error tables that the other methods read. Lookups go by name through each
 * function's HasName or by ID through the sorted list, and Calculate hands an allowed ID to the
 * matching function's Calculate. The remaining helpers classify strings and objects as numbers,
 * booleans, operators, errors or sheet names, and convert values to doubles or times, mostly
 * parsing under the en-US culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Collections;




namespace Docs.Excel
{
	/// <summary>
	/// Class support methodes of work with the functions of Excel.<br></br> 
	/// Provite the creation of the functions.<br></br> 
	/// Calculation of the functions and operands.
	/// EXAMPLE:<br></br> 
	/// //Call function SIN:<br></br> 
	/// double RadianParam = Math.PI/2 //Math.PI = 3.14159265358979<br></br>
	/// object[] param = new object[1];//Call the internal functions SIN,COS,TAN.<br></br> 
	/// //if them have 1 operation<br></br> 
	/// param[0] = RadianParam;    //param must be equal double<br></br> 
	/// double dResult = SIN.Calculate(param);//Result retutn as double<br></br> 
	/// 
	/// </summary>
	internal class Functions
	{
		//<summary>Array of avalible function.</summary> 
		//<remarks>Index of function in this array is her operand ID.
		//<example> Operand "+" have ID equal 3, and this is positon in ArrOperators array.</example></remarks>
		internal static SortedList<short, Function> FunctionsList;
		//<summary>Array of avalible operators.</summary> 
		//<remarks>Index of operator in this array is her operand ID.
		//<example> Operand "+" have ID equal 3, and this is positon in ArrOperators array.</example></remarks>
		private static SortedList<byte, string> IDOfOperators;
		
		/// <summary>
		/// Holds the seven error strings in the order they are added; IsErorr compares against them
		/// exactly and case-sensitively.
		/// </summary>
		private static List<string> ErrorList;
		/// <summary>
		/// Index from 0 to 6 chosen from the culture in InitFunctions and passed to each function
		/// constructor to select its localized name; ExcelDateToCSharp also passes it to
		/// FunctionTIMEVALUE.
		/// </summary>
		internal static int LocId;
		
		/// <summary>
		/// Set only at the very end of InitFunctions, so it stays false if any constructor throws
		/// partway through.
		/// </summary>
		internal static bool IsInitialized = false;
		
		/// <summary>Initialize list of Operators and List of function. For using functions in workbook.</summary> 
		public static void InitFunctions()
		{
			// Maps the current culture's LCID to a location index; although the default branch is
			// written first, only LCIDs not listed in any case fall to index 0. Example: LCID 1031
			// gives 2 and 3082 gives 3.
			switch (System.Globalization.CultureInfo.CurrentCulture.LCID)
			{
				default:
					LocId = 0;
					// en
					break;
				case 20:
				case 1044:
				case 2068:
					// no
					LocId = 1;
					break;
				case 7:
				case 1031:
				case 2055:
				case 4103:
				case 5127:
					// de
					LocId = 2;
					break;
				case 10:
				case 2058:
				case 3082:
				case 4106:
				case 5130:
				case 6154:
				case 7178:
				case 8202:
				case 9226:
				case 10250:
				case 11274:
				case 12298:
				case 13322:
				case 14346:
				case 15370:
				case 16394:
				case 17418:
				case 18442:
				case 19466:
				case 20490:
					// es
					LocId = 3;
					break;
				case 12:
				case 1036:
				case 2060:
				case 3084:
				case 4108:
				case 5132:
				case 6156:
					// fr
					LocId = 4;
					break;
				case 16:
				case 1040:
				case 2064:
					// it
					LocId = 5;
					break;
				case 22:
				case 1046:
				case 526358:
					// pt
					LocId = 6;
					break;
			}
			// A fresh list replaces any earlier one, so calling InitFunctions again rebuilds the
			// functions with the then-current culture. Keys are function IDs, and assigning
			// through the indexer means a later function whose ID is already present replaces the
			// earlier one without error.
			FunctionsList = new SortedList<short, Function>();
			// FunctionCOUNT is the only function here built without the location index.
			Function function = new FunctionCOUNT();
			FunctionsList[function.ID] = function;
			function = new FunctionIF(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionISERROR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSUM(LocId);
			FunctionsList[function.ID] = function;
			
			function = new FunctionAVERAGE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionMIN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionMAX(LocId);
			FunctionsList[function.ID] = function;
			
			function = new FunctionDOLLAR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionFIXED(LocId);
			FunctionsList[function.ID] = function;
			
			function = new FunctionSIN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionCOS(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionTAN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionARCTAN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionPI(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSQRT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionEXP(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionLN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionLOG10(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionABS(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionINT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSIGN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionROUND(LocId);
			FunctionsList[function.ID] = function;
			
			//Functions for work with string
			
			function = new FunctionREPT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionMID(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionLEN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionVALUE(LocId);
			FunctionsList[function.ID] = function;
			
			//Function for work with logic operators
			
			function = new FunctionTRUE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionFALSE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionAND(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionOR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionNOT(LocId);
			FunctionsList[function.ID] = function;
			
			//Function for work with operators
			
			function = new FunctionMOD(LocId);
			FunctionsList[function.ID] = function;
			
			//Functions for work with Date/Time
			
			function = new FunctionTEXT(LocId);
			FunctionsList[function.ID] = function;
			
			function = new FunctionRAND(LocId);
			FunctionsList[function.ID] = function;
			
			function = new FunctionDATE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionTIME(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionDAY(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionMONTH(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionYEAR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionWEEKDAY(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionHOUR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionMINUTE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSECOND(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionNOW(LocId);
			FunctionsList[function.ID] = function;

			// New Functions
			function = new FunctionATAN2(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionASIN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionACOS(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionLOG(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionCHAR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionLOWER(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionUPPER(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionPROPER(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionLEFT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionRIGHT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionEXACT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionTRIM(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionREPLACE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSUBSTITUTE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionCODE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionDATEVALUE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionTIMEVALUE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSLN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSYD(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionPRODUCT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionFACT(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionTRUNC(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionROUNDUP(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionROUNDDOWN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionTODAY(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSINH(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionCOSH(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionCOMBIN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionEVEN(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionFLOOR(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionCEILING(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionODD(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSUMSQ(LocId);
			FunctionsList[function.ID] =function;
			function = new FunctionCONCATENATE(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionPOWER(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionRADIANS(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionDEGREES(LocId);
			FunctionsList[function.ID] = function;
			function = new FunctionSUBTOTAL(LocId);
			// The function list is complete at this point, but Calculate still accepts only the
			// IDs named in its switch.
			FunctionsList[function.ID] = function;
			
			//Filling of operands array
			IDOfOperators = new System.Collections.Generic.SortedList<byte, string>();
			// Keys are operator IDs; 1, 2, 16 and 17 stay unused, and GetOperatorID relies on the
			// sorted key order to map a symbol back to its key.
			IDOfOperators[3] =  "+";
			IDOfOperators[4] =  "-";
			IDOfOperators[5] =  "*";
			IDOfOperators[6] =  "/";
			IDOfOperators[7] =  "^";
			IDOfOperators[8] =  "&";
			IDOfOperators[9] =  "<";
			IDOfOperators[10]=  "<=";
			IDOfOperators[11]=  "=";
			IDOfOperators[12]=  ">=";
			IDOfOperators[13]=  ">";
			IDOfOperators[14]=  "<>";
			
			IDOfOperators[15] =  ":";
			// The underscore-prefixed entries are distinct symbols from plain "+" and "-", so
			// IsOperator and GetOperatorID match them only when the text includes the underscore.
			IDOfOperators[18] =  "_+";
			IDOfOperators[19] =  "_-";
			IDOfOperators[20] =  "%";
			IDOfOperators[21] =  "(";
			IDOfOperators[22] =  ")";
			IDOfOperators[23] =  ";";
			
			// Capacity matches the seven entries added below.
			ErrorList = new List<string>(7);

			ErrorList.Add("#NULL!"); //All Locates
			ErrorList.Add("#DIV/0!"); //All Locates
			ErrorList.Add("#VALUE!"); //All Locates
			ErrorList.Add("#REF!");//All Locates
			ErrorList.Add("#NAME?");   //All Locales "#"
			ErrorList.Add("#NUM!");    //All Locales "#"
			ErrorList.Add("#N/A");     //All Locales "#"
			
			IsInitialized = true;
		}

		/// <summary>By name of function return her object of function for calculation.</summary> 
		/// <remarks>Procedure GetAllFunctions must launch before.</remarks>
		/// <example>GetFunction("COUNT").Calculate(parameters)</example>
		/// <param name="FunctionName">Name of function</param>
		/// <returns>Object of function</returns>
		public static Function GetFunction(string FunctionName)
		{
			// Scans functions in ascending ID order and returns the first whose name or local name
			// equals the upper-cased input, so a name shared by two functions resolves to the
			// lower ID. Only the input is upper-cased, so a stored name in mixed case would never
			// match. Throws NullReferenceException if InitFunctions has not run or FunctionName is
			// null.
			System.Collections.Generic.IList<short> KeysList = FunctionsList.Keys;
			short I;
			for (I = 0;I <KeysList.Count;I++)
			{
				if (FunctionsList[KeysList[I]].HasName(FunctionName.ToUpper())) return FunctionsList[KeysList[I]];
			}
			// Reached only when no registered function matches; for example "abs" finds ABS after
			// upper-casing, while "ABSX" throws here.
			throw new Exception("Function " + FunctionName + " is not supported");
		}
		
		/// <summary>By name of function return her object of function for calculation.</summary> 
		/// <remarks>Procedure GetAllFunctions must launch before.</remarks>
		/// <example>Calculate(GetFunction("COUNT"), parameters)</example>
		/// <param name="FunctionID">ID of function</param>
		/// <returns>Object of function</returns>
		
		public static Function GetFunction(short ID)
		{
			// Checking first turns an unknown ID into an Exception with a message instead of the
			// KeyNotFoundException the indexer would throw.
			if (!FunctionsList.ContainsKey(ID))
				throw new Exception("Function whith have " + ID + " is not supported");
			return FunctionsList[ID];
		}
		/// <summary>Return ID of operator.</summary>
		/// <param name="Operator">Char of operator</param>
		/// <returns>Operator ID</returns>
		/// <exception cref="ExcelInvalidParamException"> Operator is not operator</exception>
		public static byte GetOperatorID(string Operator)
		{
			// ContainsValue makes the match exact and case-sensitive, so "<>" is found while "< >"
			// throws.
			if (!IDOfOperators.ContainsValue(Operator)) 
				throw new Exception("Dont correct operator " + Operator + ".");
			// IndexOfValue gives a position in key order, and Keys at that same position is the
			// symbol's ID; for example "+" sits at position 0 and maps to 3, and "(" maps to 21.
			int i = IDOfOperators.IndexOfValue(Operator);
			IList<byte> Keys = IDOfOperators.Keys;
			return Keys[i];
		}
		/// <summary>Return is obj 2D ref.</summary> 
		/// <param name="obj">Some object</param>
		/// <returns>is 2D ref</returns>
		public static bool Is2DRef(object obj)
		{
			try
			{
				// Only whether the cast succeeds matters: any object that is not a _2DRef throws
				// InvalidCastException, which the catch turns into false.
				_2DRef dobj = (_2DRef)obj;
			}
			catch (System.Exception) //Not a referene
			{
				return false;
			}
			return true;
		}
		/// <summary>Return boolean param is it bool or no</summary> 
		/// <param name="EnterString">Initial string</param>
		/// <returns>is bool</returns>
		public static bool IsBool(string EnterString)
		{
			// Upper-cases the input before comparing it with the names of the functions registered
			// under IDs 34 and 35, so "true" and "True" both count. Both IDs must be registered,
			// otherwise the indexer throws KeyNotFoundException.
			EnterString= EnterString.ToUpper();
			if (FunctionsList[34].HasName(EnterString) || FunctionsList[35].HasName(EnterString)) return true;
			else return false;
		}
		
		/// <summary>Return boolean param is it double or no</summary> 
		/// <param name="EnterString">Initial string</param>
		/// <returns>is double</returns>
		public static bool IsDouble(string EnterString)
		{
			double InitObject;
			// Parses with NumberStyles.Any under en-US regardless of the current culture, so text
			// such as "1,234.5", "1e3" and "(3)" counts as a double while "abc" does not.
			return double.TryParse(EnterString,System.Globalization.NumberStyles.Any,new System.Globalization.CultureInfo("en-US",false),out InitObject);
		}
		
		/// <summary>Return boolean param is it double or no</summary> 
		/// <param name="obj">Initial object</param>
		/// <returns>is double</returns>
		public static bool IsDouble(object obj)
		{
			// Converting with en-US first keeps a double's decimal point as ".", which the en-US
			// parse accepts; null becomes an empty string and yields false.
			return IsDouble(Convert.ToString(obj,new System.Globalization.CultureInfo("en-US",false)));
		}
		/// <summary>Return boolean param is it function or no</summary> 
		/// <param name="FunctionName">Initial string</param>
		/// <returns>is function</returns>
		public static bool IsFunction(string FunctionName)
		{
			// Same ascending-ID scan as GetFunction by name, but reports false instead of throwing
			// when nothing matches.
			System.Collections.Generic.IList<short> KeysList = FunctionsList.Keys;
			short I;
			for (I = 0;I <KeysList.Count;I++)
			{
				if (FunctionsList[KeysList[I]].HasName(FunctionName.ToUpper())) return true;
			}
			return false;
		}
		/// <summary>Return boolean param is it long or no</summary> 
		/// <param name="obj">Initial obj</param>
		/// <returns>is long</returns>
		public static bool IsNumber(object obj)
		{
			string EnterString;
			// Converting with en-US turns a double like 2.5 into "2.5", which the integer parse
			// then rejects.
			EnterString = Convert.ToString(obj,new System.Globalization.CultureInfo("en-US",false));
			return IsNumber(EnterString);
		}
		
		/// <summary>Return boolean param is it long or no</summary> 
		/// <param name="EnterString">Initial string</param>
		/// <returns>is long</returns>
		public static bool IsNumber(char EnterChar)
		{
			string EnterString;
			// A single digit such as '7' counts; any other character, including '-' on its own,
			// does not.
			EnterString = Convert.ToString(EnterChar);
			return IsNumber(EnterString);
		}				
		/// <summary>Return boolean param is it long or no</summary> 
		/// <param name="EnterString">Initial string</param>
		/// <returns>is long</returns>
		public static bool IsNumber(string EnterString)
		{
			long InitObject;
			// long.TryParse here uses the current culture's integer rules, so only whole numbers
			// within the long range pass; "12" is true, while "1.5" and "99999999999999999999" are
			// false.
			return long.TryParse(EnterString,out InitObject);
		}
		/// <summary>Return boolean param is it operator or no</summary> 
		/// <param name="obj">Initial object</param>
		/// <returns>is operator</returns>
		public static bool IsOperator(object obj)
		{
			// Compares the en-US text of obj exactly against the operator symbols, so "<=" is an
			// operator but "=<" is not.
			return IDOfOperators.ContainsValue(Convert.ToString(obj,new System.Globalization.CultureInfo("en-US",false)));
		}
		
		/// <summary>Return boolean param is it excel error or no</summary> 
		/// <param name="enterString">Initial string</param>
		/// <returns>is Error</returns>
		public static bool IsErorr(string EnterString)
		{
			// Exact, case-sensitive match; "#DIV/0!" is recognised while "#div/0!" is not.
			foreach (string ErrorString in ErrorList)  
				if (ErrorString == EnterString) return true;
			return false;
		}
		
		/// <summary>Return boolean param is it excel error or no</summary> 
		/// <param name="obj">Initial object</param>
		/// <returns>is Error</returns>
		public static bool IsErorr(object obj)
		{
			// Non-string values go through their en-US text, so only objects whose text equals one
			// of the error strings count.
			return IsErorr(Convert.ToString(obj,new System.Globalization.CultureInfo("en-US",false)));
		}
		
		
		/// <summary>Return true if string is name of worsheet</summary>
		/// <param name="EnterString">String that check</param>
		/// <returns>Is wsheet name</returns>
		public static bool IsWorsheetName(string EnterString, ExcelWorksheet WSheet)
		{
			System.String[] Parts=null;
			// Splits on ':' and returns true as soon as any piece equals a worksheet name exactly,
			// so both "Sheet1" and "Sheet1:Sheet3" count when a sheet named Sheet1 exists.
			Parts=EnterString.Split(':');
			// Sheet names come from the worksheet's parent workbook, so every sheet in that
			// workbook is checked, not only WSheet.
			System.String[] WSheetNames = WSheet.ParentWbook.Worksheets.Names;
			foreach (string Part in Parts)
				foreach (string WSheetName in WSheetNames)
					if (Part == WSheetName) return true;
			return false;
		}
		/// <summary>Calculate result of function by her iden.</summary>
		/// <param name="ID">ID of function</param>
		/// <param name="Values">Value array for them function calculation</param>
		/// <returns>Result of function</returns>
		public static object Calculate(short FunctionID, object[] Values)
		{
			// Every listed case makes the same lookup, so the switch acts as a list of allowed
			// IDs: an ID registered in InitFunctions but absent here throws IdOfFunctionException,
			// and a listed ID with no registered function throws KeyNotFoundException from the
			// indexer. A new function therefore needs both registration and a case here.
			switch (FunctionID)
			{
				case 0:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 1:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 3:
					return FunctionsList[FunctionID].Calculate(Values);
				case 4:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 5:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 6:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 7:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 13:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 14:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 15:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 16:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 17:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 18:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 19:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 20:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 21:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 22:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 23:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 24:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 25:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 26:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 27:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 30:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 31:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 32:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 33:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 34:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 35:
					return FunctionsList[FunctionID].Calculate(Values);
				case 36:
					return FunctionsList[FunctionID].Calculate(Values);
				case 37:
					return FunctionsList[FunctionID].Calculate(Values);
				case 38:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 39:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 48:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 63:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 65:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 66:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 67:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 68:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 69:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 70:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 71:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 72:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 73:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 74:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 97:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 98:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 99:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 109:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 111:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 112:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 113:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 114:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 115:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 116:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 117:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 118:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 119:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 120:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 121:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 140:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 141:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 142:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 143:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 183:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 184:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 197:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 212:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 213:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 221:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 229:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 230:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 276:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 279:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 285:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 288:
					return FunctionsList[FunctionID].Calculate(Values);
					
				case 298:
					return FunctionsList[FunctionID].Calculate(Values);
				
				case 321:
					return FunctionsList[FunctionID].Calculate(Values);
				case 336:
					return FunctionsList[FunctionID].Calculate(Values);
				case 337:
					return FunctionsList[FunctionID].Calculate(Values);
				case 342:
					return FunctionsList[FunctionID].Calculate(Values);
				case 343:
					return FunctionsList[FunctionID].Calculate(Values);
				case 344:
					return FunctionsList[FunctionID].Calculate(Values);
				default: 
					// Unlisted IDs, for example 2 or 8, end here.
					throw new IdOfFunctionException("Function Id = "+FunctionID+ " is not supported.");
			}
		}
		
		/// <summary>Convert the time part of an Excel date value to DateTime</summary>
		/// <param name="Values">original values</param>
		/// <returns>result date</returns>
		internal static DateTime ExcelDateToCSharp(object[] Values)
		{
			double Time;
			double Day;
			// A numeric first argument is taken as a day count whose fraction is the time, so
			// 45000.25 keeps 0.25. Otherwise the whole argument array goes to FunctionTIMEVALUE,
			// and its result is used as the time.
			if (IsDouble(Values[0]))
			{
				Day = Convert.ToDouble(Values[0],new System.Globalization.CultureInfo("en-US",false));
				// The remainder keeps the sign, so -1.25 gives -0.25 and the time is subtracted
				// from the base date.
				Time = Day % 1;
			}
			else
				Time = Convert.ToDouble(new FunctionTIMEVALUE(LocId).Calculate(Values));
			// The result keeps this base date; only the time fraction is added to it.
			DateTime dt = new DateTime(1899,12,31,0,0,0);
			// Trace for 0.5: 0.5 × 1000000000 = 500000000, divided by 115740740 gives about 4.32,
			// times 10000 gives about 43200.0003, which rounds to 43200 seconds, so the result
			// reads 12:00:00. Rounding to whole seconds drops the small excess the divisor leaves.
			Time*=1000000000;
			Time/=115740740;
			Time*=10000;
			Time = Math.Round(Time);
			dt = dt.AddSeconds(Time);
			return dt;
		}
		
		/// <summary>Convert array of objecst to array of double</summary>
		/// <param name="obj">original array</param>
		/// <returns>result array</returns>
		/// <exception cref="Excel.OperandOfFunctionException"> Operand in function is not double</exception>
		public static double[] ObjectToDouble(object[] obj)
		{
			// Parses with en-US, like IsDouble, so results do not depend on the current culture.
			System.Globalization.CultureInfo EnUSCC = new System.Globalization.CultureInfo("en-US",false);
			double[] arRes = new double[obj.Length];
			for (int I=0;I<obj.Length;I++)
			{
				// Null and empty entries are skipped and stay 0, so {"2", null, ""} gives {2, 0,
				// 0}; the null check comes first, so ToString is never called on null.
				if (obj[I] != null && obj[I].ToString() != "")
				{
					if (!IsDouble(obj[I]))
					{
						// The first non-numeric entry stops the whole conversion, and no partial
						// array is returned.
						throw new OperandOfFunctionException("Operand is not double.");
					}					
					arRes[I] = Convert.ToDouble(obj[I],EnUSCC);
				}				
			}
			return arRes;
		}
		/// <summary>
		/// Returns numeric text parsed as a double; any other text is packed into a fixed
		/// eight-byte pattern that is read back as a double.
		/// </summary>
		public static double ValidValueOfFormula(string Value)
		{
			// Upper-casing first lets lower-case boolean names and error strings match below; a
			// null Value throws NullReferenceException.
			Value = Value.ToUpper();
			double Result;
			// Each non-numeric branch changes only bytes 0 and 2 of this pattern before
			// BitConverter reads the eight bytes, in the machine's byte order, as a double; any
			// other non-numeric text returns the pattern unchanged.
			byte[] ByRes = {0,0,0,0,0,0,0xFF,0xFF};
			if (!IsDouble(Value))
			{
				// Empty text sets byte 0 to 3 and leaves byte 2 at 0.
				if (Value == "") 
				{
					ByRes[0] = 0x3;
					Result = BitConverter.ToDouble(ByRes,0);
				}
				else if (IsBool(Value))
				{
					// Booleans set byte 0 to 1, and set byte 2 to 1 when the text names the
					// function under ID 34, or to 0 for the one under ID 35.
					ByRes[0] = 0x1;
					if (FunctionsList[34].HasName(Value))
						ByRes[2] = 0x1;
					else
						ByRes[2] = 0x0;
					Result = BitConverter.ToDouble(ByRes,0);
				}
				else if (IsErorr(Value))
				{
					// Errors set byte 0 to 2 and byte 2 to the value ErrorType.GetIdOfError
					// returns for the string.
					ByRes[0] = 0x2;
					ByRes[2] = ErrorType.GetIdOfError(Value);
					Result = BitConverter.ToDouble(ByRes,0);
				}
				else
					Result = BitConverter.ToDouble(ByRes,0);
				
				
			}
			else
			{
				// Numeric text, including forms like "1e3" that IsDouble accepts, is parsed with
				// en-US.
				Result = Convert.ToDouble(Value,new System.Globalization.CultureInfo("en-US",false));
			}
			return Result;
		}	
	}
}
