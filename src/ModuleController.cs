/*
 * Sets up the property explorer inside its WorkItem. Run adds a menu and quick-access button bound
 * to a command, then creates the property view as a named smart part. The command handler docks
 * that view on demand. The button and the handler are linked only through the shared command name.
 * The handler finds the view by the name AddViews registered, so AddViews must run before the
 * command fires.
 */
using System;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.ObjectBuilder;

using LANNOLOR.Welrilio.PropertyExplorer.Interface;
using LANNOLOR.Welrilio.Infrastructure.Interface;
using LANNOLOR.Welrilio.PropertyExplorer.Properties;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;

namespace LANNOLOR.Welrilio.PropertyExplorer
{
    public class ModuleController : WorkItemController
    {
        #region IModuleController Members

        public override void Run()
        {
            AddServices();

            ExtendMenu();
            ExtendToolStrip();
            // Views are created last, and OnShowProperties depends on the view already being
            // registered under PropertyExplorerView.
            AddViews();
        }

        #endregion

        #region Private methods

        private void AddServices()
        {
        }

        private void ExtendMenu()
        {
            // The shortcut is a two-step chord: Ctrl+W followed by Ctrl+P.
            BarButtonItem viewShowMainProperties = new BarButtonItem
            {
                Caption = Resources.ViewMainPropertiesCaption,
                Hint = Resources.ViewMainPropertiesHint,
                Glyph = Resources.WelrilioProperties,
                LargeGlyph = Resources.WelrilioProperties,
                ItemShortcut = new BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W),
                                               (System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P))
            };

            // Clicking the button fires the named command, which reaches OnShowProperties through
            // its CommandHandler attribute.
            WorkItem.Commands[Constants.CommandNames.MenuViewShowMainProperties].AddInvoker(viewShowMainProperties, "ItemClick");
            // The same button instance is placed in both the ribbon view group and the quick
            // access toolbar.
            WorkItem.UIExtensionSites[Infrastructure.Interface.Constants.UIExtensionSiteNames.CommonViewGroup].Add(viewShowMainProperties);
            WorkItem.UIExtensionSites[Infrastructure.Interface.Constants.UIExtensionSiteNames.RibbonQuickAccessToolbar].Add(viewShowMainProperties);
        }

        private void ExtendToolStrip()
        {
        }

        private void AddViews()
        {
            WorkItem.SmartParts.AddNew<PropertyExploreView>(Constants.CommandNames.PropertyExplorerView);
        }

        #endregion

        #region Event Handlers

        [CommandHandler(Constants.CommandNames.MenuViewShowMainProperties)]
        public void OnShowProperties(object sender, EventArgs e)
        {
            // Nothing happens when the dock workspace is not registered.
            if (WorkItem.Workspaces.Contains(Constants.WorkspaceNames.DockManagerWorkspace))
            {
                object smartPart = WorkItem.SmartParts[Constants.CommandNames.PropertyExplorerView];

                // The view is shown only when the workspace does not already hold it, so repeated
                // clicks leave a docked view as it is.
                if (!WorkItem.Workspaces[Constants.WorkspaceNames.DockManagerWorkspace].SmartParts.Contains(smartPart))
                {
                    WorkItem.Workspaces[Constants.WorkspaceNames.DockManagerWorkspace].Show(smartPart);
                }
            }
        }

        #endregion
    }
}
