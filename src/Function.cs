using System;

namespace Docs.Excel
{
	/// <summary>Abstract class of function.</summary>
	internal abstract class Function
	{
		/// <summary>
		/// The ID is also the key under which Functions stores the object, so it must be unique
		/// across all functions.
		/// </summary>
		protected Int16 _ID;
		protected String _Name;
		public string LocalName;
		
		// Minumum available count of param of function.
		protected byte _MinPar;
		// Maximum available count of param of function.
		protected byte _MaxPar;
		/// <summary>
		/// _RetClass and _ParamClass hold single-letter class codes such as 'V'. Each constructor
		/// fills _ParamClass with one code per allowed parameter.
		/// </summary>
		protected char _RetClass;
		/// <summary>If MinPar == MaxPar fale else true.</summary>
		public bool IsFuncVar
		{
			// A fixed-arity function such as ABS has min = max = 1 and so is not variable.
			get { if (_MinPar != _MaxPar) return true; else return false;}
		}
		/// <summary>Minumum avilable amount of param of function.</summary>
		public  byte NumOfArgMin
		{
			get{ return _MinPar;}
		}	
		/// <summary>Maximum avilable amount of param of function.</summary>
		public byte NumOfArgMax
		{
			get { return _MaxPar;}
		}

		protected char[] _ParamClass;
		/// <summary>Return function ID in system function array.</summary>
		public short ID
		{
			get {return _ID;}
		}		
		/// <summary>Return name of function </summary>
		public string Name
		{
			get { return _Name;}
		}
		public char[] ParamClass
		{
			get {return _ParamClass;}
		}
		
		public char RetClass
		{
			get {
				return _RetClass;
			}
		}

		/// <summary>Return true if name is the name or the local name of function.</summary>
		public virtual bool HasName(string name)
		{
			// The comparison is exact and case-sensitive, so callers must pass an upper-case name.
			if (_Name == name || LocalName == name) return true;
			return false;
		}

		/// <summary>Procedure of function calculation.
		/// <para>Return object.</para>
		/// </summary>
		public abstract object Calculate(object[] Values);
	}
}
