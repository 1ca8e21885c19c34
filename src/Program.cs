/*
 * Starts the Windows Forms application on an STA thread after asking Windows to show keyboard cues
 * (access-key underlines).
 */
#region

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace EldaVan
{
    internal static class Program
    {
        [DllImport("User32.dll")]
        private static extern int SystemParametersInfo(int uAction, int uParam, int lpvParam, int fuWinIni);

        private const int SPI_SETKEYBOARDCUES = 0x100B;
        private const int SPIF_SENDWININICHANGE = 0x02;

        [STAThread]
        private static void Main()
        {
            // pvParam 1 turns the cues on, and SPIF_SENDWININICHANGE broadcasts the change to
            // other windows.
            SystemParametersInfo(SPI_SETKEYBOARDCUES, 0, 1, SPIF_SENDWININICHANGE);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
