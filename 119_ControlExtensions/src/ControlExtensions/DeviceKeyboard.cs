/*
 * Wraps user32 keyboard calls. GetKeyState reports whether a key is down or toggled, and
 * VkKeyScanW turns a character into a Keys value with its Shift, Control and Alt modifiers, which
 * are used for building and displaying shortcuts.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ControlExtensions
{
    public static class DeviceKeyboard
    {
        [Flags]
        private enum KeyStates
        {
            None = 0,
            Down = 1,
            Toggled = 2
        }

        [DllImport("user32.dll")]
        private static extern short GetKeyState(int keyCode);

        private static KeyStates GetKeyState(Keys key)
        {
            KeyStates state = KeyStates.None;

            short retVal = GetKeyState((int)key);

            //If the high-order bit is 1, the key is down
            //otherwise, it is up.
            if ((retVal & 0x8000) == 0x8000)
                state |= KeyStates.Down;

            //If the low-order bit is 1, the key is toggled.
            if ((retVal & 1) == 1)
                state |= KeyStates.Toggled;

            return state;
        }

        public static bool IsKeyDown(Keys key)
        {
            return KeyStates.Down == (GetKeyState(key) & KeyStates.Down);
        }

        public static bool IsKeyToggled(Keys key)
        {
            return KeyStates.Toggled == (GetKeyState(key) & KeyStates.Toggled);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern ushort VkKeyScanW(char ch);

        private static Keys CharactertoKeys(char c)
        {
            ushort s = VkKeyScanW(c);
            if (s == 0xFFFF)
                return Keys.None;
            // VkKeyScanW returns the virtual key in the low byte and the shift state in the high
            // byte: bit 0x100 for Shift, 0x200 for Control and 0x400 for Alt. A result of 0xFFFF
            // means no key types the character.
            Keys result = (Keys)(s & 0xff);
            if ((s & 0x100) != 0)
                result |= Keys.Shift;
            if ((s & 0x200) != 0)
                result |= Keys.Control;
            if ((s & 0x400) != 0)
                result |= Keys.Alt;
            return result;
        }

        public static Keys OemCharacterToKeys(Keys modifiers, char c)
        {
            Keys modifiers2 = CharactertoKeys(c);
            if (modifiers2 == Keys.None)
                return modifiers2;
            return modifiers | modifiers2;
        }

        public static string OemCharacterToDisplayString(Keys modifiers, char c)
        {
            // Formats the modifiers together with a placeholder A key, for example Ctrl+A, then
            // drops that last letter and appends the character, giving Ctrl+ followed by c. With
            // no modifiers the result is just c.
            string s = new KeysConverter().ConvertToString(modifiers | Keys.A);
            return s.Remove(s.Length - 1) + c;
        }
    }
}
