/*
 * A PropertyBag whose values live in a Hashtable keyed by name. The indexer reads and writes that
 * table directly, and the bag's get and set callbacks use the same entries by property name.
 */
using System.Collections;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    public class PropertyTable : PropertyBag
    {
        private Hashtable propValues;

        public PropertyTable()
        {
            propValues = new Hashtable();
        }
      
        public object this[string key]
        {
            get 
            { 
                return propValues[key]; 
            }
            set 
            {
                propValues[key] = value;
            }
        }

        protected override void OnGetValue(PropertySpecEventArgs e)
        {
            // A name that was never set yields null, because Hashtable returns null for missing
            // keys. The value is filled in before base runs, so base handlers see it.
            e.Value = propValues[e.Property.Name];
            base.OnGetValue(e);
        }

        protected override void OnSetValue(PropertySpecEventArgs e)
        {
            propValues[e.Property.Name] = e.Value;
            base.OnSetValue(e);
        }
    }
}
