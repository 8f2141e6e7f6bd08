using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace WP7Calcoolation.UI
{
    /// <summary>
    /// A control that supports a common behavior for textboxes used to enter
    /// values in a number puzzle (sudoku, kenkuro, etc.) on Windows Phone 7.
    /// </summary>
    public partial class CellBox : UserControl
    {
        #region Class Data Members
        //Private data members used to hold field values and
        //a flag to control which candidate values are
        //displayed if the user is in 'candidate mode'
        bool showCandidate1 = true;
        bool showCandidate2 = true;
        bool showCandidate3 = true;
        bool showCandidate4 = true;
        bool showCandidate5 = true;
        bool showCandidate6 = true;
        int dimension;
        int column;
        int row;
        bool showCandidates;
        #endregion

        #region Events
        public event EventHandler TxtClick;
        public event KeyEventHandler TxtKeyPress;
        public event EventHandler TxtEnter;
        public event EventHandler TxtTextChanged;
        public event KeyEventHandler TxtKeyDown;
        public event EventHandler Selected;
        #endregion

        /// <summary>
        /// Instantiates the CellBox and performs other common initialization/wire-up tasks
        /// that are needed for all instances of the control.
        /// </summary>
        public CellBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Property that controls the visiblity of a rectangle that marks
        /// the left-hand side of a 'killer sudoku' cage
        /// </summary>
        public bool Left1
        {
            set
            {
                left1.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a rectangle that marks
        /// the right-hand side of a 'killer sudoku' cage
        /// </summary>
        public bool Right1
        {
            set
            {
                right1.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a rectangle that marks
        /// the top of a 'killer sudoku' cage
        /// </summary>
        public bool Upper1
        {
            set
            {
                upper1.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a rectangle that marks
        /// the bottom of a 'killer sudoku' cage
        /// </summary>
        public bool Lower1
        {
            set
            {
                lower1.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a bolded rectangle that marks
        /// the left-hand side of a 'killer sudoku' region
        /// </summary>
        public bool LeftBold
        {
            set
            {
                leftBold.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a bolded rectangle that marks
        /// the right-hand side of a 'killer sudoku' region
        /// </summary>
        public bool RightBold
        {
            set
            {
                rightBold.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a bolded rectangle that marks
        /// the top of a 'killer sudoku' region
        /// </summary>
        public bool UpperBold
        {
            set
            {
                upperBold.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that controls the visiblity of a bolded rectangle that marks
        /// the bottom of a 'killer sudoku' region
        /// </summary>
        public bool LowerBold
        {
            set
            {
                lowerBold.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property that identifies the column in the grid for this CellBox
        /// </summary>
        public int Column
        {
            get { return this.column; }
            set { column = value; }
        }

        /// <summary>
        /// Allows the user to enter an arbitrary string literal that
        /// will be displayed on the CellBox
        /// </summary>
        public string strOperation
        {
            get { return lblOp.Text; }
            set { lblOp.Text = value; }
        }

        /// <summary>
        /// Property that identifies the row in the grid for this CellBox
        /// </summary>
        public int Row
        {
            get { return this.row; }
            set { row = value; }
        }

        /// <summary>
        /// Property that contains the text <see cref="SetNumber"/> 
        /// displayed on the CellBox	
        /// </summary>
        public string CellText
        {
            get { return lblSelected.Text; }
            set 
            {
                lblSelected.Text = value;
                // Only a blank or whitespace value resets the cell to its unselected look; a
                // non-blank value leaves the border's visibility unchanged. A null value throws on
                // Trim.
                if (value.Trim().Length == 0)
                {
                    brdSelected.Visibility = Visibility.Collapsed;
                    this.Background = new SolidColorBrush(Colors.White);
                }
            }
        }

        /// <summary>
        /// Property that indicates whether the Candidate mode
        /// is in effect (i.e. pencil/scratch marks mode)
        /// </summary>
        public bool ShowCandidates
        {
            get { return showCandidates; }
            set 
            {
                showCandidates = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if the identfied candidate mark
        /// should be displayed in the candidate grid
        /// </summary>
        public bool ShowCandidate1
        {
            get { return this.showCandidate1; }
            set
            {
                this.showCandidate1 = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if the identfied candidate mark
        /// should be displayed in the candidate grid
        /// </summary>
        public bool ShowCandidate2
        {
            get { return this.showCandidate2; }
            set
            {
                this.showCandidate2 = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if the identfied candidate mark
        /// should be displayed in the candidate grid
        /// </summary>
        public bool ShowCandidate3
        {
            get { return this.showCandidate3; }
            set
            {
                this.showCandidate3 = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if the identfied candidate mark
        /// should be displayed in the candidate grid
        /// </summary>
        public bool ShowCandidate4
        {
            get { return this.showCandidate4; }
            set
            {
                this.showCandidate4 = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if the identfied candidate mark
        /// should be displayed in the candidate grid
        /// </summary>
        public bool ShowCandidate5
        {
            get { return this.showCandidate5; }
            set
            {
                this.showCandidate5 = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if the identfied candidate mark
        /// should be displayed in the candidate grid
        /// </summary>
        public bool ShowCandidate6
        {
            get { return this.showCandidate6; }
            set
            {
                this.showCandidate6 = value;
                this.DisplayCandidates();
            }
        }

        /// <summary>
        /// Property that indicates if this CellBox is currently
        /// highlighted on the board
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Property that indicates the dimension of the grid on
        /// which this CellBox resides
        /// </summary>
        public int Dimension
        {
            get { return this.dimension; } 
            set 
            { 
                // Candidates above the board size are switched off, e.g. a dimension of 4 clears
                // candidates 5 and 6. The backing fields are set directly, so DisplayCandidates is
                // not called, and a later larger dimension never turns them back on.
                this.dimension = value;
                // Checked from 6 down, so each smaller board turns off every mark above its size
                // in one pass.
                if (this.dimension < 6) this.showCandidate6 = false;
                if (this.dimension < 5) this.showCandidate5 = false;
                if (this.dimension < 4) this.showCandidate4 = false;
            }
        }

        #region Public Methods
        /// <summary>
        /// Displays a visual indicator for this CellBox that the
        /// user's selected value is either correct (nothing displayed)
        /// or incorrect (indication on CellBox of the correct value)
        /// </summary>
        public void ShowResult()
        {
            // Tag holds the expected answer as an object, so both sides compare as strings; a null
            // Tag throws here, so the board must set Tag before results are shown.
            if (this.lblSelected.Text != this.Tag.ToString())
            {
                // A wrong or blank entry reveals the stored answer and tints the cell yellow; the
                // white branch below clears both marks.
                lblCorrect.Text = this.Tag.ToString();
                brdCorrect.Visibility = Visibility.Visible;
                this.Background = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                brdCorrect.Visibility = Visibility.Collapsed;
                this.Background = new SolidColorBrush(Colors.White);
            }
        }

        /// <summary>
        /// Removes any 'correct/incorrect' visual marker from this CellBox
        /// </summary>
        public void HideResult()
        {
            // Only the correction border is hidden; any yellow background set by ShowResult stays
            // until CellText is cleared or ShowResult runs again.
            brdCorrect.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Displays the input number (0, or 1-6) on this CellBox
        /// </summary>
        /// <param name="number">The integer value to display (or blank if 0)</param>
        public void SetNumber(int number)
        {
            // A zero clears the cell visually by collapsing its border, but the label still holds
            // "0", so CellText reads back "0" rather than an empty string.
            if (number == 0)
            {
                lblSelected.Text = "0";
                brdSelected.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblSelected.Text = number.ToString();
                brdSelected.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Makes this CellBox visually distinct from unselected CellBox instances
        /// on the board
        /// </summary>
        public void Select()
        {
            // Half opacity lets the light blue highlight show while the text beneath stays
            // readable; Unselect sets it back to zero.
            this.recSelected.Opacity = 0.50;
            IsSelected = true;
        }

        /// <summary>
        /// Makes the visual distinction applied in <see cref="Select"/> no longer visible.
        /// </summary>
        public void Unselect()
        {
            this.recSelected.Opacity = 0.0;
            IsSelected = false;
        }
        #endregion

        #region Private Methods
        private void DisplayCandidates()
        {
        }

        Visibility BoolToVis(bool value)
        {
            // Maps false to Collapsed rather than Hidden, so a hidden element takes no layout
            // space.
            if (!value) return Visibility.Collapsed;
            return Visibility.Visible;
        }
        #endregion

        #region UI EventHandlers
        private void textBox1_Click(object sender, System.EventArgs e)
        {
            TextBox she = (TextBox)sender;
            // Selecting all text outside candidate mode lets the next keystroke replace the whole
            // entry instead of appending to it.
            if (!this.showCandidates) she.SelectAll();
            // These forwarders raise their events with no null check, so a handler must be
            // attached to each one or the first matching UI event throws.
            TxtClick(this, e);
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            TxtKeyDown(this, e);
        }

        private void textBox1_KeyPress(object sender, KeyEventArgs e)
        {
            TxtKeyPress(this, e);
        }

        private void textBox1_Enter(object sender, System.EventArgs e)
        {
            TextBox she = (TextBox)sender;
            if (!this.showCandidates) she.SelectAll();
            TxtEnter(this, e);
        }

        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {
            TextBox she = (TextBox)sender;
            if (!this.showCandidates) she.SelectAll();
            TxtTextChanged(this, e);
            // The candidate view is redrawn after listeners run, so it reflects any change they
            // made to the cell.
            this.DisplayCandidates();
        }

        private void lblCandidate_Click(object sender, System.EventArgs e)
        {
            // The sender's Name selects which mark toggles; a name outside "lbl1" to "lbl6"
            // toggles nothing but still recounts the marks.
            switch (((Control)sender).Name)
            {
                case "lbl1":
                    this.ShowCandidate1 = !this.ShowCandidate1;
                    break;
                case "lbl2":
                    this.ShowCandidate2 = !this.ShowCandidate2;
                    break;
                case "lbl3":
                    this.ShowCandidate3 = !this.ShowCandidate3;
                    break;
                case "lbl4":
                    this.ShowCandidate4 = !this.ShowCandidate4;
                    break;
                case "lbl5":
                    this.ShowCandidate5 = !this.ShowCandidate5;
                    break;
                case "lbl6":
                    this.ShowCandidate6 = !this.ShowCandidate6;
                    break;
            }

            int sum = 0;
            // Counts the active candidate marks; each true flag adds one, so the sum runs from 0
            // to 6.
            sum = (showCandidate1 ? 1 : 0) + (showCandidate2 ? 1 : 0) + (showCandidate3 ? 1 : 0) + (showCandidate4 ? 1 : 0) + (showCandidate5 ? 1 : 0) + (showCandidate6 ? 1 : 0);
            // Exactly one remaining candidate ends candidate mode, since that mark is the cell's
            // only value; zero or several keep the mode on. The backing field is set so the
            // setter's redraw is skipped here.
            showCandidates = !(sum == 1);
            if (sum == 1)
            {
                string[] atest = new string[6];
                atest[0] = showCandidate1 ? "1" : "";
                atest[1] = showCandidate2 ? "2" : "";
                atest[2] = showCandidate3 ? "3" : "";
                atest[3] = showCandidate4 ? "4" : "";
                atest[4] = showCandidate5 ? "5" : "";
                atest[5] = showCandidate6 ? "6" : "";
                // The single remaining digit becomes the cell's value.
                this.SetNumber(int.Parse(string.Concat(atest)));
            }
            this.DisplayCandidates();
        }

        private void textBox1_DoubleClick(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
