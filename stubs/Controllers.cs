// Stand-in for the console's controllers: no gamepad can be plugged in here, so SDL virtual
// game controllers are attached to the SDL that MonoGame loads, and their buttons are set from
// the keyboard (players One and Two) and from tests every frame. The game reads them through
// MonoGame's own GamePad.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The virtual controllers of players One and Two.
    /// </summary>
    public static unsafe class Controllers
    {
        const string Sdl = "libSDL2-2.0.so.0";

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort Version, Type, Axes, ButtonCount, Hats, Vendor, Product, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLed, SendEffect;
        }

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickInstanceID(IntPtr joystick);
        [DllImport(Sdl)] static extern int SDL_NumJoysticks();
        [DllImport(Sdl)] static extern int SDL_JoystickGetDeviceInstanceID(int deviceIndex);
        [DllImport(Sdl)] static extern bool SDL_JoystickIsVirtual(int deviceIndex);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern void SDL_JoystickUpdate();

        /// <summary>
        /// SDL's game controller buttons, in SDL's order; the virtual controller has these 15.
        /// </summary>
        static readonly Buttons[] sdlButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        /// <summary>
        /// The keys of players One and Two, in the order of sdlButtons (Keys.None where none).
        /// </summary>
        static readonly Keys[][] keys =
        {
            new[] { Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Back, Keys.None, Keys.Enter, Keys.None, Keys.None,
                    Keys.None, Keys.None, Keys.Up, Keys.Down, Keys.Left, Keys.Right },
            new[] { Keys.K, Keys.L, Keys.J, Keys.I, Keys.O, Keys.None, Keys.P, Keys.None, Keys.None,
                    Keys.None, Keys.None, Keys.T, Keys.G, Keys.F, Keys.H },
        };

        static readonly IntPtr[] joysticks = new IntPtr[2];
        static readonly HashSet<Buttons>[] held = { new HashSet<Buttons>(), new HashSet<Buttons>() };
        /// <summary>
        /// Buttons held while the Guide was shown: the game sees them once they are let go.
        /// </summary>
        static readonly HashSet<Buttons>[] guideButtons = { new HashSet<Buttons>(), new HashSet<Buttons>() };
        static readonly Vector2[] vibration = new Vector2[2];
        static readonly IntPtr name = Marshal.StringToHGlobalAnsi("Virtual Controller");

        /// <summary>
        /// Attaches both controllers afresh to the SDL of the game being started.
        /// </summary>
        public static void Attach()
        {
            for (int device = SDL_NumJoysticks() - 1; device >= 0; device--)
            {
                if (SDL_JoystickIsVirtual(device))
                    SDL_JoystickDetachVirtual(device);
            }
            for (int i = 0; i < joysticks.Length; i++)
            {
                joysticks[i] = IntPtr.Zero;
                Connect((PlayerIndex)i);
            }
        }

        /// <summary>
        /// Plugs the player's controller in; MonoGame gives it the lowest free PlayerIndex.
        /// </summary>
        public static void Connect(PlayerIndex player)
        {
            int i = (int)player;
            if (joysticks[i] != IntPtr.Zero)
                return;
            VirtualJoystickDesc desc = new VirtualJoystickDesc
            {
                Version = 1, Type = 1, Axes = 6, ButtonCount = (ushort)sdlButtons.Length,
                Name = name, UserData = (IntPtr)i,
                Rumble = (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, ushort, ushort, int>)&OnRumble,
            };
            joysticks[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref desc));
        }

        /// <summary>
        /// Unplugs the player's controller.
        /// </summary>
        public static void Disconnect(PlayerIndex player)
        {
            IntPtr joystick = joysticks[(int)player];
            if (joystick == IntPtr.Zero)
                return;
            int id = SDL_JoystickInstanceID(joystick);
            for (int device = 0; device < SDL_NumJoysticks(); device++)
            {
                if (SDL_JoystickGetDeviceInstanceID(device) == id)
                    SDL_JoystickDetachVirtual(device);
            }
            joysticks[(int)player] = IntPtr.Zero;
        }

        /// <summary>
        /// Holds a button down, or lets it go, as a test presses it.
        /// </summary>
        public static void SetButton(PlayerIndex player, Buttons button, bool down)
        {
            if (down)
                held[(int)player].Add(button);
            else
                held[(int)player].Remove(button);
        }

        /// <summary>
        /// The strength of the player's rumble motors (low, high frequency), 0 to 1, as the game
        /// last set them.
        /// </summary>
        public static Vector2 GetVibration(PlayerIndex player)
        {
            return vibration[(int)player];
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        static int OnRumble(IntPtr player, ushort low, ushort high)
        {
            vibration[(int)player] = new Vector2(low / 65535f, high / 65535f);
            return 0;
        }

        /// <summary>
        /// Whether the player holds the button, on the keyboard or in a test.
        /// </summary>
        internal static bool IsDown(int player, Buttons button, KeyboardState keyboard)
        {
            int b = Array.IndexOf(sdlButtons, button);
            return player < joysticks.Length && joysticks[player] != IntPtr.Zero &&
                   (held[player].Contains(button) || (keys[player][b] != Keys.None && keyboard.IsKeyDown(keys[player][b])));
        }

        /// <summary>
        /// Sets every button, so the game reads them this same frame; the Guide takes the buttons
        /// pressed while it is shown, and the game sees none of them.
        /// </summary>
        public static void Update()
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int i = 0; i < joysticks.Length; i++)
            {
                if (joysticks[i] == IntPtr.Zero)
                    continue;
                for (int b = 0; b < sdlButtons.Length; b++)
                {
                    bool down = IsDown(i, sdlButtons[b], keyboard);
                    if (down && Guide.IsVisible)
                        guideButtons[i].Add(sdlButtons[b]);
                    else if (!down)
                        guideButtons[i].Remove(sdlButtons[b]);
                    SDL_JoystickSetVirtualButton(joysticks[i], b, (byte)(down && !guideButtons[i].Contains(sdlButtons[b]) ? 1 : 0));
                }
            }
            SDL_JoystickUpdate();
        }
    }
}
