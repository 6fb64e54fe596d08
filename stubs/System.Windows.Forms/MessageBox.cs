// Stand-in for WinForms' MessageBox, which cannot run inside this .NET process: it shows the text
// in a real dialog through SDL2, which MonoGame already loads, and writes it to standard error.
using System;
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    public static class MessageBox
    {
        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_ShowSimpleMessageBox(uint flags, [MarshalAs(UnmanagedType.LPUTF8Str)] string title, [MarshalAs(UnmanagedType.LPUTF8Str)] string message, IntPtr window);

        public static void Show(string text)
        {
            Console.Error.WriteLine(text);
            // 0x10 is SDL_MESSAGEBOX_ERROR.
            SDL_ShowSimpleMessageBox(0x10, "garmenex", text, IntPtr.Zero);
        }
    }
}
