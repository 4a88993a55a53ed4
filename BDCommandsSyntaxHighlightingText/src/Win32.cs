using System;
using System.Drawing;
using System.Windows.Forms;

namespace BDCommands.SyntaxHighlightingTextBox
{
    /// <summary>
    /// The window calls the editor makes, written with managed calls so that they also work where
    /// user32 is not there (Mono): the key state comes from Control.ModifierKeys, and the scroll
    /// position is the offset of the first character.
    /// </summary>
    public static class Win32
    {
        public const int WM_PAINT = 0x000F;
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_CHAR = 0x0102;
        public const int EM_GETSCROLLPOS = 0x0400 + 221;
        public const int EM_SETSCROLLPOS = 0x0400 + 222;

        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// The editor holds back its painting itself while it recolours (WM_PAINT in its WndProc),
        /// so there is nothing more to lock.
        /// </summary>
        public static bool LockWindowUpdate(IntPtr hWndLock)
        {
            return true;
        }

        /// <summary>
        /// Bit 0x80 is set while the Shift (0x10), Control (0x11) or Alt (0x12) key is down.
        /// </summary>
        public static short GetKeyState(int nVirtKey)
        {
            // Any other key maps to None and reads as up.
            Keys modifier = nVirtKey == 0x10 ? Keys.Shift : nVirtKey == 0x11 ? Keys.Control : nVirtKey == 0x12 ? Keys.Alt : Keys.None;
            return (short)(modifier != Keys.None && (Control.ModifierKeys & modifier) == modifier ? 0x80 : 0);
        }

        /// <summary>
        /// EM_GETSCROLLPOS and EM_SETSCROLLPOS on a text box: lParam points to a POINT with the
        /// scroll offset in pixels. Setting it brings the character at that offset to the top.
        /// </summary>
        public static unsafe IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam)
        {
            TextBoxBase textBox = Control.FromHandle(hWnd) as TextBoxBase;
            // lParam is read as a POINT. A zero pointer, or a handle that is not a text box,
            // returns before anything is dereferenced.
            POINT* point = (POINT*)lParam;
            if (textBox == null || point == null)
                return IntPtr.Zero;
            // Character 0 sits above the client area by the scroll offset, so negating its
            // position gives the offset. Scrolled down 120 pixels, it is at y = -120.
            Point origin = textBox.GetPositionFromCharIndex(0);
            if (msg == EM_GETSCROLLPOS)
            {
                point->x = -origin.X;
                point->y = -origin.Y;
            }
            else if (msg == EM_SETSCROLLPOS && point->y != -origin.Y)
            {
                // Select moves the caret, so the user's selection is saved here and put back last.
                int selectionStart = textBox.SelectionStart, selectionLength = textBox.SelectionLength;
                // Turns the requested offset back into a client y. At offset 120, a request for
                // 300 probes y = 180. Only y is used.
                int top = textBox.GetCharIndexFromPosition(new Point(0, point->y + origin.Y));
                // Scrolling to the end first makes the next scroll go upward, which leaves the
                // target line at the top.
                textBox.Select(textBox.TextLength, 0);
                textBox.ScrollToCaret();
                textBox.Select(top, 0);
                textBox.ScrollToCaret();
                textBox.Select(selectionStart, selectionLength);
            }
            return IntPtr.Zero;
        }
    }
}
