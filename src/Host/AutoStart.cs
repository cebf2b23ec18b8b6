/*
 * Registers the running executable under the current user's Run key, so Windows starts it at
 * sign-in. It reports the outcome as a bool instead of throwing.
 */
using System;
using Microsoft.Win32;

namespace WindowsTabletShell.Host;

public static class AutoStart
{
    private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

    public static bool TryRegisterFromCurrentExe(string appId)
    {
        try
        {
            var exe = Environment.ProcessPath;
            if (exe is null) return false;
            using var key = Registry.CurrentUser.CreateSubKey(RunKey);
            // Quotes keep a path with spaces as one command.
            key.SetValue(appId, $"\"{exe}\"");
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
