/*
 * Holds one cage of the puzzle: its cells, plus the operation and target result that
 * Board.PickOperation sets. TestResult applies the operation to the players' UserValue entries and
 * compares the outcome with the target. Plus and Multiply use every cell, while Minus and Divide
 * read only the first two cells and accept them in either order.
 */
using System;
using System.Collections.Generic;

namespace WP7Calcoolation.Core
{
    public class Cage
    {
        private int result;
        private List<Cell> cellList;
        private Operations operation;

        public Cage()
        {
            cellList = new List<Cell>();
        }

        /// <summary>
        /// An empty cage returns false. Minus passes when either difference equals the target; for
        /// example, a target of 3 with entries 2 and 5 gives 2-5=-3, then 5-2=3.
        /// </summary>
        public bool TestResult()
        {
            bool returnValue = false;
            if (cellList.Count > 0)
            {
                switch (this.operation)
                {
                    case Operations.Plus:
                        int sum = 0;
                        foreach (Cell cell in this.cellList)
                        {
                            // An empty cell counts as 0, so a partly filled cage can still match.
                            // For example, a target of 5 passes with entries 5 and 0; the row and
                            // column checks in Board catch that case.
                            sum += Convert.ToInt32(cell.UserValue);
                        }
                        if (sum == result)
                        {
                            returnValue = true; 
                        }
                        break;
                    case Operations.Minus:
                        int sub = 0;
                        sub = Convert.ToInt32(cellList[0].UserValue) - Convert.ToInt32(cellList[1].UserValue);
                        if (sub == result)
                        {
                            returnValue = true;
                        }
                        else
                        {
                            sub = Convert.ToInt32(cellList[1].UserValue) - Convert.ToInt32(cellList[0].UserValue);
                            if (sub == result)
                            {
                                returnValue = true;
                            }
                        }
                         break;
                    case Operations.Multiply:
                         int multiplication = 1;
                        foreach (Cell cell in this.cellList)
                        {
                            multiplication *= Convert.ToInt32(cell.UserValue);
                        }
                        if (multiplication == result)
                        {
                            returnValue = true;
                        }
                        break;
                    case Operations.Divide:
                        int div = 0;
                        int remainder = 0;
                        
                        // An unfilled cell has UserValue 0 and fails the cage before either division.
                        if (cellList[0].UserValue == 0 || cellList[1].UserValue == 0)
                        {
                            break;
                        }
                        div = Convert.ToInt32(cellList[0].UserValue) / Convert.ToInt32(cellList[1].UserValue);
                        remainder = Convert.ToInt32(cellList[0].UserValue) - (div * Convert.ToInt32(cellList[1].UserValue));
                        // Needs an exact division in one order. A target of 3 with entries 2 and 6
                        // fails on 2/6=0, then passes on 6/2=3 with remainder 0.
                        if (div == result && remainder == 0)
                        {
                            returnValue = true;
                        }
                        else
                        {
                            div = Convert.ToInt32(cellList[1].UserValue) / Convert.ToInt32(cellList[0].UserValue);
                            remainder = Convert.ToInt32(cellList[1].UserValue) - (div * Convert.ToInt32(cellList[0].UserValue));
                            if (div == result && remainder == 0)
                            {
                                returnValue = true;
                            }

                        }
                        break;
                }   
            }
            return returnValue;
        }
        #region -- Accessors and Mutators

        /// <summary>
        /// Target value, computed from the solution digits.
        /// </summary>
        public int Result
        {
            get { return result; }
            set { result = value; }
        }

        public List<Cell> CellList
        {
            get { return cellList; }
            set { cellList = value; }
        }
        
        public Operations Operation
        {
            get { return operation; }
            set { operation = value; }
        }
        #endregion
    }
}
