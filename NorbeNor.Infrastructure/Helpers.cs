/*
 * Wraps an exception as an InvalidOperationException whose message holds the caller's member name
 * and the original message.
 */
using System.Runtime.CompilerServices;

namespace NorbeNor.Infrastructure;

public static class Helpers
{
	public static InvalidOperationException InvalidOperationException(Exception exception, [CallerMemberName] string? callerMemberName = null)
	{
		return new InvalidOperationException($"Exception Occurred | {callerMemberName} : {exception.Message}");
	}
}
