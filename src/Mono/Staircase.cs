/*
 * Using the staircase with E regenerates the world through World.Instance.Generate; stepping on or
 * off does nothing.
 */
using UnityEngine;

namespace Lore.Mono
{
    public class Staircase : Interactable
    {
        public override void OnInteract()
        {
            World.Instance.Generate();
        }

        public override void OnEnter()
        {
            // Do nothing
        }

        public override void OnLeave()
        {
            // Do nothing
        }
    }
}
