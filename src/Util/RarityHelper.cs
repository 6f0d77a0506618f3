/*
 * Picks a Rarity with odds weighted by its numeric value, skipping None. The weights total 1561; a
 * draw of 30 subtracts 22 for Legendary, leaving 8, then 54 for Epic, and so returns Epic.
 */
using System;
using UnityEngine;

namespace Lore.Util
{
	public static class RarityHelper
	{
		public static Rarity GetRandomRarity()
		{
			int total = 0;

			foreach (int rarity in Enum.GetValues(typeof(Rarity)))
			{
				if (rarity == 0)
					continue;

				total += rarity;
			}

			int num = UnityEngine.Random.Range(0, total);

			foreach(Rarity rarity in Enum.GetValues(typeof(Rarity)))
			{
				if ((int)rarity == 0)
					continue;

				num -= (int)rarity;

				if (num < 0)
					return rarity;
			}

			return Rarity.Common;
		}
	}
}
