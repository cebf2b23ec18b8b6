/*
 * Checks the shell's host pieces against real resources: a temporary settings file, a uniquely
 * named mutex and a loopback HTTP server that plays the update feed. The update cases count the
 * requests the server sees to learn whether the installer was fetched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using WindowsTabletShell.Config;
using WindowsTabletShell.Host;
using Xunit;

namespace WindowsTabletShell.Tests;

public sealed class ShellTests
{
    [Fact]
    public void SettingsComeFromTheFileOrDefaultToBuiltInValues()
    {
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.json");
        // The camelCase keys bind to the PascalCase properties through the web serializer
        // defaults.
        File.WriteAllText(path, """{"appId": "a", "displayName": "D", "startUrl": "https://s/", "updateUrl": "https://u/"}""");
        var config = ShellConfigLoader.Load([path]);
        File.Delete(path);
        Assert.Equal(("a", "D", "https://s/", "https://u/"),
            (config.AppId, config.DisplayName, config.StartUrl, config.UpdateUrl));
        // The file is gone by now, so this load takes the missing-file path.
        Assert.Equal(new ShellConfig().StartUrl, ShellConfigLoader.Load([path]).StartUrl);
    }

    [Fact]
    public void SecondGuardIsNotPrimaryUntilTheFirstIsDisposed()
    {
        // A fresh name keeps parallel runs and earlier runs from sharing a mutex.
        var appId = $"shell-test-{Guid.NewGuid():N}";
        using (var first = new SingleInstanceGuard(appId))
        using (var second = new SingleInstanceGuard(appId))
        {
            Assert.True(first.IsPrimary);
            Assert.False(second.IsPrimary);
        }
        // Both handles are closed, so this guard creates the mutex anew.
        using var next = new SingleInstanceGuard(appId);
        Assert.True(next.IsPrimary);
    }

    [Theory]
    [InlineData("99.0.0", true)]
    [InlineData("0.9.0", false)]
    public async Task UpdaterFetchesTheInstallerOnlyForANewerVersion(string version, bool fetched)
    {
        // Port 0 lets the OS choose a free port, which is read and then released for the
        // HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var prefix = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var seen = new List<string>();
        using var server = new HttpListener();
        server.Prefixes.Add(prefix);
        server.Start();
        _ = Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var context = await server.GetContextAsync();
                var path = context.Request.Url!.AbsolutePath;
                lock (seen) seen.Add(path);
                // Every path gets the same manifest body, whose url points back to this server's
                // setup.exe.
                var body = $$"""{"version": "{{version}}", "url": "{{prefix}}setup.exe"}""";
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
                context.Response.Close();
            }
        });

        // Awaiting here means every request the updater made has been recorded before the
        // assertion.
        await ShellUpdater.CheckAndApplyAsync(new ShellConfig { UpdateUrl = prefix + "manifest.json" });

        // The cases expect the assembly version to be above 0.9.0 and below 99.0.0.
        lock (seen) Assert.Equal(fetched ? ["/manifest.json", "/setup.exe"] : ["/manifest.json"], seen);
    }
}
