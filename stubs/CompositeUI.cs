// Stand-in for the Composite UI Application Block (CAB) and ObjectBuilder, which can't be had here:
// work items with their collections, injection of attributed constructors and properties, commands,
// UI extension sites, workspaces and event topics shared by the whole work item tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.ObjectBuilder
{
    public class InjectionConstructorAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI
{
    public class ServiceDependencyAttribute : Attribute
    {
    }

    public class CreateNewAttribute : Attribute
    {
    }

    public abstract class ModuleInit
    {
        public virtual void Load()
        {
        }
    }

    /// <summary>
    /// Adds a UI element to the element registered as a UI extension site.
    /// </summary>
    public interface IUIElementAdapter
    {
        void Add(object uiElement);
    }

    public class WorkItem
    {
        public WorkItem()
        {
            Items = new ManagedObjectCollection(this);
            SmartParts = new ManagedObjectCollection(this);
            WorkItems = new WorkItemCollection(this);
            Services = new ServiceCollection(null);
            Workspaces = new WorkspaceCollection();
            UIExtensionSites = new Dictionary<string, IUIElementAdapter>();
            Commands = new NamedCollection<Command>();
            EventTopics = new NamedCollection<EventTopic>();
        }

        public ManagedObjectCollection Items { get; private set; }
        public ManagedObjectCollection SmartParts { get; private set; }
        public WorkItemCollection WorkItems { get; private set; }
        public ServiceCollection Services { get; private set; }
        public WorkspaceCollection Workspaces { get; private set; }
        public Dictionary<string, IUIElementAdapter> UIExtensionSites { get; private set; }
        public NamedCollection<Command> Commands { get; private set; }
        public NamedCollection<EventTopic> EventTopics { get; private set; }

        internal void AttachTo(WorkItem parent)
        {
            Services = new ServiceCollection(parent.Services);
            Workspaces = parent.Workspaces;
            UIExtensionSites = parent.UIExtensionSites;
            Commands = parent.Commands;
            EventTopics = parent.EventTopics;
            OnBuiltUp();
        }

        protected virtual void OnBuiltUp()
        {
        }

        /// <summary>
        /// Creates an object through its [InjectionConstructor] (else the default one), fills its
        /// [ServiceDependency] and [CreateNew] properties and joins its command handlers and event
        /// subscriptions.
        /// </summary>
        internal object Build(Type type)
        {
            var ctor = type.GetConstructors().FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), true))
                       ?? type.GetConstructor(Type.EmptyTypes);
            var obj = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            foreach (var property in type.GetProperties())
            {
                if (property.IsDefined(typeof(ServiceDependencyAttribute), true))
                    property.SetValue(obj, Resolve(property.PropertyType));
                else if (property.IsDefined(typeof(CreateNewAttribute), true))
                    property.SetValue(obj, Items.AddNew(property.PropertyType, Guid.NewGuid().ToString()));
            }
            foreach (var method in type.GetMethods())
            {
                var handler = method;
                foreach (CommandHandlerAttribute attribute in method.GetCustomAttributes(typeof(CommandHandlerAttribute), true))
                    Commands[attribute.CommandName].ExecuteAction += (sender, e) => handler.Invoke(obj, new[] { sender, e });
                foreach (EventSubscriptionAttribute attribute in method.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                    EventTopics[attribute.Topic].AddSubscription(obj, handler);
            }
            return obj;
        }

        private object Resolve(Type type)
        {
            return type.IsInstanceOfType(this) ? this : Services.Get(type);
        }
    }

    public class WorkItemCollection : List<WorkItem>
    {
        private readonly WorkItem _parent;

        internal WorkItemCollection(WorkItem parent)
        {
            _parent = parent;
        }

        public TWorkItem AddNew<TWorkItem>() where TWorkItem : WorkItem, new()
        {
            var workItem = new TWorkItem();
            workItem.AttachTo(_parent);
            Add(workItem);
            return workItem;
        }
    }

    /// <summary>
    /// Objects built into a work item, by id; an unknown id gives null.
    /// </summary>
    public class ManagedObjectCollection
    {
        private readonly WorkItem _workItem;
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        internal ManagedObjectCollection(WorkItem workItem)
        {
            _workItem = workItem;
        }

        public object this[string id]
        {
            get { return _items.TryGetValue(id, out var item) ? item : null; }
        }

        public TItem AddNew<TItem>()
        {
            return AddNew<TItem>(Guid.NewGuid().ToString());
        }

        public TItem AddNew<TItem>(string id)
        {
            return (TItem)AddNew(typeof(TItem), id);
        }

        public object AddNew(Type type, string id)
        {
            var item = _workItem.Build(type);
            _items[id] = item;
            return item;
        }

        public void Remove(object item)
        {
            foreach (var id in _items.Where(pair => pair.Value == item).Select(pair => pair.Key).ToList())
                _items.Remove(id);
        }
    }

    /// <summary>
    /// Services of a work item; a service not found here is looked up in the parent's.
    /// </summary>
    public class ServiceCollection
    {
        private readonly ServiceCollection _parent;
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        internal ServiceCollection(ServiceCollection parent)
        {
            _parent = parent;
        }

        public void Add<TService>(TService service)
        {
            _services[typeof(TService)] = service;
        }

        public TService Get<TService>()
        {
            return Get<TService>(false);
        }

        public TService Get<TService>(bool ensureExists)
        {
            var service = Get(typeof(TService));
            // A missing service throws InvalidOperationException only when ensureExists is true,
            // unlike CAB, which throws ServiceMissingException.
            if (service == null && ensureExists)
                throw new InvalidOperationException("Service " + typeof(TService).Name + " is missing.");
            return (TService)service;
        }

        internal object Get(Type type)
        {
            return _services.TryGetValue(type, out var service) ? service : _parent?.Get(type);
        }
    }

    public class WorkspaceCollection : Dictionary<string, IWorkspace>
    {
        public bool Contains(string name)
        {
            return ContainsKey(name);
        }
    }

    /// <summary>
    /// Items by name, made on first use.
    /// </summary>
    public class NamedCollection<TItem> where TItem : new()
    {
        private readonly Dictionary<string, TItem> _items = new Dictionary<string, TItem>();

        public TItem this[string name]
        {
            get
            {
                if (!_items.TryGetValue(name, out var item))
                    _items[name] = item = new TItem();
                return item;
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Services
{
    public static class ModuleLoader
    {
        /// <summary>
        /// Builds every module of the assembly into the root work item and loads it, as the shell does.
        /// </summary>
        public static void Load(WorkItem rootWorkItem, Assembly assembly)
        {
            foreach (var type in assembly.GetTypes().Where(t => typeof(ModuleInit).IsAssignableFrom(t)))
                ((ModuleInit)rootWorkItem.Items.AddNew(type, type.FullName)).Load();
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Commands
{
    public class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }

    public class Command
    {
        public event EventHandler ExecuteAction;

        /// <summary>
        /// The invoker's event (an EventHandler) executes the command.
        /// </summary>
        public void AddInvoker(object invoker, string eventName)
        {
            invoker.GetType().GetEvent(eventName).AddEventHandler(invoker, (EventHandler)Execute);
        }

        public void Execute(object sender, EventArgs e)
        {
            ExecuteAction?.Invoke(sender, e);
        }
    }
}

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum ThreadOption
    {
        UserInterface
    }

    public class EventSubscriptionAttribute : Attribute
    {
        /// <summary>
        /// This stub ignores the thread option, so subscribers run on the thread that fires the
        /// topic. In CAB, ThreadOption.UserInterface marshals the call to the user interface
        /// thread.
        /// </summary>
        public EventSubscriptionAttribute(string topic, ThreadOption threadOption)
        {
            Topic = topic;
        }

        public string Topic { get; private set; }
    }

    public class EventTopic
    {
        private readonly List<KeyValuePair<object, MethodInfo>> _subscriptions = new List<KeyValuePair<object, MethodInfo>>();

        public void AddSubscription(object subscriber, MethodInfo handler)
        {
            _subscriptions.Add(new KeyValuePair<object, MethodInfo>(subscriber, handler));
        }

        public void Fire(object sender, EventArgs e)
        {
            // In this stub a throwing subscriber surfaces as TargetInvocationException and the
            // later subscribers are skipped. CAB calls every subscriber and then reports their
            // failures together in an EventTopicException.
            foreach (var subscription in _subscriptions.ToList())
                subscription.Value.Invoke(subscription.Key, new[] { sender, e });
        }
    }
}

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public interface ISmartPartInfo
    {
    }

    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    public interface IWorkspace
    {
        ICollection<object> SmartParts { get; }

        void Show(object smartPart);
    }
}
