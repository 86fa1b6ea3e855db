/*
 * Reads, collects and writes merged cell ranges in a binary record. The record constructor reads a
 * 16-bit count and then that many ranges, AddMERGEDCELLS adds a range only if no equal one is
 * present, and WriteTo writes the header, count and ranges. Count and WriteTo use Num rather than
 * the list size, so Num must change together with the list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// Describes a collection of merged cell ranges.
	/// </summary>
	internal class MergeredExcelCellsCollection
	{
		private Int16 Num;
		private List<MergedExcelCells> MegeredCells;

		public MergeredExcelCellsCollection( GenericBiff Biff )
		{
			try
			{
				MegeredCells = new List<MergedExcelCells>();
				Stream DataStream = new MemoryStream( Biff.Data );
				BinaryReader TempReader = new BinaryReader( DataStream );
				// If the count read here is negative, the loop runs zero times.
				Num = TempReader.ReadInt16();
				for ( int i = 0; i < Num; i++ )
				{
					MegeredCells.Add( new MergedExcelCells( TempReader ) );
				}
			}
			catch ( Exception ex )
			{
				// Any read failure, including data shorter than the count says, is wrapped in this
				// exception.
				throw new ExcelDataFormatException( "Invalid data of MergedCells record.", ex );
			}
		}

		public MergeredExcelCellsCollection()
		{
			Num = 0;
			MegeredCells = new List<MergedExcelCells>();
		}

		public MergedExcelCells this[int Index] { get { return MegeredCells[Index]; } }

		public void AddMERGEDCELLS( MergedExcelCells MegeredCell )
		{
			// MergedExcelCells.Equals decides whether two ranges match, and the loop checks every
			// entry without stopping at the first match.
			Boolean nocopy = true;
			foreach ( MergedExcelCells mc in MegeredCells )
			{
				if ( mc.Equals( MegeredCell ) )
				{
					nocopy = false;
				}
			}
			if ( nocopy )
			{
				MegeredCells.Add( MegeredCell );
				Num++;
			}
		}

		public Int32 Count { get { return Num; } }

		public void WriteTo( WorkbookWriter writer )
		{
			writer.NotCryptedWrite( (Int16)RecordName.MERGEDCELLS );
			// The length is the 2-byte count plus 8 bytes per range; for example, 3 ranges give 2
			// + 24 = 26.
			writer.NotCryptedWrite( (Int16)( 2 + Num * 8 ) );
			writer.Write( Num );
			foreach ( MergedExcelCells MEC in MegeredCells )
			{
				// Each bound is cast to 16 bits, in the same order as the 8 bytes counted in the
				// length.
				writer.Write( (Int16)MEC.FirstRow );
				writer.Write( (Int16)MEC.LastRow );
				writer.Write( (Int16)MEC.FirstColumn );
				writer.Write( (Int16)MEC.LastColumn );
			}
		}
	}
}
