namespace JalleLix.Tools.Enum
{
    /// <summary>
    /// Base of the string "enumerations" that the Enum attribute names: a class that lists the
    /// allowed values of a string field (a static items array where it has them).
    /// </summary>
    public abstract class Enumeration
    {
    }
}
