// Stand-in for the shell's Infrastructure.Interface assembly, which can't be had here: controllers,
// controlled work items, presenters, the log service, generic event args, constants and enums.
using Microsoft.Practices.CompositeUI;

namespace LANNOLOR.Welrilio.Infrastructure.Interface
{
    public abstract class WorkItemController
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public virtual void Run()
        {
        }
    }

    /// <summary>
    /// A work item that makes its controller inside itself when it is added.
    /// </summary>
    public class ControlledWorkItem<TController> : WorkItem
    {
        public TController Controller { get; private set; }

        protected override void OnBuiltUp()
        {
            Controller = Items.AddNew<TController>();
        }
    }

    public abstract class Presenter<TView>
    {
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public TView View { get; set; }

        public virtual void OnViewReady()
        {
        }

        public virtual void OnCloseView()
        {
        }

        /// <summary>
        /// Takes the view out of the work item's smart parts.
        /// </summary>
        protected void CloseView()
        {
            WorkItem.SmartParts.Remove(View);
        }
    }

    public interface ILogService
    {
    }

    public class EventArgs<TData> : System.EventArgs
    {
        public EventArgs(TData data)
        {
            Data = data;
        }

        public TData Data { get; private set; }
    }
}

namespace LANNOLOR.Welrilio.Infrastructure.Interface.Constants
{
    public class CommandNames
    {
    }

    public class EventTopicNames
    {
    }

    public class UIExtensionSiteNames
    {
        public const string CommonViewGroup = "CommonViewGroup";
        public const string RibbonQuickAccessToolbar = "RibbonQuickAccessToolbar";
    }

    public class WorkspaceNames
    {
        public const string DockManagerWorkspace = "DockManagerWorkspace";
    }
}

namespace LANNOLOR.Welrilio.Infrastructure.Interface.Enum
{
    public enum StatusCodeTypeEnum
    {
        Condition = 1,
        Inspection = 2
    }
}
