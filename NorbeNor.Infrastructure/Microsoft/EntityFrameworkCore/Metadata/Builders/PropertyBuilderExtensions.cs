/*
 * Maps a nullable DateTime so written values pass through unchanged, and values read back are
 * marked DateTimeKind.Utc while nulls stay null.
 */
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore.Metadata.Builders;

public static class PropertyBuilderExtensions
{
	public static PropertyBuilder<DateTime?> IsUtcDateTime(this PropertyBuilder<DateTime?> propertyBuilder) => propertyBuilder.HasConversion(v => v, v => v.HasValue ? new DateTime(v.Value.Ticks, DateTimeKind.Utc) : null);
}
