/*
 * Starts an external process with the given file and arguments; any failure is reported in an
 * error message box with the exception text instead of being thrown.
 */
using System;
using System.Windows;

namespace Google_
{
    class Utils
    {
        public static void CreateProcess(string fileName, string args)
        {
            try
            {
                System.Diagnostics.Process.Start(fileName, args);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Konnte {0} nicht starten\r\n\r\n\r\n{1}", fileName, ex.Message),
                    "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
