/*
 * Per-tile flags for whether a tile is explored, solid or visible.
 */
namespace Lore.Interfaces
{
	public interface ICell
	{
		bool Explored { get; set; }
		bool Solid { get; set; }
		bool Visible { get; set; }
	}
}
