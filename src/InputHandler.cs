/*
 * Tracks four controller slots and binds players one and two to whichever physical gamepads press
 * Start or A. The Find methods scan pads 0 to 3 and store the chosen pad in a slot's
 * ControllerIndex. SetControllerVibration later maps a slot back to its pad through that index, so
 * player one should be found before player two.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Vectorius
{
    public class InputHandler
    {
        /// <summary>
        /// Both dead zones are passed unchanged to every slot's Initialize.
        /// </summary>
        private const float TRIGGER_DEADZONE = 0.15f;
        private const float STICK_DEADZONE = 0.25f;

        public ControllerState[] Controllers;

        public InputHandler()
        {
            Controllers = new ControllerState[4];
            for (int i = 0; i < 4; i++)
                Controllers[i].Initialize(i, TRIGGER_DEADZONE, STICK_DEADZONE);
        }

        /// <summary>
        /// Returns true for the lowest-numbered pad that has Start or A down and reports
        /// GamePadType.GamePad. That pad is stored in slot One only when set is true, so passing
        /// false makes this a pure check.
        /// </summary>
        public bool FindPlayerOne(bool set)
        {
            GamePadState state;
            for (int i = 0; i < 4; i++)
            {
                state = GamePad.GetState((PlayerIndex)i);

                // I know this is weird, line length constraints were causing me to be annoyed.
                if (state.IsButtonDown(Buttons.Start) ||
                    state.IsButtonDown(Buttons.A))
                    if (GamePad.GetCapabilities((PlayerIndex)i).GamePadType == GamePadType.GamePad)
                    {
                        if(set)
                            Controllers[(int)PlayerIndex.One].ControllerIndex = i;
                        return true;
                    }
            }
            return false;
        }

        public bool FindPlayerTwo(bool set)
        {
            GamePadState state;
            for (int i = 0; i < 4; i++)
            {
                // Skips the pad already held by slot One, so both players cannot bind the same
                // pad; this relies on FindPlayerOne having run with set true first.
                if (Controllers[(int)PlayerIndex.One].ControllerIndex != i)
                {
                    state = GamePad.GetState((PlayerIndex)i);
                    if (state.IsButtonDown(Buttons.Start) ||
                        state.IsButtonDown(Buttons.A))
                        if (GamePad.GetCapabilities((PlayerIndex)i).GamePadType == GamePadType.GamePad)
                        {
                            if (set)
                                Controllers[(int)PlayerIndex.Two].ControllerIndex = i;
                            return true;
                        }
                }
            }
            return false;
        }

        public void Update()
        {
            for (int i = 0; i < 4; i++)
                Controllers[i].Update();
        }

        public void SetControllerVibration(int i, float left, float right)
        {
            // i is a slot, not a pad: slot i vibrates whichever pad its ControllerIndex names.
            PlayerIndex pi = (PlayerIndex)(Controllers[i].ControllerIndex);
            GamePad.SetVibration(pi, left, right);
        }
    }
}
