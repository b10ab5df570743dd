namespace NorbeNor.Client;

/// <summary>
/// Converts times to the browser's time zone, which the WebAssembly runtime takes as its local zone.
/// The clock time given is a stored UTC time, as the server stores send times.
/// </summary>
public class TimeZoneService
{
    public ValueTask<DateTimeOffset> GetLocalDateTime(DateTimeOffset dateTime) => ValueTask.FromResult(TimeZoneInfo.ConvertTime(new DateTimeOffset(dateTime.DateTime, TimeSpan.Zero), TimeZoneInfo.Local));
}
