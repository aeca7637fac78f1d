using System.ComponentModel;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    /// <summary>
    /// Plain text fields: the text is shown and stored as it is.
    /// </summary>
    public class PropertyBagTableFieldConvertor : StringConverter
    {
    }
}
