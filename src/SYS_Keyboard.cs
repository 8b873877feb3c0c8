using System.Runtime.InteropServices;

namespace CommandModule
{
    /// <summary>
    /// Polls the PDA's hardware keys (soft keys, OK key, Windows key), which do not reach the form as key events.
    /// </summary>
    class SYS_Keyboard
    {
        /// <summary>
        /// Values index keyPressed, and the first four also index keyCodes and keyDown, so their
        /// order must match the keyCodes arrays; OKkeyJustUp has no key code of its own.
        /// </summary>
        public enum AllowedKeys { LeftSoftKey, RightSoftkey, OKkey, WindowsKey, OKkeyJustUp };

        [DllImport("coredll.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        private const int VK_F1 = 0x70;         // left soft key
        private const int VK_F2 = 0x71;         // right soft key
        private const int VK_F6 = 0x75;
        private const int VK_F7 = 0x76;
        private const int VK_LWIN = 0x5B;       // Windows key

        private int[] keyCodes;                 // virtual key of LeftSoftKey, RightSoftkey, OKkey and WindowsKey
        private bool[] keyDown = new bool[4];
        /// <summary>
        /// One slot more than keyDown, for OKkeyJustUp.
        /// </summary>
        private bool[] keyPressed = new bool[5];

        public SYS_Keyboard(int model)
        {
            switch ((SYS_Config.Model_PDA_Types)model)
            {
                case SYS_Config.Model_PDA_Types.ARCHER_14803:
                case SYS_Config.Model_PDA_Types.MOTOROLA65:
                    // These models deliver the OK key as VK_F7; all others as VK_F6.
                    keyCodes = new int[] { VK_F1, VK_F2, VK_F7, VK_LWIN };
                    break;

                default:
                    keyCodes = new int[] { VK_F1, VK_F2, VK_F6, VK_LWIN };
                    break;
            }
        }

        // Reads the keys: a key counts as pressed on the update that finds it newly down, the OK key
        // as just up on the update that finds it newly released.
        public void update()
        {
            for (int key = 0; key < keyCodes.Length; key++)
            {
                // The high bit 0x8000 of GetAsyncKeyState is set while the key is held down.
                bool down = (GetAsyncKeyState(keyCodes[key]) & 0x8000) != 0;
                keyPressed[key] = down && !keyDown[key];
                if (key == (int)AllowedKeys.OKkey)
                {
                    keyPressed[(int)AllowedKeys.OKkeyJustUp] = !down && keyDown[key];
                }
                keyDown[key] = down;
            }
        }

        /// <summary>
        /// The answer holds only until the next update() call.
        /// </summary>
        public bool isKeyPressed(AllowedKeys key)
        {
            return keyPressed[(int)key];
        }
    }
}
