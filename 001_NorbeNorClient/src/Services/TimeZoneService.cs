namespace NorbeNor.Client;

/// <summary>
/// Converts times to the browser's time zone, which the WebAssembly runtime takes as its local zone.
/// </summary>
public class TimeZoneService
{
    public ValueTask<DateTimeOffset> GetLocalDateTime(DateTimeOffset dateTime) => ValueTask.FromResult(TimeZoneInfo.ConvertTime(dateTime, TimeZoneInfo.Local));
}
