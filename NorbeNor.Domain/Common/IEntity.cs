namespace NorbeNor.Domain.Common;

/// <summary>
/// Marks a class the repositories may store.
/// </summary>
public interface IEntity
{
}
