/*
 * Cell-range error type under ExcelException; both constructors pass their message and inner
 * exception straight to the base.
 */
namespace Docs.Excel
{
  using System;

  internal class ExcelCellRangeException : ExcelException
  {
    public ExcelCellRangeException(string Message)
      : base(Message)
    {
    }

    public ExcelCellRangeException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }
}
