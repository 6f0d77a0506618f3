/*
 * One map tile. Each property setter raises Dirty only when the value actually changes, and
 * Refresh pushes the current state into the tile's SpriteRenderer and BoxCollider2D and then
 * clears Dirty.
 */
using Lore.Interfaces;
using UnityEngine;

namespace Lore.Mono
{
    public class Cell : MonoBehaviour, ICell
    {
        public bool Dirty { get; set; }

        char character;
        public char Character
        {
            get { return character; }
            set
            {
                if (character != value) Dirty = true;
                character = value;
            }
        }

        Color color;
        public Color Color
        {
            get { return color; }
            set
            {
                if (color != value) Dirty = true;
                color = value;
            }
        }


        bool explored;
        public bool Explored
        {
            get { return explored; }
            set
            {
                if (explored != value) Dirty = true;
                explored = value;
            }
        }

        bool solid;
        public bool Solid
        {
            get { return solid; }
            set
            {
                if (solid != value) Dirty = true;
                solid = value;
            }
        }

        bool visible;
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value) Dirty = true;
                visible = value;
            }
        }

        public Vector2Int Position { get; set; }

        public void Refresh()
        {
            var sr = gameObject.GetComponent<SpriteRenderer>();
            var bc = gameObject.GetComponent<BoxCollider2D>();

            sr.enabled = true;
            // A tile is drawn only once explored and while World.Taken(this) is false; its sprite
            // is looked up by character code.
            if (!Explored || World.Taken(this))
                sr.enabled = false;

            if (sr.enabled)
                sr.sprite = Assets.Sprites[$"font_{(int)Character}"];

            if (Visible)
                sr.color = Color;
            else
                sr.color = new Color(Color.r * 2f/3f, Color.g * 2f/3f, Color.b * 2f/3f);

            // Open tiles become triggers, so they do not block other colliders, while the sight
            // raycasts in Player and Mob, whose filters include triggers, still hit them.
            bc.isTrigger = !Solid;

            Dirty = false;
        }
    }
}
