/*
 * The values double as selection weights in RarityHelper; None has weight zero and is skipped.
 */
namespace Lore.Util
{
    public enum Rarity : int
    {
        None = 0,

        Legendary = 22,
        Epic = 54,
        Rare = 297,
        Common = 1188,
    }
}
