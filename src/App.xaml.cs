/*
 * Reads settings from the command-line arguments and lets only one instance run; a second instance
 * shows a notice and shuts down. The first keeps the machine awake, registers autostart, shows the
 * main window and starts the update check, and exit undoes keep-awake.
 */
using System.Windows;
using WindowsTabletShell.Config;
using WindowsTabletShell.Host;

namespace WindowsTabletShell;

public partial class App : Application
{
    /// <summary>
    /// Held as a field so the guard lives until OnExit disposes it.
    /// </summary>
    private SingleInstanceGuard? _singleInstance;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        var config = ShellConfigLoader.Load(e.Args);

        _singleInstance = new SingleInstanceGuard(config.AppId);
        if (!_singleInstance.IsPrimary)
        {
            MessageBox.Show(
                $"{config.DisplayName} läuft bereits.",
                config.DisplayName,
                MessageBoxButton.OK,
                MessageBoxImage.Information);
            Shutdown();
            // Shutdown does not leave this method, so the return skips the remaining setup.
            return;
        }

        KeepAwake.Enable();
        AutoStart.TryRegisterFromCurrentExe(config.AppId);
        var window = new MainWindow(config);
        MainWindow = window;
        window.Show();
        // The call is not awaited, so startup finishes without waiting for it.
        ShellUpdater.CheckAndApplyAsync(config);
    }

    protected override void OnExit(ExitEventArgs e)
    {
        KeepAwake.Disable();
        _singleInstance?.Dispose();
        base.OnExit(e);
    }
}
