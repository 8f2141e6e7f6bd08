/*
 * Runs a saved game through the static `BoardRepository`. It clears any earlier save, saves a
 * board with one filled row, reads it back and compares every cell and cage by value. It then
 * checks that the resumed board still judges a solution. The saved game is shared state that lives
 * across calls, so the test deletes it at both ends.
 */
using System.Linq;
using WP7Calcoolation.Core;
using WP7Calcoolation.Data;
using Xunit;

namespace WP7Calcoolation.Tests
{
    // The only tests that touch the saved game: one class, so they never run in parallel.
    public class BoardRepositoryTests
    {
        [Fact]
        public void SavedBoard_ResumesAndIsCheckedLikeTheBoardThatWasSaved()
        {
            // Starting with no save shows that `RetrieveBoard` yields null rather than failing.
            BoardRepository.DeletePreviousGame();
            Assert.False(BoardRepository.PreviousGameExists());
            Assert.Null(BoardRepository.RetrieveBoard());

            Board saved = BoardTests.NewBoard(5);
            // Filling row 0 gives the saved `UserValue`s nonzero entries, so the comparison below
            // proves they are stored.
            for (int column = 0; column < 5; column++)
            {
                Cell cell = saved.Matrix.Cell(column, 0);
                cell.UserValue = int.Parse(cell.CellValue);
            }
            BoardRepository.SaveBoard(saved);
            Assert.True(BoardRepository.PreviousGameExists());

            Board board = BoardRepository.RetrieveBoard();
            Assert.Equal(5, board.Matrix.MatrixSize);
            // The retrieved cells are new objects, so they are compared as value tuples in matrix
            // order.
            Assert.Equal(saved.Matrix.Cells.Select(c => (c.Column, c.Row, c.CellValue, c.UserValue)), board.Matrix.Cells.Select(c => (c.Column, c.Row, c.CellValue, c.UserValue)));
            // Cage cells are compared by their coordinates, since the retrieved cage holds
            // different `Cell` objects.
            Assert.Equal(saved.Cages.Select(c => (c.Operation, c.Result, string.Join(";", c.CellList.Select(x => x.Column + "," + x.Row)))),
                board.Cages.Select(c => (c.Operation, c.Result, string.Join(";", c.CellList.Select(x => x.Column + "," + x.Row)))));

            // As MainPage.SetCellNumber enters the player's digits.
            for (int row = 0; row < 5; row++)
            {
                for (int column = 0; column < 5; column++)
                {
                    board.Matrix.Cell(column, row).UserValue = int.Parse(board.Matrix.Cell(column, row).CellValue);
                }
            }
            Assert.True(board.TestResult());
            Cell wrong = board.Matrix.Cell(3, 4);
            // `% 5 + 1` moves the digit to another value in 1..5, for example 5 becomes 1 and 3
            // becomes 4.
            wrong.UserValue = wrong.UserValue % 5 + 1;
            Assert.False(board.TestResult());
            // The resumed board knows its size, so its rows and columns alone reject the digit.
            board.Cages.Clear();
            Assert.False(board.TestResult());

            // Removing the save again leaves no game for later runs.
            BoardRepository.DeletePreviousGame();
            Assert.False(BoardRepository.PreviousGameExists());
            Assert.Null(BoardRepository.RetrieveBoard());
        }
    }
}
