/*
 * Builds an arithmetic cage puzzle on a square CellMatrix and checks a player's answer against it.
 * GenerateBoard first fills the grid with a Latin square through GenerateNumbers. That method
 * narrows each cell's candidate digits and places forced or randomly guessed digits through
 * SetValue. GenerateCages then joins neighbouring cells into cages, and PickOperation gives each
 * cage an operation and a target computed from the solution digits. The methods share matrix,
 * size, cages and the rotating currentOperation, so size must match the matrix before any method
 * reads it; GenerateBoard and the Matrix setter both set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace WP7Calcoolation.Core
{
    [DataContract]
    public class Board
    {
        /// <summary>
        /// Next operation to try, 1 to 4 for plus, minus, multiply and divide. It keeps advancing
        /// from cage to cage, so operations rotate across the board.
        /// </summary>
        private int currentOperation;
        private List<Cage> cages;
        /// <summary>
        /// Side length of the grid, copied from the matrix. It is not a data member, so after
        /// loading it is restored only through the Matrix setter.
        /// </summary>
        private int size;
        private CellMatrix matrix;
        private static Board instance;

        public Board()
        {
            cages = new List<Cage>();
            // Millisecond % 4 + 1 gives a start between 1 and 4, so the first cage's operation
            // varies between boards.
            currentOperation = DateTime.Now.Millisecond % 4 + 1;
        }

        /// <summary>
        /// Order matters here: cage targets are computed from the CellValue digits, so the numbers
        /// must be filled before GenerateCages runs. Cages from an earlier board are replaced.
        /// </summary>
        public void GenerateBoard(CellMatrix matrix)
        {               
            size=matrix.MatrixSize;
            this.matrix=matrix;
            GenerateNumbers();
            GenerateCages();
            
            
        }
        

        /// <summary>
        /// Tries operations, starting at currentOperation, until one fits the cage's solution
        /// digits, then sets Operation and Result. Plus and Multiply always fit. Minus and Divide
        /// fit only two-cell cages, so a larger cage falls through to the next operation in the
        /// rotation.
        /// </summary>
        public void PickOperation(Cage cage)
        {
            bool legendary = false;
            while (!legendary)
            {
                // Wraps the counter so the rotation runs from 4 back to 1.
                if (currentOperation == 5)
                {
                    currentOperation = 1;
                }

                switch (currentOperation)
                {
                    case 1:
                        cage.Operation = Operations.Plus;
                        int summation = 0;
                        foreach (Cell cell in cage.CellList)
                        {
                            // CellValue holds the solution digit as a string, so it is parsed
                            // before it is added.
                            summation += Convert.ToInt32(cell.CellValue);
                        }
                        cage.Result = summation;
                        legendary = true;
                        break;
                    case 2:
                        cage.Operation = Operations.Minus;
                        // For a cage of any other size, legendary stays false and the loop moves
                        // on to the next operation.
                        if (cage.CellList.Count == 2)
                        {
                            int subtraction = 0;
                            subtraction = Convert.ToInt32(cage.CellList[0].CellValue) - Convert.ToInt32(cage.CellList[1].CellValue);
                            // Takes the larger digit minus the smaller, whatever the cell order.
                            // For example, 2 and 5 first give 2-5=-3, then 5-2=3. Equal digits
                            // give no positive result and fall through.
                            if (subtraction > 0)
                            {
                                cage.Result = subtraction;
                                legendary = true;
                            }
                            else
                            {
                                subtraction = Convert.ToInt32(cage.CellList[1].CellValue) - Convert.ToInt32(cage.CellList[0].CellValue);
                                if (subtraction > 0)
                                {
                                    cage.Result = subtraction;
                                    legendary = true;
                                }
                            }

                        }
                        break;

                    case 3:
                        cage.Operation = Operations.Multiply;
                        int multiplication=1;
                        foreach (Cell cell in cage.CellList)
                        {
                            multiplication *= Convert.ToInt32(cell.CellValue);
                        }
                        cage.Result = multiplication;
                        legendary = true;
                        break;
                    case 4:
                        cage.Operation = Operations.Divide;
                        
                        if (cage.CellList.Count == 2)
                        {
                            int div = 0;
                            int remainder = 0;
                            // Divides both ways and keeps whichever order divides exactly. For
                            // example, 2 and 6 give 2/6=0 with remainder 2, then 6/2=3 with
                            // remainder 0, so Result is 3. Digits 3 and 4 fail both ways, and the
                            // loop wraps round to Plus.
                            div = Convert.ToInt32(cage.CellList[0].CellValue) / Convert.ToInt32(cage.CellList[1].CellValue);
                            remainder = Convert.ToInt32(cage.CellList[0].CellValue) - (div * Convert.ToInt32(cage.CellList[1].CellValue));
                            if (remainder == 0)
                            {
                                cage.Result = div;
                                legendary = true;
                            }
                            else
                            {
                                div = Convert.ToInt32(cage.CellList[1].CellValue) / Convert.ToInt32(cage.CellList[0].CellValue);
                                remainder = Convert.ToInt32(cage.CellList[1].CellValue) - (div * Convert.ToInt32(cage.CellList[0].CellValue));
                                if (remainder == 0)
                                {
                                    cage.Result = div;
                                    legendary = true;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                
                // Advances even after a success, so the next cage starts from the following
                // operation.
                currentOperation++;
            }

        }

        /// <summary>
        /// Returns true only when every column and row holds the digits 1 to size exactly once and
        /// every cage's own test passes, all read from UserValue. Each line's values are sorted and
        /// concatenated, then compared with the control string. For size 4, a line entered as
        /// 3,1,4,2 becomes "1234" and matches. A line of 2,2,3,4, or any line with an empty 0, does
        /// not match.
        /// </summary>
        public bool TestResult()
        {
            bool returnValue = true;
            string control = "";
            for (int i = 1; i <= size; i++)
            {
                control += i.ToString();
            }
            
            
            // kolumny
            List<int> list = new List<int>();
            string s="";
            for (int column = 0; column < size; column++)
            {
                 list = new List<int>();
                 s = "";
                for (int row = 0; row < size; row++)
                {
                        list.Add(matrix.Cell(column,row).UserValue);
                }
                list.Sort();
                for (int ii = 0; ii < size; ii++)
                {
                    s += list[ii].ToString();
                }
                returnValue = returnValue && s.Equals(control);


            }

            // wiersze
            for (int row = 0; row < size; row++)
            {
                list = new List<int>();
                s = "";
                for (int column = 0; column < size; column++)
                {
                    list.Add(matrix.Cell(column, row).UserValue);
                }
                list.Sort();
                for (int ii = 0; ii < size; ii++)
                {
                    s += list[ii].ToString();
                }
                returnValue = returnValue && s.Equals(control);


            }


            // Once a line check has failed, && skips the remaining cage tests.
            foreach (Cage cage in cages)
            { 
                returnValue=returnValue&&cage.TestResult();
            }
            return returnValue;
        }

        /// <summary>
        /// Fills every cell's CellValue so each row and column holds 1 to size once. Each pass
        /// prunes candidates with pair and triple rules, then places any unsolved cell that has one
        /// candidate left. If there is none, it guesses a random candidate in a cell with the
        /// fewest choices, and the pass repeats. The loop ends only when a pass places nothing and
        /// no cell still reads "0".
        /// </summary>
        private void GenerateNumbers()
        {

           // Starts from a fresh grid in which every cell may take any digit.
           matrix.Reset();
           Random random = new Random();
           string number;
           int minimalSize = size;
           int maximalSize=0;
           bool restart=true;
           while(restart)
           {
               restart=false;
               // Rozpatruj dswie kolumny jeśli w obu w tych samych polach występują takie same liczby to usuń te liczby z wymiarów
               if (!restart)
               {
                   // Pair rule: within each line of cells that share the outer index, a cell may
                   // have two candidates and exactly one later cell may have the same two. Those
                   // two digits must then sit in those two cells, so they are removed from every
                   // other cell in the line that has more than one candidate. For example, two
                   // cells with "24" leave a third cell's "1234" as "13".
                   for (int column = 0; column < size; column++)
                   {
                       string values = "";
                       Point p1 = new Point(0, 0);
                       Point p2 = new Point(0, 0);
                       int okCounter = 0;
                       for (int row = 0; row < size - 1; row++)
                       {
                           if (matrix.Cell(row, column).CellValidValues.Length == 2)
                           {
                               p1 = new Point(row, column);
                               values = matrix.Cell(row, column).CellValidValues;
                               okCounter = 1;
                               for (int row2 = row + 1; row2 < size; row2++)
                               {
                                   if (matrix.Cell(row2, column).CellValidValues.Length == 2 && matrix.Cell(row2, column).CellValidValues == values && row2 != row)
                                   {
                                       p2 = new Point(row2, column);
                                       okCounter++;
                                   }
                               }
                               if (okCounter == 2)
                               {
                                   for (int r = 0; r < size; r++)
                                   {
                                       if (r != p1.X && r != p2.X && matrix.Cell(r, column).CellValidValues.Length > 1)
                                       {
                                           if (matrix.Cell(r, column).CellValidValues.Contains(values[0]))
                                           {
                                               matrix.Cell(r, column).CellValidValues = matrix.Cell(r, column).CellValidValues.Replace(values[0].ToString(), "");
                                           }
                                           if (matrix.Cell(r, column).CellValidValues.Contains(values[1]))
                                           {
                                               matrix.Cell(r, column).CellValidValues = matrix.Cell(r, column).CellValidValues.Replace(values[1].ToString(), "");
                                           }
                                       }
                                   }
                               }
                           }
                       }
                   }
               }

               // Rozpatruj dswa wiersze jeśli w obu w tych samych polach występują takie same liczby to usuń te liczby z wymiarów
               if (!restart)
               {
                   // Applies the same pair rule to the lines that run across the other index.
                   for (int row = 0; row < size; row++)
                   {
                       string values = "";
                       Point p1 = new Point(0, 0);
                       Point p2 = new Point(0, 0);
                       int okCounter = 0;
                       for (int column = 0; column < size - 1; column++)
                       {
                           if (matrix.Cell(row, column).CellValidValues.Length == 2)
                           {
                               p1 = new Point(row, column);
                               values = matrix.Cell(row, column).CellValidValues;
                               okCounter = 1;
                               for (int column2 = column + 1; column2 < size; column2++)
                               {
                                   if (matrix.Cell(row, column2).CellValidValues.Length == 2 && matrix.Cell(row, column2).CellValidValues == values && column2 != column)
                                   {
                                       p2 = new Point(row, column2);
                                       okCounter++;
                                   }
                               }
                               if (okCounter == 2)
                               {
                                   for (int c = 0; c < size; c++)
                                   {
                                       if (c != p1.Y && c != p2.Y && matrix.Cell(row, c).CellValidValues.Length > 1)
                                       {
                                           if (matrix.Cell(row, c).CellValidValues.Contains(values[0]))
                                           {
                                               matrix.Cell(row, c).CellValidValues = matrix.Cell(row, c).CellValidValues.Replace(values[0].ToString(), "");
                                           }
                                           if (matrix.Cell(row, c).CellValidValues.Contains(values[1]))
                                           {
                                               matrix.Cell(row, c).CellValidValues = matrix.Cell(row, c).CellValidValues.Replace(values[1].ToString(), "");
                                           }
                                       }
                                   }
                               }
                           }
                       }
                   }
               }

               // rozpatruj trzy kolumny
               for (int column = 0; column < size; column++)
               {
                   string values = "";
                   Point point1 = new Point(0, 0);
                   Point point2 = new Point(0, 0);
                   Point point3 = new Point(0, 0);
                   int okCounter = 0;
                   for (int row = 0; row < size - 1; row++)
                   {
                       // Triple rule: a cell may have three candidates, and two more cells in the
                       // line may hold those three or two of them, in the same character order.
                       // The three digits are then confined to those cells and removed from every
                       // other cell in the line.
                       if (matrix.Cell(row, column).CellValidValues.Length == 3)
                       {
                           point1 = new Point(row, column);
                           // Cleared for each new first cell, so matches from an earlier triple
                           // are not carried over.
                           point2 = new Point(0, 0);
                           point3 = new Point(0, 0);
                           values = matrix.Cell(row, column).CellValidValues;
                           char item1 = values[0];
                           char item2 = values[1];
                           char item3 = values[2];
                           okCounter = 1;
                           for (int r = 0; r < size ; r++)
                           {
                               if (matrix.Cell(r, column).CellValidValues.Length > 1 && (matrix.Cell(r, column).CellValidValues == item1.ToString() + item2.ToString() + item3.ToString()
                                                                                     || matrix.Cell(r, column).CellValidValues == item1.ToString() + item2.ToString()
                                                                                     || matrix.Cell(r, column).CellValidValues == item1.ToString() + item3.ToString()
                                                                                     || matrix.Cell(r, column).CellValidValues == item2.ToString() + item3.ToString()))
                               {
                                   if (r != point1.X && r != point2.X && r != point3.X)
                                   {
                                       if (point2.X == 0)
                                       {
                                           point2 = new Point(r, column);
                                       }
                                       else
                                       {
                                           point3 = new Point(r, column);
                                       }
                                       okCounter++;
                                   }
                                   
                                       
                               }
                           }
                           if (okCounter == 3)
                           {
                               for (int r = 0; r < size; r++)
                               {
                                   if (r != point1.X && r != point2.X && r != point3.X )
                                   {
                                       if (matrix.Cell(r, column).CellValidValues.Contains(item1))
                                       {
                                           matrix.Cell(r, column).CellValidValues = matrix.Cell(r, column).CellValidValues.Replace(item1.ToString(), "");
                                       }
                                       if (matrix.Cell(r, column).CellValidValues.Contains(item2))
                                       {
                                           matrix.Cell(r, column).CellValidValues = matrix.Cell(r, column).CellValidValues.Replace(item2.ToString(), "");
                                       }

                                       if (matrix.Cell(r, column).CellValidValues.Contains(item3))
                                       {
                                           matrix.Cell(r, column).CellValidValues = matrix.Cell(r, column).CellValidValues.Replace(item3.ToString(), "");
                                       }
                                   }
                               }
                           }
                       }
                   }
               }

               // Forced singles: an unsolved cell with one candidate left takes it. SetValue then
               // strips that digit from the cell's row and column, which can create more singles,
               // so the pass repeats.
               for (int i = 0; i < size ; i++)
               {
                   for (int j = 0; j < size ; j++)
                   {
                       if (matrix.Cell(j, i).CellValidValues.Length == 1 && matrix.Cell(j, i).CellValue=="0")
                       {
                            number = matrix.Cell(j, i).CellValidValues;
                            SetValue(number, j, i);
                            restart = true;
                       }
                   }
               }

               if (!restart)
               {
                   // Finds the smallest candidate count above one among all cells. Solved cells
                   // hold exactly one candidate, so they are left out.
                   minimalSize = size;
                   for (int i = 0; i < size ; i++)
                   {
                       for (int j = 0; j < size ; j++)
                       {
                           if (matrix.Cell(j, i).CellValidValues.Length < minimalSize && matrix.Cell(j, i).CellValidValues.Length>1)
                           {
                               minimalSize = matrix.Cell(j, i).CellValidValues.Length;
                           }
                           if (matrix.Cell(j, i).CellValidValues.Length > maximalSize)
                           {
                               maximalSize = matrix.Cell(j, i).CellValidValues.Length;
                           }
                       }
                   }
                   for (int i = 0; i < size; i++)
                   {
                       for (int j = 0; j < size; j++)
                       {
                           number = "0";
                           if (matrix.Cell(j, i).CellValue == "0")
                           {
                               // Guesses in the first unsolved cell, scanning row by row, whose
                               // candidate count is minimalSize. For example, "24" gives Next(1,3)
                               // of 1 or 2, which picks "2" or "4". Only one guess is made per
                               // pass, so the pruning rules run again before the next guess.
                               if (matrix.Cell(j, i).CellValidValues.Length == minimalSize)
                               {
                                   int wynik = random.Next(1, matrix.Cell(j, i).CellValidValues.Length + 1);
                                   number = matrix.Cell(j, i).CellValidValues.Substring(wynik - 1, 1);

                                   SetValue(number, j, i);
                                   restart = true;
                                   break;
                               }
                           }
                       }
                       // Leaves the outer loop as well once a guess has been placed.
                       if (restart)
                       {
                           break;
                       }
                   }
                   // No cell is left to guess, yet one is unsolved: a guess or a forced digit
                   // struck its last choice, so the grid is filled again from the start.
                   if (!restart && matrix.Cells.Any(cell => cell.CellValue == "0"))
                   {
                       matrix.Reset();
                       restart = true;
                   }
               }
           }
        }

        /// <summary>
        /// Walks the cells row by row and joins each cell not yet in a cage to a random orthogonal
        /// neighbour. A free neighbour starts a new two-cell cage. A caged neighbour is accepted
        /// only in the last row, where no row lies below, so only there can a cage grow past two
        /// cells. Outside the last row, the cell below is still free when a cell's turn comes, so
        /// the retry loop always finds a partner.
        /// </summary>
        private void GenerateCages()
        {
            cages = new List<Cage>();
            bool threePassed = false;
            int dir = 0;
            int columnDir = 0;
            int rowDir = 0;
            Random random = new Random();
            for (int row = 0; row < size; row++)
            {
                
                for (int column = 0; column < size; column++)
				{
                    if (matrix.Cell(column, row).Cage == null)
                    {
                        threePassed = false;
                        while (!threePassed)
                        {
                            // Directions are 1 left, 2 right, 3 up and 4 down; a target outside
                            // the grid is simply retried.
                            dir = random.Next(1, 5);
                            switch (dir)
                            {
                                case 1:
                                    columnDir = column - 1;
                                    rowDir = row;
                                    break;
                                case 2:
                                    columnDir = column + 1;
                                    rowDir = row;
                                    break;
                                case 3:
                                    columnDir = column;
                                    rowDir = row - 1;
                                    break;
                                case 4:
                                    columnDir = column;
                                    rowDir = row + 1;
                                    break;

                            }
                            if (columnDir >= 0 && columnDir < size && rowDir >= 0 && rowDir < size)
                            {
                                Cage currentCage;
                                currentCage = matrix.Cell(columnDir, rowDir).Cage;
                                if (currentCage == null)
                                {
                                    // The neighbour is added first, and the current cell is added
                                    // to the cage below.
                                    currentCage = new Cage();
                                    currentCage.CellList.Add(matrix.Cell(columnDir, rowDir));
                                    matrix.Cell(columnDir, rowDir).Cage = currentCage;
                                }
                                else if (!(currentCage.CellList.Count == 1 || ((column == size - 1 && row == size - 1) || row == size - 1)))
                                {
                                    // Draws another direction rather than joining this cage.
                                    continue;
                                }
                                currentCage.CellList.Add(matrix.Cell(column, row));
                                matrix.Cell(column, row).Cage = currentCage;
                                cages.Add(currentCage);
                                threePassed = true;
                            }
                            
                        }
                        
                    }
				}
            }
            // Targets are set only after every cage is formed, because a cage may still gain cells
            // from the last row.
            foreach (Cage cage in cages)
            {
                this.PickOperation(cage);
            }
            

        }


        /// <summary>
        /// Places a digit by removing it from the candidates of every cell in the row and column,
        /// then writing it as the cell's only candidate and its value. The last two assignments
        /// must come after the loops, because the loops also strip the digit from the target cell
        /// itself.
        /// </summary>
        private void SetValue(string number, int column, int row)
        {
            for (int j = 0; j < size; j++)
            {
                matrix.Cell(j, row).CellValidValues = matrix.Cell(j, row).CellValidValues.Replace(number, "");
            }
            for (int i = 0; i < size; i++)
            {
                matrix.Cell(column, i).CellValidValues = matrix.Cell(column, i).CellValidValues.Replace(number, "");
            }
            matrix.Cell(column, row).CellValidValues = number;
            matrix.Cell(column, row).CellValue = number;
        }
        #region -- Accessors and Mutators

        [DataMember]
        public CellMatrix Matrix
        {
            get { return matrix; }
            // Keeps size in step with the assigned matrix, so TestResult works on a loaded board.
            set { matrix = value; size = value.MatrixSize; }
        }


        /// <summary>
        /// Cell.Cage is not a data member, so cells loaded by the serializer do not point back to
        /// these cages.
        /// </summary>
        [DataMember]
        public List<Cage> Cages
        {
            get { return cages; }
            set {cages = value; }
        }
        #endregion
    }
}
