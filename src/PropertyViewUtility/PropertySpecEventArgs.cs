/*
 * Carries one spec and its value between a bag's descriptors and its GetValue and SetValue
 * handlers. Value is settable so that a read handler can return a result.
 */
using System;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; private set; }
        public object Value { get; set; }
    }
}
