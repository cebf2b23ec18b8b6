/*
 * Streams Windows geolocation fixes as JSON strings to a caller-supplied callback and sends
 * problems, written in German, to an optional error callback. StartAsync asks for location access,
 * then builds a high-accuracy geolocator with a 1000 ms report interval, subscribes to its
 * position and status events, and pushes one immediate fix. Every fix, from that first request or
 * a later event, goes through PushPosition, which maps it to a GpsSampleDto and serializes it.
 * Dispose detaches the handlers so StartAsync can begin again.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;

namespace WindowsTabletShell.Gps;

public sealed class GnssService : IDisposable
{
    /// <summary>
    /// Null properties are left out of the JSON, so a missing altitude, heading or speed drops its
    /// key instead of writing null.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private Geolocator? _geolocator;
    private readonly Action<string> _onSampleJson;
    private readonly Action<string>? _onError;
    private bool _started;

    public GnssService(Action<string> onSampleJson, Action<string>? onError = null)
    {
        _onSampleJson = onSampleJson;
        _onError = onError;
    }

    public async Task StartAsync()
    {
        // Calls after a successful start do nothing; denied access leaves _started false, so a
        // later call asks again.
        if (_started) return;
        var access = await Geolocator.RequestAccessAsync();
        if (access != GeolocationAccessStatus.Allowed)
        {
            _onError?.Invoke($"Standortzugriff verweigert ({access}).");
            return;
        }

        _geolocator = new Geolocator
        {
            DesiredAccuracy = PositionAccuracy.High,
            ReportInterval = 1000
        };
        _geolocator.PositionChanged += OnPositionChanged;
        _geolocator.StatusChanged += OnStatusChanged;
        // The flag is set before the first fix is awaited, so a failure there still counts as
        // started and events keep arriving.
        _started = true;

        try
        {
            PushPosition(await _geolocator.GetGeopositionAsync());
        }
        catch (Exception ex)
        {
            _onError?.Invoke($"Erste Position fehlgeschlagen: {ex.Message}");
        }
    }

    private void OnStatusChanged(Geolocator sender, StatusChangedEventArgs args)
    {
        if (args.Status is PositionStatus.Disabled or PositionStatus.NotAvailable)
        {
            _onError?.Invoke($"Geolocator-Status: {args.Status}");
        }
    }

    private void OnPositionChanged(Geolocator sender, PositionChangedEventArgs args)
    {
        PushPosition(args.Position);
    }

    private void PushPosition(Geoposition position)
    {
        var c = position.Coordinate;
        var p = c.Point.Position;
        // Heading and speed are kept only when present and not NaN; otherwise they become null and
        // are omitted.
        double? heading = c.Heading is { } h && !double.IsNaN(h) ? h : null;
        double? speed = c.Speed is { } s && !double.IsNaN(s) ? s : null;
        // T records when the sample was serialized, in Unix milliseconds, not the fix's own
        // timestamp.
        var dto = new GpsSampleDto
        {
            T = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            Lng = p.Longitude,
            Lat = p.Latitude,
            Accuracy = c.Accuracy,
            Altitude = double.IsNaN(p.Altitude) ? null : p.Altitude,
            AltitudeAccuracy = c.AltitudeAccuracy,
            Heading = heading,
            Speed = speed,
            PositionSource = MapPositionSource(c.PositionSource)
        };
        _onSampleJson(JsonSerializer.Serialize(dto, JsonOptions));
    }

    /// <summary>
    /// Cellular, Wi-Fi and IP fixes all become "network"; any other source reads "unknown".
    /// </summary>
    private static string MapPositionSource(PositionSource source) => source switch
    {
        PositionSource.Satellite => "satellite",
        PositionSource.Cellular or PositionSource.WiFi or PositionSource.IPAddress => "network",
        _ => "unknown",
    };

    public void Dispose()
    {
        if (_geolocator is not null)
        {
            _geolocator.PositionChanged -= OnPositionChanged;
            _geolocator.StatusChanged -= OnStatusChanged;
            _geolocator = null;
        }
        // Clearing the flag lets a later StartAsync request access and build a new geolocator.
        _started = false;
    }
}
