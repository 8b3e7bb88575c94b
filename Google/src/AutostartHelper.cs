using Microsoft.Win32;
using System;

/// <summary>
/// Provides methods to register / unregister a program to start automatically on system start.
/// </summary>
public static class AutostartHelper
{
    /// <summary>
    /// The windows registry entry.
    /// </summary>
    private const string AutostartRegistryKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

    /// <summary>
    /// The registry value name.
    /// </summary>
    private const string AutostartRegistryValueName = @"ObrotiaBackup";

    /// <summary>
    /// Registers the specified executable for start on windows system start.
    /// </summary>
    /// <param name="bRegister">
    /// if set to <c>true</c> [register].
    /// </param>
    /// <param name="exePath">
    /// The executable path.
    /// </param>
    /// <param name="arguments">
    /// The arguments for the exe.
    /// </param>
    public static void RegisterForAutostart(bool bRegister, string exePath, string[] arguments)
    {
        // Any registry failure, such as a denied key, is swallowed, so callers get no signal that
        // registration failed.
        try
        {
            // Opens the per-user Run key for writing, so only the current user is registered and
            // no elevation is needed. A null result leaves the key untouched. The key is closed on
            // every path.
            using (RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(AutostartRegistryKey, true))
            if (rkApp != null)
            {
                if (bRegister)
                {
                    // Each argument is appended with a leading space, so { "-a", "b" } gives " -a
                    // b". Arguments containing spaces are not quoted.
                    string strArguments = "";

                    if (arguments != null)
                    {
                        foreach (string strArg in arguments)
                        {
                            strArguments = strArguments + " " + strArg;
                        }
                    }

                    // The path is quoted so a path with spaces is read as one executable. Example:
                    // "C:\My App\x.exe" -min.
                    string exePathWithArguments = "\"" + exePath + "\"";
                    if (!string.IsNullOrEmpty(strArguments))
                    {
                        exePathWithArguments += strArguments;
                    }

                    rkApp.SetValue(AutostartRegistryValueName, exePathWithArguments.Trim(), RegistryValueKind.String);
                }
                else
                {
                    // Passing false makes removal a no-op when the value is absent rather than an
                    // error.
                    rkApp.DeleteValue(AutostartRegistryValueName, false);
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
