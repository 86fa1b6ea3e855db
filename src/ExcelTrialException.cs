/*
 * Trial-related error type under ExcelException; each constructor only forwards its message and
 * inner exception to the base.
 */
namespace Docs.Excel
{
  using System;

  internal class ExcelTrialException : ExcelException
  {
    public ExcelTrialException(string Message)
      : base(Message)
    {
    }

    public ExcelTrialException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }
}
