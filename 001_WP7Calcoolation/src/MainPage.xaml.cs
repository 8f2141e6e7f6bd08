/*
 * Hosts the puzzle board. On arrival, AfterEnteredPage either creates a new Board or loads the
 * stored one. RenderBoard then builds one number button per digit, one CellBox per cell, cage
 * borders and cage labels. A digit from a button or a tap goes through SetCellNumber, which writes
 * to both the CellBox and board.Matrix and checks board.TestResult after every entry. size, board,
 * cellBoxes, selectedCellbox and showResult are shared by all these steps, and size must equal the
 * board's matrix size before rendering. Leaving the page saves the board through BoardRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using WP7Calcoolation.Core;
using WP7Calcoolation.UI;
using WP7Calcoolation.Data;

namespace WP7Calcoolation
{
	public partial class MainPage : PhoneApplicationPage
	{
		/// <summary>
		/// Board side; it bounds every loop here and the cellBoxes dimensions.
		/// </summary>
		int size = 4;
		/// <summary>
		/// Indexed [column, row], matching board.Matrix.Cell(i, j) with i as the column.
		/// </summary>
		CellBox[,] cellBoxes;
		System.Windows.Point startPoint = new System.Windows.Point(10, 0);
		/// <summary>
		/// Canvas placement: each cell sits 113 pixels (cellSize - 2) after the previous one, so
		/// neighbouring borders overlap. For example, column 2 has X = 10 + 226 = 236.
		/// </summary>
		int cellSize = 115;
		/// <summary>
		/// Cell the number buttons write to; null until the first tap.
		/// </summary>
		CellBox selectedCellbox;

		bool isPlaying = true;
		Board board;
		/// <summary>
		/// Button k stands for digit k+1; RefreshNumberButtons relies on this index.
		/// </summary>
		List<Button> numberButtons = new List<Button>();

		public MainPage()
		{
			InitializeComponent();
		}

		private void CreateNewBoard()
		{
			// Replaces only the model; the UI still shows the old board until RenderBoard runs.
			GameState gameState = new GameState(size);
			board = new Board();
			board.GenerateBoard(gameState.Matrix);
		}

		private void RenderLayout()
		{
			//Reset layout
			this.grdMain.ColumnDefinitions.Clear();
			// Cleared first so that repeated renders or resizes do not add columns and buttons on
			// top of old ones.
			this.grdMain.RowDefinitions.Clear();
			this.grdPickNumbers.ColumnDefinitions.Clear();
			this.grdPickNumbers.Children.Clear();
			numberButtons.Clear();

			for (int j = 0; j < size; j++)
			{
				grdPickNumbers.ColumnDefinitions.Add(new ColumnDefinition());
				grdMain.ColumnDefinitions.Add(new ColumnDefinition());
				grdMain.RowDefinitions.Add(new RowDefinition());

				string name = string.Format("btn{0}", j);
				// Buttons start disabled; a cell tap enables them through RefreshNumberButtons.
				Button btn = new Button() 
							{
								Name = name,
								Content = (j+1).ToString(),
								IsEnabled = false, 
								Style = Resources["NumberButtonStyle"] as Style
							};
				
				
				btn.SetValue(Grid.ColumnProperty, j);
				btn.SetValue(Grid.RowProperty, 0);
				// Tag holds the digit as an int, which btnNumber_Click unboxes.
				btn.Tag = j+1;
				btn.Click += new System.Windows.RoutedEventHandler(btnNumber_Click);
				numberButtons.Add(btn);
				this.grdPickNumbers.Children.Add(btn);
                
			}
		}
		/// <summary>
		/// Init cellboxes object
		/// </summary>
		private void InitializeCellBoxes()
		{
			// Create the CellBoxes object
			if (cellBoxes == null)
			{
				// Allocated only when null; ResizeBoard nulls the array so that a new size gets a
				// new array.
				cellBoxes = new CellBox[size, size];
			}
			for (int j = 0; j < size; j++)
			{
				for (int i = 0; i < size; i++)
				{
					Cell c = board.Matrix.Cell(i, j);
					CellBox cellBox = cellBoxes[i, j];
					// ClearBoard nulls every entry before each render, so a fresh CellBox is
					// normally created here.
					if (cellBoxes[i, j] == null)
					{
						cellBox = new CellBox();
					}

					cellBox.Column = i;
					cellBox.Row = j;
					cellBox.Background = new SolidColorBrush(Colors.White);
					cellBox.SetValue(Canvas.LeftProperty, (double)(this.startPoint.X + (this.cellSize - 2) * i));
					cellBox.SetValue(Canvas.TopProperty, (double)(this.startPoint.Y + (this.cellSize - 2) * j));
					cellBox.Name = "ctrCell" + i.ToString() + j.ToString();
					cellBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
					cellBox.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
					cellBox.TabIndex = (2);

					//Events
					cellBox.TxtClick += new EventHandler(txtBox_Click);
					cellBox.TxtKeyPress += new System.Windows.Input.KeyEventHandler(txtBox_KeyPress);
					cellBox.TxtKeyDown += new System.Windows.Input.KeyEventHandler(txtBox_KeyDown);
					cellBox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ctrCell_MouseLeftButtonUp);

					cellBox.Dimension = size;
					cellBoxes[i, j] = cellBox;
					this.grdMain.Children.Add(cellBox);
					cellBox.SetValue(Grid.ColumnProperty, i);
					cellBox.SetValue(Grid.RowProperty, j);
					cellBoxes[i, j].Tag = "";

					cellBoxes[i, j].SetNumber(c.UserValue);
					cellBoxes[i, j].SetValue(Canvas.ZIndexProperty, 10);
					cellBoxes[i, j].ShowCandidates = this.showCandidates;
					cellBoxes[i, j].ShowCandidate1 = cellBoxes[i, j].ShowCandidate2 = cellBoxes[i, j].ShowCandidate3 = true;
					// Candidates 1 to 3 always show; higher ones show only up to the board size.
					// For example, size 5 shows 1 to 5.
					cellBoxes[i, j].ShowCandidate4 =  (size>3  ? true : false);
					cellBoxes[i, j].ShowCandidate5 =  (size>4  ? true : false);
					cellBoxes[i, j].ShowCandidate6 =  (size>5  ? true : false);
				}
			}
		}

		void ctrCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// The previous selection is remembered so that tapping the same cell twice clears it
			// with SetCellNumber(0).
			int lasti = -1;
			int lastj = -1;
			if (selectedCellbox != null)
			{
				lastj = selectedCellbox.Row;
				lasti = selectedCellbox.Column;
			}

			// Taps are ignored once the results are revealed.
			if (!this.showResult)
			{
				//Unselect all CellBoxes and select the clicked one
				selectedCellbox = (CellBox)sender;
				foreach (CellBox cellBox in cellBoxes)
				{
					cellBox.Unselect();
				}
				selectedCellbox.Select();
				if (lasti == selectedCellbox.Column && lastj == selectedCellbox.Row)
				{
					this.SetCellNumber(0);
				}

				UpdateGameState();
			}
		}

		private void RefreshNumberButtons()
		{
			int i = selectedCellbox.Column;
			int j = selectedCellbox.Row;
			foreach(Button btn in numberButtons)
			{
				btn.IsEnabled = true;
			}
			// Disables every digit already in the selected cell's row (this loop) and its column
			// (the next loop). CellText must parse as an int, and 0 means empty. For example, a
			// row holding 2 and 4 disables buttons 2 and 4, including the selected cell's own
			// digit.
			for (int k = 0; k < cellBoxes.GetLength(0); k++)
			{
				int number = int.Parse(cellBoxes[k, j].CellText);
				if (number > 0)
				{
					numberButtons[number-1].IsEnabled = false;
				}
			}

			for (int k = 0; k < cellBoxes.GetLength(1); k++)
			{
				int number = int.Parse(cellBoxes[i, k].CellText);
				if (number > 0)
				{
					numberButtons[number - 1].IsEnabled = false;
				}
			}
		}

		private void ResetBoard()
		{
			// The order matters: clear the old controls, build the new model, then render from it.
			this.ClearBoard();
			CreateNewBoard();
			this.RenderBoard();
		}

		private void RenderBoard()
		{
			// The grid rows and columns must exist before the CellBoxes are placed in them, and
			// ShowCages needs the CellBoxes that ShowBoard creates.
			RenderLayout();
			this.ShowBoard();
			this.ShowCages();
			this.btnShowResults.Content = "End Game";
			this.showResult = false;
			foreach (Button numberButton in this.numberButtons)
			{
				numberButton.IsEnabled = false;
			}
		}
		/// <summary>
		/// Clear curent board
		/// </summary>
		private void ClearBoard()
		{
			// Entries are nulled but the array is kept, so InitializeCellBoxes reuses its
			// dimensions.
			if (cellBoxes != null)
			{
				for (int j = 0; j < size; j++)
				{
					for (int i = 0; i < size; i++)
					{
						cellBoxes[i, j] = null;
					}
				}
			}
			this.grdMain.Children.Clear();
		}

		private void ShowBoard()
		{
			this.InitializeCellBoxes();

			for (int j = 0; j < size; j++)
			{
				for (int i = 0; i < size; i++)
				{
					Cell c = board.Matrix.Cell(i, j);
					// Every side starts thin; ShowCages then sets the bold cage edges.
					this.cellBoxes[i, j].Left1 = true;
					this.cellBoxes[i, j].Right1 = true;
					this.cellBoxes[i, j].Upper1 = true;
					this.cellBoxes[i, j].Lower1 = true;
					this.cellBoxes[i, j].strOperation = "";
					this.cellBoxes[i, j].CellText = c.UserValue.ToString();
					// Tag carries the cell's CellValue for the result display.
					this.cellBoxes[i, j].Tag = c.CellValue;
				}
			}
		}
		private void ShowCages()
		{
			List<Cage> cageList = board.Cages;
			foreach (Cage cage in cageList)
			{
				this.ShowCage(cage);
			}
		}
		private void ShowCage(Cage cage)
		{
			bool left, right, upper, lower;
			// A side is bold unless the next cell in that direction belongs to the same cage. For
			// example, a cage of (0,0) and (1,0) leaves (0,0) without a bold right edge and (1,0)
			// without a bold left edge.
			foreach (Cell cell in cage.CellList)
			{
				left = true;
				right = true;
				upper = true;
				lower = true;
				foreach (Cell cell1 in cage.CellList)
				{
					if ((cell1.Column != cell.Column) || (cell1.Row != cell.Row))
					{
						if ((cell1.Column == cell.Column - 1) && (cell1.Row == cell.Row))
						{
							left = false;
						}
						if ((cell1.Column == cell.Column + 1) && (cell1.Row == cell.Row))
						{
							right = false;
						}
						if ((cell1.Row == cell.Row - 1) && (cell1.Column == cell.Column))
						{
							upper = false;
						}
						if ((cell1.Row == cell.Row + 1) && (cell1.Column == cell.Column))
						{
							lower = false;
						}
					}
				}
				this.cellBoxes[cell.Column, cell.Row].LeftBold = left;
				this.cellBoxes[cell.Column, cell.Row].RightBold = right;
				this.cellBoxes[cell.Column, cell.Row].UpperBold = upper;
				this.cellBoxes[cell.Column, cell.Row].LowerBold = lower;
			}

			Cell minCell = null;
			string strOperation = "";
			switch (cage.Operation)
			{
				case Operations.Plus:
					strOperation = "+";
					break;
				case Operations.Minus:
					strOperation = "-";
					break;
				case Operations.Multiply:
					strOperation = "x";
					break;
				case Operations.Divide:
					strOperation = "÷";
					break;
			}
			// The label goes on the cell with the smallest column+row, and the first one in
			// CellList wins a tie. For example, cells (2,1), (1,2) and (2,2) give sums 3, 3 and 4,
			// so (2,1) gets a label such as "6x". 100 is above any sum on these boards.
			int minValue = 100;
			int i = 0;
			foreach (Cell cell in cage.CellList)
			{
				i = cell.Column + cell.Row;
				if (i < minValue)
				{
					minCell = cell;
					minValue = i;
				}
			}
			// minCell is set whenever the cage has at least one cell.
			this.cellBoxes[minCell.Column, minCell.Row].strOperation = cage.Result.ToString() + strOperation;
		}

		/// <summary>
		/// Only user show results
		/// </summary>
		private void ShowResults()
		{
			// Works as a two-step button: the first call reveals every cell and relabels the
			// button "Exit"; the second goes back, which triggers the save in OnNavigatedFrom.
			if (this.showResult == false)
			{
				for (int j = 0; j < size; j++)
				{
					for (int i = 0; i < size; i++)
					{
						this.cellBoxes[i, j].ShowCandidates = false;
						this.cellBoxes[i, j].ShowResult();
					}
				}
				this.btnShowResults.Content = "Exit";
				foreach (Button btn in numberButtons)
				{
					btn.IsEnabled = false;
				}
				this.showResult = true;

				//Unselect all CellBoxes
				foreach (CellBox cellBox in cellBoxes)
				{
					cellBox.Unselect();
				}
			}
			else
			{
				this.NavigationService.GoBack();
			}
		}

		private bool TestResults()
		{
			return board.TestResult();
		}

		/// <summary>
		/// Resize the BOARD
		/// </summary>
		/// <param name="newSize"></param>
		private void ResizeBoard(int newSize)
		{
			// Dropping the array makes InitializeCellBoxes allocate one of the new size.
			if (cellBoxes != null)
			{
				for (int j = 0; j < size; j++)
				{
					for (int i = 0; i < size; i++)
					{
						if (cellBoxes[i, j] != null)
						{
							cellBoxes[i, j] = null;
						}
					}
				}
				cellBoxes = null;
			}
			this.size = newSize;
			ResetBoard();
		}

		/// <summary>
		/// Set Number for active cell
		/// </summary>
		/// <param name="number"></param>
		private void SetCellNumber(int number)
		{
			if (!this.showResult)
			{
				if (this.selectedCellbox != null)
				{
					this.selectedCellbox.SetNumber(number);
					// The model is updated together with the UI so that TestResult and the later
					// save both see the entry.
					board.Matrix.Cell(this.selectedCellbox.Column, this.selectedCellbox.Row).UserValue = number; 
					if (TestResults() == true)
					{
						MessageBox.Show("Congratulations!!!\r\nClick 'New Game' to clear the game board");

						for (int j = 0; j < size; j++)
						{
							for (int i = 0; i < size; i++)
							{
								// On a win, each user value is copied into CellValue and the
								// CellBox Tag before ShowResults, so the stored values match what
								// was entered.
								board.Matrix.Cell(i, j).CellValue = board.Matrix.Cell(i, j).UserValue.ToString();
								cellBoxes[i, j].Tag = board.Matrix.Cell(i, j).UserValue.ToString();
							}

						}
						this.ShowResults();
					}
				}
			}

			UpdateGameState();
		}

		private void UpdateGameState()
		{
			RefreshNumberButtons();
		}

		/// <summary>
		/// Things to do after already entered this form
		/// </summary>
		private void AfterEnteredPage()
		{
			// Defaults are resume mode and size 4. The query string is read only when no saved
			// game exists, so an existing save is always resumed.
			int startMode = 2;
			int size = 4;
			if (!BoardRepository.PreviousGameExists())
			{
				if (this.NavigationContext.QueryString.ContainsKey("StartMode"))
				{
					startMode = int.Parse(this.NavigationContext.QueryString["StartMode"]);
					size = int.Parse(this.NavigationContext.QueryString["Size"]);
				}
				else if (this.NavigationContext.QueryString.ContainsKey("Size"))
				{
					size = int.Parse(this.NavigationContext.QueryString["Size"]);
				}
			}

			// Intro sends StartMode=1 for a new game and StartMode=2 to resume.
			switch ((StartMode)startMode)
			{
				case StartMode.NewGame:
					this.size = size;
					CreateNewBoard();
					break;
				case StartMode.ResumeGame:
					// If nothing is stored, resume falls back to a new board of the requested
					// size.
					board = BoardRepository.RetrieveBoard();
					if (board == null)
					{
							this.size = size;
							CreateNewBoard();
					}
					else 
					{
						if (board.Matrix.MatrixSize != this.size)
						{
							// size is taken from the stored matrix so that every loop matches the
							// loaded board.
							this.size = board.Matrix.MatrixSize;
						}
					}
					break;
			}

			this.ClearBoard();
			RenderBoard();
		}

		/// <summary>
		/// Things to do when user left this page
		/// </summary>
		private void BeforeLeftPage()
		{
			// Runs on every departure, including Back after "Exit".
			BoardRepository.SaveBoard(board);
		}

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			AfterEnteredPage();
		}
		protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
		{
			BeforeLeftPage();
		}

		/// <summary>
		/// For catching key down
		/// </summary>
		private Control ActiveControl
		{
			get;
			set;
		}
		private bool showCandidates = false;
		private bool showResult = false 
			;
		//The current x and y
		int currentX;
		int currentY;

		private void txtBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (showCandidates)
			{
				e.Handled = true;
				return;
			}
			Control control = ActiveControl;
			if (control is CellBox )
			{
				CellBox txtControl = (CellBox)sender;
                // currentX and currentY track the cell moved to; txtBox_KeyPress writes there.
                currentX = txtControl.Column;
				currentY = txtControl.Row;
				switch (e.Key)
				{
					case Key.Up:
						// Moves stop at the edges; for example, Left in column 0 keeps focus in
						// column 0.
						if (currentY > 0)
						{
							currentY--;
						}
						cellBoxes[currentX, currentY ].Focus();
						break;
					case Key.Down:
						if (currentY < (size - 1))
						{
							currentY++;
						}
						cellBoxes[currentX, currentY ].Focus();
						break;
					case Key.Left:
						if (currentX > 0)
						{
							currentX = currentX - 1;
						}
						cellBoxes[currentX, currentY ].Focus();
						break;
					case Key.Right:
						if (currentX < (size - 1))
						{
							currentX = currentX + 1;
						}
						cellBoxes[currentX, currentY ].Focus();
						break;
				}
			}
		}

		private void txtBox_KeyPress(object sender, KeyEventArgs e)
		{
			// Only the digit keys from 1 up to the board size are accepted; any other key is
			// swallowed.
			int number = e.Key - Key.D0;
			// For example, on a 4x4 board Key.D3 gives 3 and is accepted, while Key.D5 gives 5 and
			// is swallowed. Keys are also swallowed while candidates are shown.
			if (number < 1 || number > this.size || showCandidates)
			{
				e.Handled = true;
				return;
			}
			// Only the model changes here, at the position from the last arrow-key move, not at
			// selectedCellbox.
			board.Matrix.Cell(currentX, currentY ).UserValue = number;
			
		}

		private void txtBox_Click(Object sender, EventArgs e)
		{
		}

		private void btnNewGame_Click(object sender, RoutedEventArgs e)
		{
			ResetBoard();
		}

		private void btnShowResults_Click(object sender, RoutedEventArgs e)
		{
			ShowResults();
		}

		private void frmCalcoolation_Activated(object sender, EventArgs e)
		{

		}

		private void mnuSize3X3_Click(Object sender, EventArgs e)
		{
			// Each size change discards the current game and generates a fresh board.
			ResizeBoard(3);
		}

		private void mnuSize4x4_Click(Object sender, EventArgs e)
		{
			ResizeBoard(4);
		}

		private void mnuSize5x5_Click(Object sender, EventArgs e)
		{
			ResizeBoard(5);
		}
		private void mnuSize6x6_Click(Object sender, EventArgs e)
		{
			ResizeBoard(6);
		}

		private void mnuShowCandidates_Click(Object sender, EventArgs e)
		{
			showCandidates = false;

			for (int i = 0; i < size; i++)
			{
				for (int j = 0; j < size; j++)
				{
					cellBoxes[j, i].ShowCandidates = showCandidates;
				}
			}
		}

		private void btnNumber_Click(object sender, RoutedEventArgs e)
		{
			Button btn = (Button)sender;
			// Unboxes the int digit stored in RenderLayout.
			int number = (int)btn.Tag;
			this.SetCellNumber(number);
		}

        private void PhoneApplicationPage_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keeps App.IsTrialMode current while this page is in use.
            App.RefreshTrialModeProperty();
        }
	}
}
