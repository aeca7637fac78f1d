/*
 * Contract for the property explorer view: it receives property objects, per-field status texts,
 * unit and default-value table data, reports its active tab, and reacts to project close.
 */
using System.Collections.Generic;
using LANNOLOR.Welrilio.DataModule.Interface.Services;

namespace LANNOLOR.Welrilio.PropertyExplorer
{
    public interface IPropertyExploreView
    {
        void UpdatePropertyExplorer(object[] objects);
        void UpdateStatusExplorer(Dictionary<string, string> statusValues);
        void UpdateUnitExplorer(IMUTable data);
        void UpdateDefaultValueExplorer(IMUTable data);

        string GetActiveTab();
        void ProjectClosed();
    }
}
