// Stand-in for the Unity engine: UnityEngine.UI.Dropdown, as far as the game uses it: the chosen
// option's index and its change event. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        int chosen;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>The chosen option; a new value raises onValueChanged.</summary>
        public int value
        {
            get { return chosen; }
            set
            {
                if (chosen == value) return;
                chosen = value;
                onValueChanged.Invoke(chosen);
            }
        }
    }
}
