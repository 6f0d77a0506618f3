/*
 * A floor item whose look comes from its ScriptedItem. Refresh places it on the grid and shows it
 * only when neither the player nor a mob stands on its tile and that tile is visible; otherwise
 * the tile's sprite is left showing.
 */
using Lore.ScriptableObjects;
using UnityEngine;

namespace Lore.Mono
{
    public class Item : MonoBehaviour
    {
        public ScriptedItem Script;

        public Vector2Int Position { get; set; }
        SpriteRenderer sr;

        void Start()
        {
            sr = gameObject.AddComponent<SpriteRenderer>();
            Refresh();
        }

        public void Refresh()
        {
            transform.position = new Vector3(Position.x * World.Scale, Position.y * World.Scale, transform.position.z);
            // Offset 20 draws items above interactables (10) on the same row.
            sr.sortingOrder = (World.Height - Position.y) * 100 + 20;
            sr.enabled = true;

            if (Player.IsAt(Position) || World.MobIsAt(Position))
                sr.enabled = false;

            if (!World.GetCell(Position).Visible)
            {
                sr.enabled = false;
                World.GetCell(Position).GetComponent<SpriteRenderer>().enabled = true;
            }

            sr.color = Script.Color;
            sr.sprite = Assets.Sprites[$"font_{(int)Script.Character}"];
        }
    }
}
