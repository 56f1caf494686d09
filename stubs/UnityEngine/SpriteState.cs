// Stand-in for the Unity engine: UnityEngine.UI.SpriteState, the sprites a Selectable with the
// SpriteSwap transition shows in each state. Nothing is drawn.
namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
}
