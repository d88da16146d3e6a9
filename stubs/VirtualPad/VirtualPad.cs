// Gamepad stand-in (a device replacement): SDL virtual game controllers attached inside the very
// libSDL2 that MonoGame loads, so GamePad.GetState reports a connected GamePadType.GamePad.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Vectorius.Testing
{
    /// <summary>
    /// Buttons in SDL_GameControllerButton order, which is also the virtual device's button index.
    /// </summary>
    public enum PadButton { A, B, X, Y, Back, Guide, Start, LStick, RStick, LB, RB, Up, Down, Left, Right }

    /// <summary>
    /// Axes in SDL_GameControllerAxis order: sticks, then the left and right triggers.
    /// </summary>
    public enum PadAxis { LX, LY, RX, RY, LT, RT }

    /// <summary>
    /// One virtual pad, plugged in until SDL shuts down with the Game. Attach it once MonoGame has
    /// initialised SDL (any time after the Game's constructor); MonoGame registers it when it next
    /// handles SDL events, as the lowest free PlayerIndex. New values reach the game the same way.
    /// </summary>
    public sealed unsafe class VirtualPad
    {
        // The file name MonoGame's own loader opens (runtimes/linux-x64/native/ in the output).
        private const string SDL = "libSDL2-2.0.so.0";
        private const uint SDL_INIT_JOYSTICK = 0x200;
        private const ushort SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct Desc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport(SDL)] private static extern uint SDL_WasInit(uint flags);
        [DllImport(SDL)] private static extern int SDL_JoystickAttachVirtualEx(ref Desc desc);
        [DllImport(SDL)] private static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(SDL)] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)] private static extern IntPtr SDL_GetError();

        private static readonly IntPtr name = Marshal.StringToHGlobalAnsi("Vectorius virtual pad");
        private static readonly List<VirtualPad> pads = new List<VirtualPad>();

        private IntPtr joystick;

        /// <summary>
        /// Last rumble the game sent through GamePad.SetVibration, 0 to 65535 per motor.
        /// </summary>
        public ushort RumbleLow, RumbleHigh;

        /// <summary>
        /// Attaches a new virtual game controller: 6 axes, 15 buttons, rumble accepted.
        /// </summary>
        public static VirtualPad Attach()
        {
            if (SDL_WasInit(SDL_INIT_JOYSTICK) == 0)
                throw new InvalidOperationException("SDL is not initialised yet: create the Game first.");
            VirtualPad pad = new VirtualPad();
            Desc desc = new Desc
            {
                version = 1, type = SDL_JOYSTICK_TYPE_GAMECONTROLLER, naxes = 6, nbuttons = 15,
                name = name, userdata = (IntPtr)pads.Count,
                Rumble = (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, ushort, ushort, int>)&OnRumble,
                RumbleTriggers = (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, ushort, ushort, int>)&OnRumbleTriggers,
            };
            int index = SDL_JoystickAttachVirtualEx(ref desc);
            if (index < 0 || (pad.joystick = SDL_JoystickOpen(index)) == IntPtr.Zero)
                throw new InvalidOperationException("SDL virtual pad: " + Marshal.PtrToStringAnsi(SDL_GetError()));
            pads.Add(pad);
            return pad;
        }

        /// <summary>
        /// Holds (true) or releases (false) a button.
        /// </summary>
        public void Press(PadButton button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, (int)button, (byte)(down ? 1 : 0));
        }

        /// <summary>
        /// Sets an axis in XNA's convention: sticks -1 to 1 with Y up-positive (LY 1 is stick up),
        /// triggers 0 to 1. SDL's Y runs down-positive, so Y values are flipped here.
        /// </summary>
        public void SetAxis(PadAxis axis, float value)
        {
            value = Math.Clamp(value, -1.0f, 1.0f);
            if (axis == PadAxis.LY || axis == PadAxis.RY)
                value = -value;
            // SDL's raw trigger axis rests at -32768 and reads fully pressed at 32767.
            if (axis == PadAxis.LT || axis == PadAxis.RT)
                value = Math.Max(value, 0.0f) * 2.0f - 1.0f;
            SDL_JoystickSetVirtualAxis(joystick, (int)axis, (short)Math.Clamp(value * 32767.5f - 0.5f, -32768.0f, 32767.0f));
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int OnRumble(IntPtr userdata, ushort low, ushort high)
        {
            VirtualPad pad = pads[(int)userdata];
            pad.RumbleLow = low;
            pad.RumbleHigh = high;
            return 0;
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int OnRumbleTriggers(IntPtr userdata, ushort left, ushort right)
        {
            return 0;
        }
    }
}
