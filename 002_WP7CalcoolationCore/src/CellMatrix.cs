/*
 * Stores the grid as one flat list in row-major order, and Cell(column, row) reads index row *
 * MatrixSize + column. In a size 4 grid, Cell(1, 2) is index 9.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace WP7Calcoolation.Core
{
    [DataContract]
    public class CellMatrix
    {
        /// <summary>
        /// Leaves Cells empty, so Reset must run before Cell is called.
        /// </summary>
        public CellMatrix()
        {
            Cells = new List<Cell>();
            MatrixSize = 4;
        }

        public CellMatrix(int matrixSize)
        {
            Cells = new List<Cell>();
            MatrixSize = matrixSize;
            this.Reset();

        }

        /// <summary>
        /// Replaces every cell with a new unsolved one whose candidates are all the digits, for
        /// example "1234" for size 4. Any cage links on the old cells are dropped along with them.
        /// </summary>
        public void Reset()
        {
            
            string values = "";
            for (int i = 1; i <= MatrixSize; i++)
            {
                values += i.ToString();
            }
            
            Cells.Clear();

            for (int rowIndex = 0; rowIndex < MatrixSize; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < MatrixSize; columnIndex++)
                {
                    Cell cell = new Cell();
                    cell.CellValue = "0";
                    cell.CellValidValues = values;
                    cell.Column=columnIndex;
                    cell.Row=rowIndex;
                    cell.UserValue = 0;
                    Cells.Add(cell);
                 }
            }
}
        [DataMember]
        public int MatrixSize { get; set; }

        [DataMember]
        public List<Cell> Cells { get; set; }

        public Cell Cell(int column, int row)
        {
            return Cells[row * MatrixSize + column];
        }
    }

        
}
