/*
 * Holds one grid square: the solution digit as a string, which is "0" until placed, and its
 * remaining candidate digits. It also holds the player's entry as an int, which is 0 while empty,
 * its position, and the cage it belongs to.
 */
using System.Runtime.Serialization;

namespace WP7Calcoolation.Core
{
    /// <summary>
    /// IsReference makes the serializer write a cell once and refer back to it, so one cell object
    /// stays shared wherever it is reached.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Cell
    {
        private string cellValue;
        private string cellValidValues;
        private int userValue;
        private Cage cage;
        private int column;
        private int row;
        
        public Cell()
        {
            
        }


        #region -- Accessors and Mutators

        [DataMember]
        public string CellValue
        {
            get { return cellValue; }
            set { cellValue = value; }
        }

        [DataMember]
        public string CellValidValues
        {
            get { return cellValidValues; }
            set { cellValidValues = value; }
        }

        /// <summary>
        /// Excluded from serialization, so a loaded cell has no cage link.
        /// </summary>
        [IgnoreDataMember]
        public Cage Cage
        {
            get { return cage; }
            set { cage = value; }
        }

        [DataMember]
        public int Column
        {
            get { return column; }
            set { column = value; }
        }

        [DataMember]
        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        [DataMember]
        public int UserValue
        {
            get { return userValue; }
            set { userValue = value; }
        }
        #endregion
    }
}
