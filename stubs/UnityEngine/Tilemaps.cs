// Stand-in for the Unity engine: the grid and tilemaps the map screens paint (UnityEngine.Grid,
// UnityEngine.Tilemaps), with the integer vector, ray and bounds they use. Nothing is drawn: a
// tilemap keeps each cell's tile, sprite, colour and flags, one world unit a cell, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3Int
    {
        public int x, y, z;
        public Vector3Int(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3Int zero { get { return new Vector3Int(0, 0, 0); } }
        public static bool operator ==(Vector3Int a, Vector3Int b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3Int a, Vector3Int b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3Int v && v == this; }
        public override int GetHashCode() { return (x * 73856093) ^ (y * 19349663) ^ z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    /// <summary>The layout the tilemaps below it share: one world unit a cell, from the origin.</summary>
    public sealed class Grid : Behaviour { }

    public sealed partial class Camera
    {
        /// <summary>An orthographic view without rotation: orthographicSize is half the screen's
        /// height in world units, the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * unit, eye.y + (position.y - Screen.height / 2f) * unit, eye.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
            return new Ray(p, Vector3.forward);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    [Flags]
    public enum TileFlags { None = 0, LockColor = 1, LockTransform = 2, InstantiateGameObjectRuntimeOnly = 4, LockAll = LockColor | LockTransform }

    public abstract class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public TileFlags flags { get; set; } = TileFlags.LockColor;
    }

    public sealed class Tilemap : Behaviour
    {
        sealed class Cell
        {
            public TileBase tile;
            public Sprite sprite;
            public Color color;
            public TileFlags flags;
        }

        readonly Dictionary<Vector3Int, Cell> cells = new Dictionary<Vector3Int, Cell>();

        public Color color { get; set; } = Color.white;

        /// <summary>Sets the cell to the tile as it is now (its sprite, colour and flags are copied,
        /// as Unity does); null clears the cell.</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) { cells.Remove(position); return; }
            Cell c = new Cell { tile = tile, color = Color.white };
            if (tile is Tile t) { c.sprite = t.sprite; c.color = t.color; c.flags = t.flags; }
            cells[position] = c;
        }

        public void ClearAllTiles() { cells.Clear(); }

        public void SetTileFlags(Vector3Int position, TileFlags flags)
        {
            if (cells.TryGetValue(position, out Cell c)) c.flags = flags;
        }

        /// <summary>Recolours the cell's tile, unless the tile's flags lock its colour.</summary>
        public void SetColor(Vector3Int position, Color color)
        {
            if (cells.TryGetValue(position, out Cell c) && (c.flags & TileFlags.LockColor) == 0) c.color = color;
        }

        public Color GetColor(Vector3Int position)
        {
            return cells.TryGetValue(position, out Cell c) ? c.color : Color.white;
        }

        public Vector3Int WorldToCell(Vector3 position)
        {
            Vector3 p = position - transform.position;
            return new Vector3Int((int)Math.Floor(p.x), (int)Math.Floor(p.y), 0);
        }

        /// <summary>The box around the cells that hold a tile.</summary>
        public Bounds localBounds
        {
            get
            {
                if (cells.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
                int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
                foreach (Vector3Int p in cells.Keys)
                {
                    minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y);
                    maxX = Math.Max(maxX, p.x + 1); maxY = Math.Max(maxY, p.y + 1);
                }
                return new Bounds(new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, 0), new Vector3(maxX - minX, maxY - minY, 0));
            }
        }
    }
}
