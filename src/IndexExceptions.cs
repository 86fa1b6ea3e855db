/*
 * Builds a two-level index-error hierarchy: ExcelIndexException sits under ExcelException, with
 * cell, column, row and worksheet subclasses beneath it. Every constructor forwards straight to
 * its base, so the types differ only in what a catch clause can select. Catching
 * ExcelIndexException handles all four kinds at once.
 */
namespace Docs.Excel
{
  using System;

  /// <summary>
  /// Excel Index Exception. 
  /// </summary>
  internal class ExcelIndexException : ExcelException
  {
    public ExcelIndexException(string Message)
      : base(Message)
    {
    }

    /// <summary>
    /// The cause passed here becomes InnerException on the Exception base, unchanged.
    /// </summary>
    public ExcelIndexException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  /// <summary>
  /// Cell Index Exception. 
  /// </summary>
  internal class ExcelCellIndexException : ExcelIndexException
  {
    public ExcelCellIndexException(string Message)
      : base(Message)
    {
    }

    public ExcelCellIndexException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  /// <summary>
  /// Column Index Exception.
  /// </summary>
  internal class ExcelColumnIndexException : ExcelIndexException
  {
    /// <summary>
    /// Catch this type alone to separate column errors from the row, cell and worksheet errors that
    /// share its parent.
    /// </summary>
    public ExcelColumnIndexException(string Message)
      : base(Message)
    {
    }

    public ExcelColumnIndexException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  /// <summary>
  /// Row Index Exception.
  /// </summary>
  internal class ExcelRowIndexException : ExcelIndexException
  {
    public ExcelRowIndexException(string Message)
      : base(Message)
    {
    }

    public ExcelRowIndexException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }

  /// <summary>
  /// Worksheet Index Exception. 
  /// </summary>
  internal class ExcelWorksheetIndexException : ExcelIndexException
  {
    public ExcelWorksheetIndexException(string Message)
      : base(Message)
    {
    }

    public ExcelWorksheetIndexException(string Message, Exception innerException)
      : base(Message, innerException)
    {
    }
  }
}
