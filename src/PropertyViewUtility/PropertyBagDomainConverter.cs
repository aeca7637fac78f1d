/*
 * A type converter that lets a property grid show a PropertyBag's coded column as text picked from
 * a domain list. Stored values are integer codes held as strings. ConvertTo turns a code into its
 * domain text, GetStandardValues supplies the dropdown texts, and ConvertFrom maps the chosen text
 * back to its code. Each lookup calls the bag's TableContainer.GetDomain with the table name and
 * the property name as the column. When the column has a DomainFilterField, the current row's
 * value of that field is passed as the filter. Outside a PropertyBag, each call falls back to the
 * base TypeConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    public class PropertyBagDomainConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // The context is read before any base fallback, so callers must supply one.
            if (sourceType == typeof(string) && context.Instance is PropertyBag)
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var propertyBag = context.Instance as PropertyBag;
            if (propertyBag != null && context.PropertyDescriptor != null)
            {
                // The text is looked up in the domain as GetStandardValues filtered it for this row,
                // so a text listed under several filter values maps to the code that was offered.
                string filterColumnName = propertyBag.Table.Columns[context.PropertyDescriptor.Name].DomainFilterField;
                // The filter field's integer in the current row (Muid) is passed as text, so 3
                // becomes "3". With no filter field, null is passed.
                string searchValue = !string.IsNullOrEmpty(filterColumnName) ? propertyBag.Table.GetInt(propertyBag.Muid, (filterColumnName)).ToString() : null;
                SortedList<int, string> domainList = propertyBag.TableContainer.GetDomain(propertyBag.Table.TableName, context.PropertyDescriptor.Name, searchValue);
                // Unmatched text yields the default pair, so it becomes key 0.
                int key = domainList.FirstOrDefault((domain) => domain.Value == (value as string)).Key;
                // The code goes back as a string, so key 12 gives "12", the same form ConvertTo
                // parses.
                return key.ToString(culture);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) && context.Instance is PropertyBag)
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            int key;
            // Only string values that parse as integers are looked up; anything else goes to the
            // base conversion.
            if (int.TryParse(value as string, NumberStyles.Integer, culture, out key))
            {
                PropertyBag propertyBag = context.Instance as PropertyBag;

                if (propertyBag != null && context.PropertyDescriptor != null)
                {
                    // Unlike ConvertFrom and GetStandardValues, no filter value is passed here, so
                    // the displayed text does not depend on the row's filter field.
                    var domainList = propertyBag.TableContainer.GetDomain(propertyBag.Table.TableName, context.PropertyDescriptor.Name, null);
                    // A code missing from the domain, such as 0 from unmatched text, falls through
                    // to the base conversion, which shows the code's own text.
                    if (domainList.ContainsKey(key))
                    {
                        return domainList[key];
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            if (context.Instance is PropertyBag)
            {
                return true;
            }
            return base.GetStandardValuesSupported(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Being exclusive, the grid offers only the listed texts with no free typing, so
            // ConvertFrom normally receives a domain text.
            if (context.Instance is PropertyBag)
            {
                return true;
            }
            return base.GetStandardValuesExclusive(context);
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            PropertyBag propertyBag = context.Instance as PropertyBag;
            if (propertyBag != null && context.PropertyDescriptor != null)
            {
                string columnName = context.PropertyDescriptor.Name;

                string filterColumnName = propertyBag.Table.Columns[context.PropertyDescriptor.Name].DomainFilterField;
                
                string searchValue = !string.IsNullOrEmpty(filterColumnName) ? propertyBag.Table.GetInt(propertyBag.Muid, (filterColumnName)).ToString() : null;

                SortedList<int, string> domain = propertyBag.TableContainer.GetDomain(propertyBag.Table.TableName, columnName, searchValue);
                // Only the texts are offered, in ascending key order because SortedList sorts by
                // key; ConvertFrom restores the codes.
                return new TypeConverter.StandardValuesCollection(domain.Values as ICollection);
            }
            return base.GetStandardValues(context);

        }

    }
}
