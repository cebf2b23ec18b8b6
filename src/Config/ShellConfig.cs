namespace WindowsTabletShell.Config;

/// <summary>
/// The defaults let the shell start without a settings file.
/// </summary>
public sealed class ShellConfig
{
    public string AppId { get; init; } = "WindowsTabletShell";
    public string DisplayName { get; init; } = "Tablet Shell";
    public string StartUrl { get; init; } = "about:blank";
    public string? UpdateUrl { get; init; }
}
