namespace JalleLix.Tools
{
    using System;

    /// <summary>
    /// Marks a string field whose value is one of an Enumeration's items, e.g.
    /// [Enum(typeof(Files))]; the inspector offers those items.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumAttribute : Attribute
    {
        public Type Type { get; private set; }

        public EnumAttribute(Type type)
        {
            Type = type;
        }
    }
}
