/*
 * Inspector-editable mob template holding a glyph, colour, rarity and combat stats, with Range
 * attributes limiting the inspector sliders. Its properties wrap the serialized fields so the
 * asset satisfies IObject and IFighter.
 */
using UnityEngine;

using Lore.Interfaces;
using Lore.Util;

namespace Lore.ScriptableObjects
{
	[CreateAssetMenu(fileName = "New ScriptedMob", menuName = "Lore/Mob")]
	public class ScriptedMob : ScriptableObject, IObject, IFighter
	{
		public Rarity Rarity;

		[Range(0, 100)]
		public int damageBonus = 0;
		[Range(0, 20)]
		public int hitBonus = 0;

		public char character = 'M';
		public Color color = new Color(1f, 0f, 0f);

		[Range(0, 20)]
		public int armorClass = 10;
		[Range(1, 10)]
		public int damageMultiplier = 1;
		/// <summary>
		/// Range keeps the die at 1 or more only in the inspector; code that sets DamageDie
		/// directly can go outside that limit.
		/// </summary>
		[Range(1, 100)]
		public int damageDie = 4;
		[Range(0, 100)]
		public int maxHealth = 10;
		[Range(1, 20)]
		public int level = 1;
		[Range(0.0f, 10.0f)]
		public float sight = 5.0f;

		public char Character { get => character; set => character = value; }
		public Color Color { get => color; set => color = value; }
		public int ArmorClass { get => armorClass; set => armorClass = value; }
		public int DamageMultiplier { get => damageMultiplier; set => damageMultiplier = value; }
		public int DamageDie { get => damageDie; set => damageDie = value; }
		public int DamageBonus { get => damageBonus; set => damageBonus = value; }
		public int MaxHealth { get => maxHealth; set => maxHealth = value; }
		/// <summary>
		/// An auto-property, so Unity does not serialize it and the asset stores no value for it.
		/// </summary>
		public float Health { get; set; }
		public int HitBonus { get => hitBonus; set => hitBonus = value; }
		public int Level { get => level; set => level = value; }
		public float Sight { get => sight; set => sight = value; }
	}
}
