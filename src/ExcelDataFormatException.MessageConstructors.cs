/*
 * Adds message-only and message-plus-cause constructors to the partial ExcelDataFormatException,
 * both forwarding unchanged to ExcelException.
 */
namespace Docs.Excel
{
  using System;

  internal partial class ExcelDataFormatException : ExcelException
  {
    public ExcelDataFormatException(string Message)
      : base(Message)
    {
    }

    public ExcelDataFormatException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }
}
