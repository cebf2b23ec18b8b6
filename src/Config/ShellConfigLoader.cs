/*
 * Finds the settings file from the first argument, or shell.json next to the executable. It falls
 * back to built-in defaults when that file is missing or holds JSON null.
 */
using System;
using System.IO;
using System.Text.Json;

namespace WindowsTabletShell.Config;

public static class ShellConfigLoader
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    public static ShellConfig Load(string[] args)
    {
        var path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "shell.json");
        if (!File.Exists(path)) return new ShellConfig();
        return JsonSerializer.Deserialize<ShellConfig>(File.ReadAllText(path), JsonOptions) ?? new ShellConfig();
    }
}
