/*
 * Shows the numeric status codes stored in a PropertyBag's properties as descriptions, and turns a
 * chosen description back into its code. Every conversion repeats the same lookup: the property
 * name selects a column, the column's StatusCodeType selects a code list, and that list comes from
 * the "m_StatusCode" entry of the bag's TableContainer. ConvertTo maps code to description,
 * ConvertFrom maps description to code, and GetStandardValues offers the descriptions as choices.
 * If the bag, descriptor, entry or code type is missing, each method falls back to the base
 * TypeConverter.
 */
namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using LANNOLOR.Welrilio.DataModule.Interface.Services;
    using LANNOLOR.Welrilio.Infrastructure.Interface.Enum;

    public class PropertyBagStatusCodeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted, and only for PropertyBag instances. context is
            // dereferenced, so it must not be null.
            if (sourceType == typeof(string) && context.Instance is PropertyBag)
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            var propertyBag = context.Instance as PropertyBag;
            if (propertyBag != null && context.PropertyDescriptor != null)
            {
                // Without this entry, or if it does not implement IMStatusCode, no list is
                // available and the base conversion runs.
                var mStatusCode = propertyBag.TableContainer["m_StatusCode"] as IMStatusCode;
                if (mStatusCode != null)
                {
                    var fieldName = context.PropertyDescriptor.Name;
                    // The property name must match a column name of the bag's table.
                    var statusCodeType = propertyBag.Table.Columns[fieldName].StatusCodeType;
                    // A StatusCodeType of -1 marks a column with no status code list.
                    if (statusCodeType != -1)
                    {
                        SortedList<int, string> statusCodes = mStatusCode.GetStatusCodesByType(
                            (StatusCodeTypeEnum)statusCodeType, false);
                        // Matches the text exactly against the descriptions. With {1:"Open",
                        // 2:"Closed"}, "Closed" gives "2". With no match, FirstOrDefault yields a
                        // default pair, so the result is "0".
                        return statusCodes.FirstOrDefault(statusCode => statusCode.Value == value as string).Key.ToString(culture);
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (context.Instance is PropertyBag)
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // -1 is the marker for "no code to look up".
            var statusCode = -1;
            // A string value is parsed as a stored code. Text that is not a code keeps -1.
            if (value != null && value.GetType() == typeof(string))
            {
                // do this conversion here because of someone could have filled in a status code in nasc directly
                if (!int.TryParse(value as string, out statusCode)) statusCode = -1;
            }

            // Non-string values and text that is not a code keep -1 here, and they go straight to
            // the base conversion.
            if (statusCode != -1)
            {
                var propertyBag = context.Instance as PropertyBag;
                if (propertyBag != null && context.PropertyDescriptor != null)
                {
                    var mStatusCode = propertyBag.TableContainer["m_StatusCode"] as IMStatusCode;
                    if (mStatusCode != null)
                    {
                        var fieldName = context.PropertyDescriptor.Name;
                        var statusCodeType = propertyBag.Table.Columns[fieldName].StatusCodeType;
                        if (statusCodeType != -1)
                        {
                            SortedList<int, string> statusCodes = mStatusCode.GetStatusCodesByType(
                                (StatusCodeTypeEnum)statusCodeType, false);
                            if (statusCodes.ContainsKey(statusCode))
                            {
                                // With {1:"Open", 2:"Closed"}, the value "2" is shown as "Closed".
                                return statusCodes[statusCode];
                            }

                            // if not found, return the old value
                        }
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Claiming support makes callers ask GetStandardValues for the list of choices.
            if (context.Instance is PropertyBag)
            {
                return true;
            }

            return base.GetStandardValuesSupported(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive means only the listed descriptions may be picked, not free text.
            if (context.Instance is PropertyBag)
            {
                return true;
            }

            return base.GetStandardValuesExclusive(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var propertyBag = context.Instance as PropertyBag;
            if (propertyBag != null && context.PropertyDescriptor != null)
            {
                var fieldName = context.PropertyDescriptor.Name;
                var statusCodeType = propertyBag.Table.Columns[fieldName].StatusCodeType;
                if (statusCodeType != -1)
                {
                    var mStatusCode = propertyBag.TableContainer["m_StatusCode"] as IMStatusCode;
                    if (mStatusCode != null)
                    {
                        SortedList<int, string> statusCodes = mStatusCode.GetStatusCodesByType(
                            (StatusCodeTypeEnum)statusCodeType, false);
                        // SortedList keeps its values in key order, so the choices appear in
                        // ascending code order. Those descriptions are the strings that
                        // ConvertFrom maps back to codes.
                        return new StandardValuesCollection(statusCodes.Values as ICollection);
                    }
                }
            }

            return base.GetStandardValues(context);
        }
    }
}
