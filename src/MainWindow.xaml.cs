/*
 * Hosts the configured start page in a WebView, forwards GNSS samples to it as web messages and
 * shows GNSS errors in a warning box.
 */
using System;
using System.Windows;
using WindowsTabletShell.Config;
using WindowsTabletShell.Gps;

namespace WindowsTabletShell;

public sealed partial class MainWindow : Window
{
    private readonly GnssService _gnss;

    public MainWindow(ShellConfig config)
    {
        InitializeComponent();
        Title = config.DisplayName;
        // Samples and errors come from the geolocator's threads, so both go through the Dispatcher.
        _gnss = new GnssService(
            json => Dispatcher.InvokeAsync(() => WebView.CoreWebView2?.PostWebMessageAsJson(json)),
            error => Dispatcher.InvokeAsync(() => MessageBox.Show(
                error, config.DisplayName, MessageBoxButton.OK, MessageBoxImage.Warning)));
        // GNSS starts only once a page has loaded to receive samples, and each later navigation
        // calls StartAsync again.
        WebView.NavigationCompleted += async (_, _) => await _gnss.StartAsync();
        Closed += (_, _) => _gnss.Dispose();
        // Set last, so both handlers are attached before the first navigation.
        WebView.Source = new Uri(config.StartUrl);
    }
}
