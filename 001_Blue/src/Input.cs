/*
 * Polls the keyboard, the mouse and the first gamepad, and turns them into game actions that other
 * code reads as static flags. Update moves each current state into its Last field before reading
 * the new one, so it must run once per frame before any flag is read. KeyPressed, Jump and Bomb
 * compare the two states so they fire only on the frame a key or button goes down, while the other
 * flags stay true for as long as the input is held.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Blue
{
    internal static class Input
    {
        /// <summary>
        /// The trigger and the thumbstick axes must pass 0.1 before they count, so a resting stick
        /// slightly off centre does not move the player.
        /// </summary>
        private const float deadZone = 0.1f;

        public static KeyboardState kb, kbLast; public static MouseState ms, msLast; public static GamePadState ps, psLast;

        public static bool JumpHold { get; private set; }
        public static bool Jump { get; set; }
        public static bool Left { get; set; }
        public static bool Right { get; set; }
        public static bool Run { get; private set; }
        public static bool Bomb { get; private set; }
        public static bool Down { get; private set; }

        public static void Update()
        {
            kbLast = kb;
            kb = Keyboard.GetState();
            msLast = ms;
            ms = Mouse.GetState();
            psLast = ps;
            ps = GamePad.GetState(PlayerIndex.One);

            Jump = Left = Right = JumpHold = Run = Bomb = Down = false;
            Jump = KeyPressed(Keys.Space) || KeyPressed(Keys.Up) || KeyPressed(Keys.W) || (ps.Buttons.A == ButtonState.Pressed && psLast.Buttons.A == ButtonState.Released);
            JumpHold = KeyDown(Keys.Space) || KeyDown(Keys.Up) || KeyDown(Keys.W) || ps.Buttons.A == ButtonState.Pressed;
            Bomb = KeyPressed(Keys.LeftControl) || KeyPressed(Keys.Z) || KeyPressed(Keys.Tab) || (ps.Buttons.B == ButtonState.Pressed && psLast.Buttons.B == ButtonState.Released);
            Run = KeyDown(Keys.LeftShift) || KeyDown(Keys.RightShift) || KeyDown(Keys.NumPad0) || ps.Triggers.Right > deadZone;
            // Left and Right are computed independently, so both can be true at once when opposing
            // inputs are held.
            Left = KeyDown(Keys.Left) || KeyDown(Keys.A) || ps.DPad.Left == ButtonState.Pressed || ps.ThumbSticks.Left.X < -deadZone;
            Right = KeyDown(Keys.Right) || KeyDown(Keys.D) || ps.DPad.Right == ButtonState.Pressed || ps.ThumbSticks.Left.X > deadZone;
            Down = KeyDown(Keys.Down) || KeyDown(Keys.S) || ps.DPad.Down == ButtonState.Pressed || ps.ThumbSticks.Left.Y < -deadZone;
        }

        public static bool KeyDown(Keys key)
        {
            return kb.IsKeyDown(key);
        }

        public static bool KeyPressed(Keys key)
        {
            return kb.IsKeyDown(key) && kbLast.IsKeyUp(key);
        }
    }
}
