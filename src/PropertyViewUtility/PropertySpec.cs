using System;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    /// <summary>
    /// Describes one property of a property bag.
    /// </summary>
    public class PropertySpec
    {
        public PropertySpec(string name, Type type, string category)
        {
            Name = name;
            Type = type;
            Category = category;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
        public string Category { get; private set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Assembly-qualified name of the property's TypeConverter; null for the type's own.
        /// </summary>
        public string ConverterTypeName { get; set; }
        public Attribute[] Attributes { get; set; }
    }
}
