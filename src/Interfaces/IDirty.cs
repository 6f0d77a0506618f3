/*
 * World redraws only those cells whose Dirty flag is set.
 */
namespace Lore.Interfaces
{
	public interface IDirty
	{
		bool Dirty { get; set; }
	}
}
