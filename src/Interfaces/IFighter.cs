/*
 * Combat stats a fighter exposes; ScriptedMob backs all of them with inspector fields except
 * Health.
 */
namespace Lore.Interfaces
{
	public interface IFighter
	{
		int ArmorClass { get; set; }
		int DamageMultiplier { get; set; }
		int DamageDie { get; set; }
		int DamageBonus { get; set; }
		int MaxHealth { get; set; }
		float Health { get; set; }
		int HitBonus { get; set; }
		int Level { get; set; }
		float Sight { get; set; }
	}
}
