using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using NDde;
using System.Drawing.Design;
using System.Windows;
using NDde.Server;



namespace SuperCell
{
    public static class MyUtils
    {
        /// <summary>
        /// Encodes with the ISO-8859-8 code page and decodes the bytes with it. Characters the
        /// code page cannot map become replacement bytes, so the result may differ from the input.
        /// </summary>
        public static string RemoveDiacritic(string text)
        {
            byte[] bytes = Encoding.GetEncoding("ISO-8859-8").GetBytes(text);
            return Encoding.GetEncoding("ISO-8859-8").GetString(bytes);
        }
    }

    public static class FormExtensions
    {
        private const uint SW_RESTORE = 0x00000009; // SW_RESTORE

        [DllImport("User32.dll")]
        private static extern int ShowWindow(IntPtr hWnd, UInt32 Msg);
        /// <summary>
        /// Only a minimized form is restored. Any other state is left as it is.
        /// </summary>
        public static void Restore(this Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
                Restore(form.Handle);
        }
        public static void Restore(IntPtr handle)
        {
            // SW_RESTORE both activates the window and returns a minimized or maximized window to
            // its normal size and position.
            ShowWindow(handle, SW_RESTORE);
        }
    }
}
