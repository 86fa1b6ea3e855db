/*
 * Defines FormulaException under ExcelException, plus four subclasses of it for cell-address,
 * function-id and operand errors. Each type only forwards a message, or a message and inner
 * exception, to its base. A handler for FormulaException therefore catches all five types, and a
 * handler for ExcelException catches them too.
 */
namespace Docs.Excel
{
  using System;

  internal class FormulaException : ExcelException
  {
    public FormulaException(string Message)
      : base(Message)
    {
    }

    /// <summary>
    /// Keeps the wrapped exception as InnerException so the underlying cause stays reachable.
    /// </summary>
    public FormulaException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  internal class AddressOfCellException : FormulaException
  {
    public AddressOfCellException(string Message)
      : base(Message)
    {
    }

    public AddressOfCellException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  internal class IdOfFunctionException : FormulaException
  {
    public IdOfFunctionException(string Message)
      : base(Message)
    {
    }

    public IdOfFunctionException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  internal class NotFoundOperandException : FormulaException
  {
    public NotFoundOperandException(string Message)
      : base(Message)
    {
    }

    public NotFoundOperandException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  internal class OperandOfFunctionException : FormulaException
  {
    public OperandOfFunctionException(string Message)
      : base(Message)
    {
    }

    public OperandOfFunctionException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }
}
