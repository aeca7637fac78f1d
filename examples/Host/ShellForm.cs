// Example host: does the shell's part for the property explorer module and no more. It builds the
// root work item, the two UI sites, the dock workspace, the data stand-in with a sample table and
// a map view stand-in, raises the shell's events from its menu, then loads the module.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CABDevExpress.Workspaces;
using DevExpress.XtraBars.Ribbon;
using LANNOLOR.Welrilio.DataModule;
using LANNOLOR.Welrilio.DataModule.Interface;
using LANNOLOR.Welrilio.DataModule.Interface.EventArgs;
using LANNOLOR.Welrilio.DataModule.Interface.Services;
using LANNOLOR.Welrilio.Infrastructure.Interface;
using LANNOLOR.Welrilio.Infrastructure.Interface.Constants;
using LANNOLOR.Welrilio.Infrastructure.Interface.Enum;
using LANNOLOR.Welrilio.MapView.Interface.Interfaces;
using LANNOLOR.Welrilio.PropertyExplorer;
using LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Services;

namespace Host
{
    public class ShellForm : Form
    {
        /// <summary>
        /// The one map object that the create, edit and delete menu items work on. It is null until
        /// the first create. A delete fires the event but keeps the reference, so a later edit
        /// still changes it.
        /// </summary>
        private PropertyTable _mapObject;
        /// <summary>
        /// Counts the columns added so far and numbers the next one: the first call makes User1
        /// with header "User column 1", the second makes User2.
        /// </summary>
        private int _userColumns;

        public ShellForm()
        {
            Text = "Property explorer example";
            Size = new Size(1000, 600);
            RootWorkItem = new WorkItem();
            Data = new MemTableContainer(RootWorkItem);
            // The column order sets the value order for AddRow below: Name, Diameter, Kind,
            // Material, Condition, Id, Created. The columns mix a unit (Diameter), a domain tied
            // to the filter field Kind (Material), a status code type (Condition), a hidden column
            // (Id) and a read-only one (Created).
            Valves = new MemTable(Data, "Valves",
                new ColumnDefinition { Field = "Name", Header = "Name", Category = "General", DefaultValue = "Valve" },
                new ColumnDefinition { Field = "Diameter", Header = "Diameter", Category = "Size", EumName = "Length", Unit = "mm", DataType = typeof(double), DefaultValue = "100" },
                new ColumnDefinition { Field = "Kind", Header = "Kind", Category = "General", DataType = typeof(int), DefaultValue = "1" },
                new ColumnDefinition { Field = "Material", Header = "Material", Category = "General", IsDomain = true, DomainFilterField = "Kind", DataType = typeof(int), DefaultValue = "1" },
                new ColumnDefinition { Field = "Condition", Header = "Condition", Category = "State", StatusCodeType = (int)StatusCodeTypeEnum.Condition, DataType = typeof(int), DefaultValue = "1" },
                new ColumnDefinition { Field = "Id", IsHiddenColumn = true },
                new ColumnDefinition { Field = "Created", Header = "Created", Category = "State", IsReadOnly = true, DataType = typeof(DateTime) });
            Valves.AddDomainValue("Material", 1, "Steel", "1");
            Valves.AddDomainValue("Material", 2, "Cast iron", "1");
            Valves.AddDomainValue("Material", 3, "PVC", "2");
            Valves.AddDomainValue("Material", 4, "Steel", "2");
            // Values follow the column order above, so Valve 2 has Diameter 200, Kind 2, Material
            // 3 and Condition 2.
            Valves.AddRow("Valve 1", "150", "1", "1", "1", "V1", "2026-01-05");
            Valves.AddRow("Valve 2", "200", "2", "3", "2", "V2", "2026-02-10");
            Valves.AddRow("Valve 3", "80", "1", "2", "3", "V3", "2026-03-15");
            // The reference is not kept. Only the name m_Status, the four fields and the container
            // the table is given matter here.
            new MemTable(Data, "m_Status", new ColumnDefinition { Field = "TableName" }, new ColumnDefinition { Field = "ItemMUID" },
                         new ColumnDefinition { Field = "FieldName" }, new ColumnDefinition { Field = "StatusText" });
            var statusCodes = new MemStatusCodeTable(Data);
            statusCodes.AddRow("1", "1", "Good");
            statusCodes.AddRow("1", "2", "Fair");
            statusCodes.AddRow("1", "3", "Poor");

            MapView = new MapListView { Dock = DockStyle.Fill };
            // A selection in this list stands for a selection on the map. Clearing the items in
            // RefreshMapView can raise this with -1, which ShowRow ignores.
            MapView.SelectedIndexChanged += (sender, e) => ShowRow(MapView.SelectedIndex);
            ViewGroup = new RibbonItemGroup();
            QuickAccessToolbar = new RibbonItemGroup();
            Workspace = new DockManagerWorkspace(this);
            var menu = new MenuStrip();
            var shell = new ToolStripMenuItem("Shell");
            menu.Items.Add(shell);
            shell.DropDownItems.Add("Insert row", null, (sender, e) => InsertRow());
            shell.DropDownItems.Add("Delete row", null, (sender, e) => DeleteRow());
            shell.DropDownItems.Add("Switch database", null, (sender, e) => SwitchDatabase());
            shell.DropDownItems.Add("Add user-defined column", null, (sender, e) => AddUserDefinedColumn());
            shell.DropDownItems.Add("Create map object", null, (sender, e) => MapObjectOperation(InMemObjOperation.ObjCreate));
            shell.DropDownItems.Add("Edit map object", null, (sender, e) => MapObjectOperation(InMemObjOperation.ObjEdit));
            shell.DropDownItems.Add("Delete map object", null, (sender, e) => MapObjectOperation(InMemObjOperation.ObjDelete));
            shell.DropDownItems.Add("Close project", null, (sender, e) => Fire("topic://Shell/ProjectClosing", this, EventArgs.Empty));
            // MapView is first in the collection, so WinForms docking lays out the later controls
            // first and MapView fills the space that is left. Workspace panels added later dock
            // the same way.
            Controls.AddRange(new Control[] { MapView, ViewGroup, QuickAccessToolbar, menu });
            RefreshMapView();

            // Services, sites and the workspace are registered before the module loads. Build
            // resolves injected dependencies only when it creates an object, so anything added
            // after ModuleLoader.Load is not injected.
            RootWorkItem.Services.Add<IDataTableContainer>(Data);
            RootWorkItem.UIExtensionSites[UIExtensionSiteNames.CommonViewGroup] = ViewGroup;
            RootWorkItem.UIExtensionSites[UIExtensionSiteNames.RibbonQuickAccessToolbar] = QuickAccessToolbar;
            RootWorkItem.Workspaces[WorkspaceNames.DockManagerWorkspace] = Workspace;
            ModuleLoader.Load(RootWorkItem, typeof(Module).Assembly);
        }

