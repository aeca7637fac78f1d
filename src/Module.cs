/*
 * Module entry point. The composite UI framework builds it with the root WorkItem injected. Load
 * then creates a child WorkItem whose controller registers this module's menu command and property
 * view. The root is kept only so that Load can attach the child to it.
 */
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.ObjectBuilder;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.SmartParts;

using LANNOLOR.Welrilio.Infrastructure.Interface;
using LANNOLOR.Welrilio.PropertyExplorer.Properties;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

namespace LANNOLOR.Welrilio.PropertyExplorer
{
    public class Module : ModuleInit
    {
        #region Constructors

        [InjectionConstructor]
        public Module([ServiceDependency]WorkItem rootWorkItem)
        {
            _rootWorkItem = rootWorkItem;
        }

        #endregion

        #region Private Member Variables

        private WorkItem _rootWorkItem;

        #endregion

        #region Overriden Methods

        public override void Load()
        {
            base.Load();

            // AddNew creates the child WorkItem and its ModuleController inside the root's
            // collection. Run must be called next, because it does all of the module's setup.
            ControlledWorkItem<ModuleController> controlledWorkItem = _rootWorkItem.WorkItems.AddNew<ControlledWorkItem<ModuleController>>();
            controlledWorkItem.Controller.Run();
        }

        #endregion
    }
}
