/*
 * Starts the game and, if Run throws, shows the exception text in a message box before the game is
 * disposed.
 */
using System;
using System.Windows.Forms;

namespace garmenex
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (TheGame game = new TheGame())
            {
                try
                {
                    game.Run();
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
    }
}