        public WorkItem RootWorkItem { get; private set; }
        public MemTableContainer Data { get; private set; }
        public MemTable Valves { get; private set; }
        public MapListView MapView { get; private set; }
        public RibbonItemGroup ViewGroup { get; private set; }
        public RibbonItemGroup QuickAccessToolbar { get; private set; }
        public DockManagerWorkspace Workspace { get; private set; }

        /// <summary>
        /// Topics are created on first use, so firing a topic that nothing subscribed to does
        /// nothing.
        /// </summary>
        public void Fire(string topic, object sender, EventArgs e)
        {
            RootWorkItem.EventTopics[topic].Fire(sender, e);
        }

        /// <summary>
        /// Shows a row of the sample table from the map view, as the shell's map does on selection.
        /// </summary>
        public void ShowRow(int index)
        {
            if (index < 0) return;
            var args = new DbViewOpEventArgs(DbViewOperation.Show);
            // The list index maps straight to Muids because RefreshMapView adds the items in Muids
            // order. Index 1 sends Valve 2's muid under the table name.
            args.TableMuids[Valves.TableName] = new List<string> { Valves.Muids[index] };
            Fire("DbViewOperationNotification", MapView, args);
        }

        public void InsertRow()
        {
            // The muid is passed by ref, so the insert can hand back the new row's muid. It is not
            // read afterwards.
            string muid = null;
            // The new Id is numbered from the current row count. With three rows it is V3.
            Valves.InsertByCommand(ref muid, this, new Dictionary<string, object> { { "Name", "New valve" }, { "Id", "V" + Valves.Muids.Count } });
            RefreshMapView();
        }

        public void DeleteRow()
        {
            // With no selected row there is nothing to delete, and Muids[-1] would throw.
            if (MapView.SelectedIndex < 0) return;
            Valves.DeleteByCommand(Valves.Muids[MapView.SelectedIndex]);
            RefreshMapView();
        }

        public void SwitchDatabase()
        {
            // Changing is fired before Changed, the same order a real database switch raises them
            // in. Each event gets fresh, empty arguments.
            Fire("DataBaseChanging", this, new DbChangeEventArgs());
            Fire("DataBaseChanged", this, new DbChangeEventArgs());
        }

        public void AddUserDefinedColumn()
        {
            // The counter is increased first, so column names start at User1 and never repeat
            // within a session. The event carries the changed table.
            _userColumns++;
            Valves.AddColumn(new ColumnDefinition { Field = "User" + _userColumns, Header = "User column " + _userColumns, Category = "User defined" });
            Fire("UserDefinedColumnChanged", this, new EventArgs<IMUTable>(Valves));
        }

        /// <summary>
        /// Create makes a new map object; edit changes it and delete removes it.
        /// </summary>
        public PropertyTable MapObjectOperation(InMemObjOperation operation)
        {
            // Create replaces any earlier object with a new one whose Label is "Map object". Edit
            // appends to the label, so create followed by two edits gives "Map object (edited)
            // (edited)". Edit before create, and delete, fire with the current value unchanged,
            // which may be an array holding null.
            if (operation == InMemObjOperation.ObjCreate)
            {
                _mapObject = new PropertyTable();
                _mapObject.Properties.Add(new PropertySpec("Label", typeof(string), "Map object"));
                _mapObject["Label"] = "Map object";
            }
            else if (operation == InMemObjOperation.ObjEdit && _mapObject != null)
            {
                _mapObject["Label"] += " (edited)";
            }
            Fire("InMemMapObjOperation", this, new InMemObjectOpEventArgs(operation, new object[] { _mapObject }));
            return _mapObject;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The first handler that returns true wins: the view group first, then the quick
            // access toolbar, then normal form key handling.
            return ViewGroup.ProcessShortcut(keyData) || QuickAccessToolbar.ProcessShortcut(keyData) || base.ProcessCmdKey(ref msg, keyData);
        }

        private void RefreshMapView()
        {
            // The list is rebuilt in Muids order, which ShowRow and DeleteRow rely on to map an
            // index to a row.
            MapView.Items.Clear();
            Valves.Muids.ForEach(muid => MapView.Items.Add(Valves.GetString(muid, "Name")));
        }
    }

    /// <summary>
    /// Map view stand-in: lists the rows of the sample table.
    /// </summary>
    public class MapListView : ListBox, IDbMapView
    {
    }
}
