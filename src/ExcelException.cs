/*
 * Root of the library's exception types, derived from ApplicationException, so catching it also
 * catches every subclass.
 */
namespace Docs.Excel
{
  using System;

  internal class ExcelException : ApplicationException
  {
    public ExcelException(string Message)
      : base(Message)
    {
    }

    public ExcelException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }
}
