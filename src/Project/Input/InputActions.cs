using UnityEngine.InputSystem;

namespace Project.Input
{
    /// <summary>
    /// The game's input actions, written plainly in place of the class Unity generates from the
    /// input-actions asset. GameManager makes the one instance that the controllers share.
    /// </summary>
    public class InputActions
    {
        public PlayerActions Player { get; } = new PlayerActions();

        public class PlayerActions
        {
            // A Vector2 value: x steers the net, y aims the slingshot.
            public InputAction Movement { get; } = new InputAction();

            // A button: held charges the slingshot, released shoots.
            public InputAction Charge { get; } = new InputAction();
        }
    }
}
