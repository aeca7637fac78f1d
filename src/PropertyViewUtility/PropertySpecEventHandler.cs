/*
 * Handler signature for property bag get and set value events.
 */
using System.Windows.Forms;

namespace LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility
{
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
