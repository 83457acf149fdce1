/*
 * Reads the Win32 keyboard state and converts characters into WinForms Keys values. GetKeyState's
 * high bit becomes Down and its low bit becomes Toggled. VkKeyScanW packs a virtual key into its
 * low byte and Shift, Control and Alt flags into its high byte. The display string is made by
 * letting KeysConverter format the modifiers with a placeholder key and then swapping that key for
 * the real character.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ControlExtensions
{
    public static class DeviceKeyboard
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern short GetKeyState(int keyCode);

        [Flags]
        private enum KeyStates
        {
            None = 0,
            Down = 1,
            Toggled = 2
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern short VkKeyScanW(char ch);

        private static KeyStates GetKeyState(Keys key)
        {
            KeyStates states = KeyStates.None;
            short result = GetKeyState((int)key);

            // The high bit (0x8000) of the returned short means the key is pressed now, and the
            // low bit means it is toggled on, as with Caps Lock.
            if ((result & 32768) == 32768)
            {
                states |= KeyStates.Down;
            }

            if ((result & 1) == 1)
            {
                states |= KeyStates.Toggled;
            }
            return states;
        }

        public static bool IsKeyDown(Keys key)
        {
            return KeyStates.Down == (GetKeyState(key) & KeyStates.Down);
        }

        public static bool IsKeyToggled(Keys key)
        {
            return KeyStates.Toggled == (GetKeyState(key) & KeyStates.Toggled);
        }

        private static Keys CharactertoKeys(char c)
        {
            short keyboardState = VkKeyScanW(c);
            // The low byte holds the virtual-key code. Bits 0x100, 0x200 and 0x400 of the high
            // byte are the Shift, Control and Alt flags that must be held to type the character.
            Keys k = (Keys)(keyboardState & 0xFF);

            if ((keyboardState & 0x100) != 0)
            {
                k |= Keys.Shift;
            }
            if ((keyboardState & 0x200) != 0)
            {
                k |= Keys.Control;
            }
            if ((keyboardState & 0x400) != 0)
            {
                k |= Keys.Alt;
            }
            return k;
        }

        public static Keys OemCharacterToKeys(Keys modifiers, char c)
        {
            return modifiers | CharactertoKeys(c);
        }

        public static string OemCharacterToDisplayString(Keys modifiers, char c)
        {
            KeysConverter converter = new KeysConverter();
            // Keys.A serves as a one-character placeholder, so Control gives "Ctrl+A". Removing
            // the last character and appending c yields "Ctrl+" followed by c. With no modifiers
            // the result is just c.
            string s = converter.ConvertToString(modifiers | Keys.A);
            return (s.Remove(s.Length - 1) + c);
        }
    }
}
