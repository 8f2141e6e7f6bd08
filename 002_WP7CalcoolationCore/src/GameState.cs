/*
 * Wraps the CellMatrix kept as the game's state, which starts as a fresh grid of the given size.
 */
using System.Runtime.Serialization;

namespace WP7Calcoolation.Core
{
    [DataContract]
    public class GameState
    {
        public GameState(int size)
        {
            this.Matrix = new CellMatrix(size);

        }
        [DataMember]
        public CellMatrix Matrix
        {
            get;
            set;
        }
    }
}
