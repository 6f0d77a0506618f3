/*
 * Value record for one DrunkWalk tile; GetCell hands out copies of it.
 */
namespace Lore.Util
{
    public struct Cell
    {
        public int X, Y;
        public bool Solid;
    }
}
