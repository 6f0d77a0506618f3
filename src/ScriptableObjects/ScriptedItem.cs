/*
 * Inspector-editable item template holding a rarity, a glyph and a colour; its properties expose
 * the serialized fields through IObject.
 */
using UnityEngine;

using Lore.Interfaces;
using Lore.Util;

namespace Lore.ScriptableObjects
{
	[CreateAssetMenu(fileName = "New ScriptedItem", menuName = "Lore/Item")]
	public class ScriptedItem : ScriptableObject, IObject
	{
		public Rarity Rarity;

		public char character = 'M';
		public Color color = new Color(1f, 0f, 0f);

		public char Character { get => character; set => character = value; }
		public Color Color { get => color; set => color = value; }
	}
}
