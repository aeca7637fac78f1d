/*
 * Runs the example shell window in an STA message loop.
 */
using System;
using System.Windows.Forms;

namespace Host
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.Run(new ShellForm());
        }
    }
}
