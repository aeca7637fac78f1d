/*
 * Lets PropertyGrid show arbitrary fields by answering ICustomTypeDescriptor with one descriptor
 * per PropertySpec. The descriptors send every read and write through the bag's GetValue and
 * SetValue events, so handlers supply values from wherever they live. Muid, Table and
 * TableContainer are carried for those handlers and are not read in this class. Every member
 * except the property queries passes to TypeDescriptor with noCustomTypeDesc set to true, so it
 * gets the class's plain metadata.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LANNOLOR.Welrilio.DataModule.Interface.Services;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    /// <summary>
    /// Shows its property specs in a property grid; the bag keeps no values, reading and writing go
    /// through OnGetValue and OnSetValue, which raise GetValue and SetValue.
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        public List<PropertySpec> Properties { get; } = new List<PropertySpec>();

        public string DefaultProperty { get; set; }

        public string Muid { get; set; }

        public IMUTable Table { get; set; }

        public IDataTableContainer TableContainer { get; set; }

        public event PropertySpecEventHandler GetValue;

        public event PropertySpecEventHandler SetValue;

        protected virtual void OnGetValue(PropertySpecEventArgs e)
        {
            GetValue?.Invoke(this, e);
        }

        protected virtual void OnSetValue(PropertySpecEventArgs e)
        {
            SetValue?.Invoke(this, e);
        }

        #region ICustomTypeDescriptor Members

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attribute filter is ignored. New descriptors are built on each call, in the
            // order of the Properties list, so changes to the list show at the next refresh.
            return new PropertyDescriptorCollection(Properties.Select(spec => new PropertySpecDescriptor(this, spec)).ToArray<PropertyDescriptor>());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            // The name is matched against the descriptor names, which are the spec names. A name
            // that matches nothing gives null from the collection's indexer.
            return DefaultProperty == null ? null : GetProperties()[DefaultProperty];
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor reads and writes through the bag itself, so the bag is the owner of
            // each property.
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            // Passing true stops TypeDescriptor from calling back into this ICustomTypeDescriptor
            // implementation, which would recurse.
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        #endregion

        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag _bag;
            private readonly PropertySpec _spec;

            public PropertySpecDescriptor(PropertyBag bag, PropertySpec spec)
                : base(spec.Name, spec.Attributes ?? new Attribute[0])
            {
                _bag = bag;
                _spec = spec;
            }

            public override string DisplayName => _spec.DisplayName ?? _spec.Name;
            public override string Category => _spec.Category;
            public override Type ComponentType => _bag.GetType();
            public override Type PropertyType => _spec.Type;
            /// <summary>
            /// A property is read-only only when its spec's attributes include
            /// ReadOnlyAttribute.Yes, or an equal ReadOnly(true). Without it the grid allows
            /// editing.
            /// </summary>
            public override bool IsReadOnly => Attributes.Contains(ReadOnlyAttribute.Yes);

            public override TypeConverter Converter =>
                _spec.ConverterTypeName == null ? base.Converter : (TypeConverter)Activator.CreateInstance(Type.GetType(_spec.ConverterTypeName));

            public override object GetValue(object component)
            {
                // Value starts as null, so with no GetValue handler attached, or with a handler
                // that leaves it unset, the grid shows null.
                var e = new PropertySpecEventArgs(_spec, null);
                _bag.OnGetValue(e);
                return e.Value;
            }

            public override void SetValue(object component, object value)
            {
                _bag.OnSetValue(new PropertySpecEventArgs(_spec, value));
            }

            /// <summary>
            /// Resetting is not supported and nothing is serialized, so the grid offers no reset
            /// and shows no value as changed from a default.
            /// </summary>
            public override bool CanResetValue(object component) => false;

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
