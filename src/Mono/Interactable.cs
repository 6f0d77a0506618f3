/*
 * Base for objects on a tile that the player can use with E or walk onto; subclasses override
 * OnInteract, OnEnter and OnLeave, which do nothing here. Start adds the SpriteRenderer before the
 * first Refresh, so Refresh cannot run earlier.
 */
using Lore.Interfaces;
using UnityEngine;

namespace Lore.Mono
{
    public class Interactable : MonoBehaviour, IInteractable
    {
        // Visuals
        public char Character { get; set; }
        public Color Color { get; set; }

        public Vector2Int Position { get; set; }
        SpriteRenderer sr;

        void Awake()
        {
            Character = (char)25;
            Color = new Color(1, 1, 1);
        }

        void Start()
        {
            sr = gameObject.AddComponent<SpriteRenderer>();
            Refresh();
        }

        public virtual void OnInteract()
        {
            // Do nothing
        }

        public virtual void OnEnter()
        {
            // Do nothing
        }

        public virtual void OnLeave()
        {
            // Do nothing
        }

        public void Refresh()
        {
            transform.position = new Vector3(Position.x * World.Scale, Position.y * World.Scale, transform.position.z);
            // Sorting is (Height - y) * 100 plus a layer offset: 10 here, 20 for items and mobs,
            // 30 for the player. With Height 40 at y 5 this gives 3510, drawn under an item on the
            // same tile at 3520.
            sr.sortingOrder = (World.Height - Position.y) * 100 + 10;
            sr.enabled = true;

            // On a tile out of sight the object is hidden and the tile's own sprite is shown
            // instead.
            if (!World.GetCell(Position).Visible)
            {
                sr.enabled = false;
                World.GetCell(Position).GetComponent<SpriteRenderer>().enabled = true;
            }

            sr.color = Color;
            sr.sprite = Assets.Sprites[$"font_{(int)Character}"];
        }
    }
}
