/*
 * Holds an immutable pair of grid indexes that Board uses to remember matched cells, with the
 * first index passed to Cell in X and the second in Y. Equals compares both.
 */
namespace WP7Calcoolation.Core
{
    public class Point
    {
        private int x;
        private int y;
        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object obj)
        {
            Point p = (Point)obj;
            return (p.X == X && p.Y == Y);
        }
        #region -- Accessors and Mutators

        public int X
        {
            get { return x; }
        }

        public int Y
        {
            get { return y; }
        }
        #endregion

    }
}
