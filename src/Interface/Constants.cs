namespace LANNOLOR.Welrilio.PropertyExplorer.Interface.Constants
{
    /// <summary>
    /// Command names of this module; PropertyExplorerView is also the view's smart part name.
    /// </summary>
    public class CommandNames : Infrastructure.Interface.Constants.CommandNames
    {
        public const string MenuViewShowMainProperties = "MenuViewShowMainProperties";
        public const string PropertyExplorerView = "PropertyExplorerView";
    }

    public class EventTopicNames : Infrastructure.Interface.Constants.EventTopicNames
    {
    }

    public class UIExtensionSiteNames : Infrastructure.Interface.Constants.UIExtensionSiteNames
    {
    }

    public class WorkspaceNames : Infrastructure.Interface.Constants.WorkspaceNames
    {
    }
}
