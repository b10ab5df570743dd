namespace NorbeNor.Domain.Enums;

/// <summary>
/// Which value column a system setting's value comes from.
/// </summary>
public enum DataTypes
{
    Varchar,
    Int,
    Bit
}
