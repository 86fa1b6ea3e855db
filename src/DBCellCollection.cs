using System.Collections;

namespace Docs.Excel
{
    /// <summary>
    /// Represents collection of DBCell records.
    /// </summary>
    internal class DBCellCollection
    {
        /// <summary>
        /// Collection of DBCell records.
        /// </summary>
        ArrayList DBCells;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public DBCellCollection()
        {
            DBCells = new ArrayList();
        }

        /// <summary>
        /// Adds a new DBCell record to collection.
        /// </summary>
        /// <param name="NewDBCell">DBCell object</param>
        public void AddDBCell(DBCell NewDBCell)
        {
            DBCells.Add(NewDBCell);
        }

        /// <summary>
        /// Gets DBCell records from collection.
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>DBCell object</returns>
        public DBCell this[int Index]
        {
            get
            {
                // There is no range check here, so a bad index throws ArgumentOutOfRangeException,
                // and a non-DBCell entry would fail the cast.
                return (DBCell)DBCells[Index];
            }
        }

        /// <summary>
        /// Gets number of DBCells in collection.
        /// </summary>
        public int Count
        {
            get
            {
                return DBCells.Count;
            }
        }

        /// <summary>
        /// Clears collection.
        /// </summary>
        public void Clear()
        {
            DBCells.Clear();
        }
    }
}
