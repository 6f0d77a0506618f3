/*
 * Glyph and colour pair, implemented by ScriptedItem and ScriptedMob.
 */
using UnityEngine;

namespace Lore.Interfaces
{
	public interface IObject
	{
		char Character { get; set; }
		Color Color { get; set; }
	}
}
