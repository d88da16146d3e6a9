/*
 * Polls one gamepad on each Update and turns its raw state into per-button hold counters, trigger
 * values rescaled past a deadzone, deadzoned stick vectors, and MenuUp/MenuDown counters that
 * merge the D-pad with mostly vertical stick pushes. Initialize sets the index and deadzones,
 * zeroes everything, and must come before Update. Because ControllerState is a struct, Update has
 * to run on the stored value rather than a copy, or the counters restart.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Vectorius
{
    public struct ControllerState
    {
        /// <summary>
        /// Each counter holds the number of consecutive Update calls its input has been held, and
        /// drops to 0 on release, so a value of 1 marks the first frame of a press.
        /// </summary>
        public int ButtonA,
                   ButtonB,
                   ButtonX,
                   ButtonY,
                   ButtonLB,
                   ButtonLT,
                   ButtonRB,
                   ButtonRT,
                   ButtonStart,
                   ButtonBack,
                   ButtonRClick,
                   ButtonLClick,
                   DPadLeft,
                   DPadRight,
                   DPadUp,
                   DPadDown,
                   MenuUp,
                   MenuDown;

        public float TriggerDeadzone,
                     LTrigger,
                     RTrigger,
                     StickDeadzone;

        public Vector2 LeftStick,
                       RightStick;

        /// <summary>
        /// Cast to PlayerIndex in Update, so it must be 0 to 3.
        /// </summary>
        public int ControllerIndex;

        public bool Connected;

        private GamePadState GPState;
        private GamePadCapabilities GPCapabilities;

        /// <summary>
        /// Connected starts true before the first poll; TDeadzone must be below 1, since Update
        /// divides by 1 minus it.
        /// </summary>
        public void Initialize(int CIndex, float TDeadzone, float SDeadzone) {
            ControllerIndex = CIndex;
            ButtonA = 0;
            ButtonB = 0;
            ButtonX = 0;
            ButtonY = 0;
            ButtonLB = 0;
            ButtonLT = 0;
            ButtonRB = 0;
            ButtonRT = 0;
            ButtonStart = 0;
            ButtonBack = 0;
            ButtonLClick = 0;
            ButtonRClick = 0;
            DPadLeft = 0;
            DPadRight = 0;
            DPadUp = 0;
            DPadDown = 0;
            MenuUp = 0;
            MenuDown = 0;
            TriggerDeadzone = TDeadzone;
            RTrigger = 0.0f;
            LTrigger = 0.0f;
            StickDeadzone = SDeadzone;
            LeftStick.X = 0.0f;
            LeftStick.Y = 0.0f;
            RightStick.X = 0.0f;
            RightStick.Y = 0.0f;
            Connected = true;
        }
        public void Update() {
            // XNA's IndependentAxes deadzone is applied here first; StickDeadzone and
            // TriggerDeadzone are then applied on top.
            GPState = GamePad.GetState((PlayerIndex)ControllerIndex, GamePadDeadZone.IndependentAxes);
            GPCapabilities = GamePad.GetCapabilities((PlayerIndex)ControllerIndex);


            // Only a standard GamePad counts; any other device type or a disconnect just sets
            // Connected false and leaves every counter and axis at its last value.
            if (GPState.IsConnected && GPCapabilities.GamePadType == GamePadType.GamePad) {

                ButtonA = GPState.IsButtonDown(Buttons.A) ? (ButtonA + 1) : 0;
                ButtonB = GPState.IsButtonDown(Buttons.B) ? (ButtonB + 1) : 0;
                ButtonX = GPState.IsButtonDown(Buttons.X) ? (ButtonX + 1) : 0;
                ButtonY = GPState.IsButtonDown(Buttons.Y) ? (ButtonY + 1) : 0;
                ButtonLB = GPState.IsButtonDown(Buttons.LeftShoulder) ? (ButtonLB + 1) : 0;
                ButtonRB = GPState.IsButtonDown(Buttons.RightShoulder) ? (ButtonRB + 1) : 0;
                ButtonStart = GPState.IsButtonDown(Buttons.Start) ? (ButtonStart + 1) : 0;
                ButtonBack = GPState.IsButtonDown(Buttons.Back) ? (ButtonBack + 1) : 0;
                ButtonLClick = GPState.IsButtonDown(Buttons.LeftStick) ? (ButtonLClick + 1) : 0;
                ButtonRClick = GPState.IsButtonDown(Buttons.RightStick) ? (ButtonRClick + 1) : 0;
                DPadLeft = GPState.IsButtonDown(Buttons.DPadLeft) ? (DPadLeft + 1) : 0;
                DPadRight = GPState.IsButtonDown(Buttons.DPadRight) ? (DPadRight + 1) : 0;
                DPadUp = GPState.IsButtonDown(Buttons.DPadUp) ? (DPadUp + 1) : 0;
                DPadDown = GPState.IsButtonDown(Buttons.DPadDown) ? (DPadDown + 1) : 0;

                float nLTrigger = GPState.Triggers.Left;
                float nRTrigger = GPState.Triggers.Right;

                if (nLTrigger > TriggerDeadzone) {
                    ButtonLT++;
                    // Rescales the travel above the deadzone to 0..1: with a deadzone of 0.2, a
                    // raw 0.6 gives (0.6 - 0.2) / 0.8 = 0.5.
                    LTrigger = (nLTrigger - TriggerDeadzone) / (1.0f - TriggerDeadzone);
                }
                else {
                    ButtonLT = 0;
                    LTrigger = 0.0f;
                }

                if (nRTrigger > TriggerDeadzone) {
                    ButtonRT++;
                    RTrigger = (nRTrigger - TriggerDeadzone) / (1.0f - TriggerDeadzone);
                }
                else {
                    ButtonRT = 0;
                    RTrigger = 0.0f;
                }

                Vector2 nLeftStick = GPState.ThumbSticks.Left;
                Vector2 nRightStick = GPState.ThumbSticks.Right;

                // A square deadzone that keeps the raw vector unchanged if either axis passes it:
                // with 0.25, (0.1, 0.3) stays as it is and (0.2, 0.2) becomes zero.
                if (Math.Abs(nLeftStick.X) > StickDeadzone || Math.Abs(nLeftStick.Y) > StickDeadzone) {
                    LeftStick = nLeftStick;
                }
                else {
                    LeftStick.X = 0.0f;
                    LeftStick.Y = 0.0f;
                }

                if (Math.Abs(nRightStick.X) > StickDeadzone || Math.Abs(nRightStick.Y) > StickDeadzone) {
                    RightStick = nRightStick;
                }
                else {
                    RightStick.X = 0.0f;
                    RightStick.Y = 0.0f;
                }

                // && binds tighter than ||, so each stick counts only when its Y passes 1.5 times
                // the deadzone upward and outweighs its X; with a deadzone of 0.2 that means Y
                // above 0.3.
                if(DPadUp > 0 ||
                    (LeftStick.Y > StickDeadzone * 1.5f && Math.Abs(LeftStick.Y) > Math.Abs(LeftStick.X) ||
                     RightStick.Y > StickDeadzone * 1.5f && Math.Abs(RightStick.Y) > Math.Abs(RightStick.X))) {
                    MenuUp++;
                }
                else {
                    MenuUp = 0;
                }

                // Mirror of the MenuUp test for downward pushes.
                if (DPadDown > 0 ||
                    (LeftStick.Y < -StickDeadzone * 1.5f && Math.Abs(LeftStick.Y) > Math.Abs(LeftStick.X) ||
                     RightStick.Y < -StickDeadzone * 1.5f && Math.Abs(RightStick.Y) > Math.Abs(RightStick.X))) {
                    MenuDown++;
                }
                else {
                    MenuDown = 0;
                }

                Connected = true;
            }
            else {
                Connected = false;
            }
        }
    }
}
