/*
 * Tests board generation and checking. `NewBoard` builds a board as the game does, and `BoardOf`
 * and `CageOf` build hand-made grids and cages with the entries already filled. `Holds` is an
 * independent check of cage arithmetic. Against these, the tests verify that generated boards are
 * Latin squares, fully covered by cages of two or more cells whose results fit the solution. They
 * also cover `Board.TestResult`, `Cage.TestResult` and how `PickOperation` chooses an operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WP7Calcoolation.Core;
using Xunit;

namespace WP7Calcoolation.Tests
{
    public class BoardTests
    {
        // As MainPage.CreateNewBoard makes a board.
        internal static Board NewBoard(int size)
        {
            GameState gameState = new GameState(size);
            Board board = new Board();
            board.GenerateBoard(gameState.Matrix);
            return board;
        }

        /// <summary>
        /// Copies each solution digit into the player's entry, which makes the board a correct
        /// answer.
        /// </summary>
        internal static void EnterSolution(Board board)
        {
            foreach (Cell cell in board.Matrix.Cells)
            {
                cell.UserValue = int.Parse(cell.CellValue);
            }
        }

        /// <summary>
        /// The cell's solution and entry are equal, so only the cage arithmetic decides the
        /// outcome.
        /// </summary>
        private static Cell CellOf(int value)
        {
            return new Cell { CellValue = value.ToString(), UserValue = value };
        }

        private static Cage CageOf(Operations operation, int result, params int[] values)
        {
            return new Cage { Operation = operation, Result = result, CellList = values.Select(CellOf).ToList() };
        }

        // A board whose player grid is the given rows, with no cages.
        private static Board BoardOf(int[,] grid)
        {
            // Takes the size from the first dimension; the grid is meant to be square.
            int size = grid.GetLength(0);
            CellMatrix matrix = new CellMatrix(size);
            for (int row = 0; row < size; row++)
            {
                for (int column = 0; column < size; column++)
                {
                    // The array is indexed row first, while `matrix.Cell` takes the column first,
                    // so the literals read as board rows.
                    matrix.Cell(column, row).UserValue = grid[row, column];
                }
            }
            // With no cages, `TestResult` can only judge the rows and columns.
            return new Board { Matrix = matrix, Cages = new List<Cage>() };
        }

        /// <summary>
        /// Minus and Divide need exactly two values. Divide also needs an exact quotient: for 6 and
        /// 2 with result 3, 6 % 2 is 0 and 6 / 2 is 3.
        /// </summary>
        private static bool Holds(Operations operation, int result, List<int> values)
        {
            switch (operation)
            {
                case Operations.Plus:
                    return values.Sum() == result;
                case Operations.Multiply:
                    return values.Aggregate(1, (a, b) => a * b) == result;
                case Operations.Minus:
                    // `result > 0` keeps two equal values, such as 3 and 3 giving 0, from counting
                    // as a Minus cage.
                    return values.Count == 2 && values.Max() - values.Min() == result && result > 0;
                default:
                    return values.Count == 2 && values.Max() % values.Min() == 0 && values.Max() / values.Min() == result;
            }
        }

        [Fact]
        public void NewBoard_IsLatinSquareCutIntoCagesThatHoldForTheSolution()
        {
            for (int attempt = 0; attempt < 20; attempt++)
            {
                // Attempts alternate between sizes 4 and 5.
                int size = 4 + attempt % 2;
                Board board = NewBoard(size);
                // Sorting each row's single-digit strings must give "1234" or "12345", so every
                // digit appears exactly once.
                string digits = string.Concat(Enumerable.Range(1, size));
                for (int i = 0; i < size; i++)
                {
                    Assert.Equal(digits, string.Concat(Enumerable.Range(0, size).Select(column => board.Matrix.Cell(column, i).CellValue).OrderBy(v => v)));
                    Assert.Equal(digits, string.Concat(Enumerable.Range(0, size).Select(row => board.Matrix.Cell(i, row).CellValue).OrderBy(v => v)));
                }

                // With `Distinct`, reaching `size * size` cells and containing every matrix cell
                // proves that each cell is covered by some cage.
                List<Cell> caged = board.Cages.SelectMany(cage => cage.CellList).Distinct().ToList();
                Assert.Equal(size * size, caged.Count);
                Assert.All(board.Matrix.Cells, cell => Assert.Contains(cell, caged));
                foreach (Cage cage in board.Cages)
                {
                    Assert.True(cage.CellList.Count >= 2);
                    Assert.True(Holds(cage.Operation, cage.Result, cage.CellList.Select(cell => int.Parse(cell.CellValue)).ToList()));
                }

                // A fresh board has no entries, so it must not pass.
                Assert.False(board.TestResult());
                EnterSolution(board);
                Assert.True(board.TestResult());
            }

            // A 6x6 fill can strike an unsolved cell's last choice; no cell may be left unsolved.
            for (int attempt = 0; attempt < 3000; attempt++)
            {
                // A `CellValue` of "0" marks a cell the fill never solved; many boards are built
                // because the failure depends on the random fill.
                Assert.DoesNotContain(NewBoard(6).Matrix.Cells, cell => cell.CellValue == "0");
            }
        }

        [Fact]
        public void Board_TestResult_RejectsAWrongDigit()
        {
            Board board = NewBoard(4);
            EnterSolution(board);
            Cell cell = board.Matrix.Cell(1, 2);
            // `% 4 + 1` maps 4 to 1 and otherwise adds one, so the digit always changes.
            cell.UserValue = cell.UserValue % 4 + 1;
            Assert.False(board.TestResult());
        }

        [Fact]
        public void Board_TestResult_RejectsARepeatInARowOrAColumn()
        {
            int[,] latin = { { 1, 2, 3 }, { 2, 3, 1 }, { 3, 1, 2 } };
            // Every row is a permutation, but the first two rows match, so columns repeat a digit,
            // for example 1, 1, 3.
            int[,] sameRows = { { 1, 2, 3 }, { 1, 2, 3 }, { 3, 1, 2 } };
            // Every column is a permutation, but the first two columns match, so each row repeats
            // a digit.
            int[,] sameColumns = { { 1, 1, 3 }, { 2, 2, 1 }, { 3, 3, 2 } };
            Assert.True(BoardOf(latin).TestResult());
            Assert.False(BoardOf(sameRows).TestResult());
            Assert.False(BoardOf(sameColumns).TestResult());
        }

        [Fact]
        public void Cage_TestResult_TakesMinusAndDivideInEitherOrder()
        {
            Assert.True(CageOf(Operations.Minus, 3, 5, 2).TestResult());
            Assert.True(CageOf(Operations.Minus, 3, 2, 5).TestResult());
            // 4 − 2 is 2, not 3.
            Assert.False(CageOf(Operations.Minus, 3, 4, 2).TestResult());
            Assert.True(CageOf(Operations.Divide, 3, 6, 2).TestResult());
            Assert.True(CageOf(Operations.Divide, 3, 2, 6).TestResult());
        }

        [Fact]
        public void Cage_TestResult_FailsAnInexactQuotientAnUnfilledCellAndAnEmptyCage()
        {
            Assert.False(CageOf(Operations.Divide, 3, 7, 2).TestResult());
            Assert.False(CageOf(Operations.Divide, 3, 2, 7).TestResult());
            // A zero entry is an unfilled cell, and it fails even under division.
            Assert.False(CageOf(Operations.Divide, 3, 6, 0).TestResult());
            // An empty Plus cage sums to 0, which equals its result, yet it must still fail.
            Assert.False(CageOf(Operations.Plus, 0).TestResult());
        }

        [Fact]
        public void PickOperation_TakesMinusAndDivideOnlyWhereTheyFit()
        {
            Board board = new Board();
            var seen = new Dictionary<string, HashSet<Operations>>();
            foreach (int[] values in new[] { new[] { 2, 3 }, new[] { 2, 4 }, new[] { 3, 3 }, new[] { 2, 3, 4 } })
            {
                var operations = new HashSet<Operations>();
                // Eight calls per value set collect the operations `PickOperation` chooses.
                for (int call = 0; call < 8; call++)
                {
                    // The cage starts as Plus 0, so passing `Holds` shows that `PickOperation` set
                    // both the operation and the result.
                    Cage cage = CageOf(Operations.Plus, 0, values);
                    board.PickOperation(cage);
                    operations.Add(cage.Operation);
                    Assert.True(Holds(cage.Operation, cage.Result, values.ToList()));
                }
                seen[string.Join(",", values)] = operations;
            }
            // For 2 and 3, Minus gives 1, but 3 % 2 is not 0, so Divide must never be chosen.
            Assert.Contains(Operations.Minus, seen["2,3"]);
            Assert.DoesNotContain(Operations.Divide, seen["2,3"]);
            Assert.Contains(Operations.Divide, seen["2,4"]);
            // Equal values would give a difference of 0, so Minus is never chosen.
            Assert.DoesNotContain(Operations.Minus, seen["3,3"]);
            // Three cells allow only Plus and Multiply, and both appear within the eight calls.
            Assert.Equal(new HashSet<Operations> { Operations.Plus, Operations.Multiply }, seen["2,3,4"]);
        }
    }
}
