/*
 * Reads a JSON manifest from the configured update URL. When the manifest names a version above
 * the running assembly's, it downloads the file the manifest points to into the temp folder and
 * opens it through the shell.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using WindowsTabletShell.Config;

namespace WindowsTabletShell.Host;

public static class ShellUpdater
{
    /// <summary>
    /// App does not await this, so every failure is swallowed and the shell runs on as it was.
    /// </summary>
    public static async Task CheckAndApplyAsync(ShellConfig config)
    {
        if (string.IsNullOrEmpty(config.UpdateUrl)) return;
        try
        {
            using var http = new HttpClient();
            var manifest = await http.GetFromJsonAsync<UpdateManifest>(config.UpdateUrl);
            var current = typeof(ShellUpdater).Assembly.GetName().Version;
            if (!Version.TryParse(manifest?.Version, out var latest) || latest <= current) return;
            var url = new Uri(manifest!.Url);
            // The file keeps the name from the URL's last segment, so .../setup.exe is saved as
            // setup.exe.
            var installer = Path.Combine(Path.GetTempPath(), Path.GetFileName(url.LocalPath));
            await File.WriteAllBytesAsync(installer, await http.GetByteArrayAsync(url));
            Process.Start(new ProcessStartInfo(installer) { UseShellExecute = true });
        }
        catch (Exception)
        {
        }
    }

    private sealed record UpdateManifest(string? Version, string Url);
}
