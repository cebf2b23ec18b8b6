using System.Text.Json.Serialization;

namespace WindowsTabletShell.Gps;

/// <summary>
/// The keys follow the web's Geolocation API, since the page reads them under those names.
/// </summary>
public sealed class GpsSampleDto
{
    [JsonPropertyName("t")] public long T { get; init; }
    [JsonPropertyName("lng")] public double Lng { get; init; }
    [JsonPropertyName("lat")] public double Lat { get; init; }
    [JsonPropertyName("accuracy")] public double Accuracy { get; init; }
    [JsonPropertyName("altitude")] public double? Altitude { get; init; }
    [JsonPropertyName("altitudeAccuracy")] public double? AltitudeAccuracy { get; init; }
    [JsonPropertyName("heading")] public double? Heading { get; init; }
    [JsonPropertyName("speed")] public double? Speed { get; init; }
    [JsonPropertyName("positionSource")] public string PositionSource { get; init; } = "";
}
