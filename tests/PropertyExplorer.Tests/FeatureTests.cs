/*
 * Drives the property explorer through the shell that ShellTest provides. Map selections, ribbon
 * clicks and shortcuts, table commands and named event topics go in. The asserts read back the
 * docked view, its property grid descriptors, its Status, Units and DefaultValues tabs, and the
 * tables the edits write to. xUnit makes a new FeatureTests instance for every fact, so state held
 * by the instance does not carry from one fact to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using LANNOLOR.Welrilio.DataModule.Interface;
using LANNOLOR.Welrilio.DataModule.Interface.EventArgs;
using LANNOLOR.Welrilio.PropertyExplorer;
using LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility;

namespace PropertyExplorer.Tests
{
    public class FeatureTests : ShellTest
    {
        [Fact]
        public void ModuleLoadPutsThePropertiesButtonOnBothSitesAndRegistersTheView()
        {
            // Single throws unless the view group holds exactly one item, and Assert.Same then
            // proves the quick-access toolbar holds that very item.
            var button = Shell.ViewGroup.Items.Single();
            Assert.Same(button, Shell.QuickAccessToolbar.Items.Single());
            Assert.Equal("&Properties", button.Caption);
            Assert.IsType<PropertyExploreView>(ModuleWorkItem.SmartParts["PropertyExplorerView"]);
        }

        [Fact]
        public void ButtonAndShortcutShowThePanelDockedRightOnce()
        {
            // The second click must not dock a second view, since Single fails if the workspace
            // holds two smart parts.
            Shell.ViewGroup.Items[0].PerformClick();
            Shell.ViewGroup.Items[0].PerformClick();
            Assert.Same(View, Shell.Workspace.SmartParts.Single());
            Assert.Equal("Property explorer", View.Parent.Text);
            Assert.Equal(DockStyle.Right, View.Parent.Dock);

            // In RibbonItemGroup.ProcessShortcut, Ctrl+W only becomes the pending first key of the
            // button's two-key shortcut, and Ctrl+P then clicks the button, so the closed view is
            // shown again.
            Shell.Workspace.Close(View);
            Shell.ViewGroup.ProcessShortcut(Keys.Control | Keys.W);
            Shell.ViewGroup.ProcessShortcut(Keys.Control | Keys.P);
            Assert.Same(View, Shell.Workspace.SmartParts.Single());
        }

        [Fact]
        public void ShowingARowFromTheMapOpensThePanelAndFillsAllTabs()
        {
            // Only the map selection changes here and no button is clicked, yet the next line
            // expects the panel to be shown.
            Shell.MapView.SelectedIndex = 1;

            Assert.Same(View, Shell.Workspace.SmartParts.Single());
            Assert.Equal(new[] { "Name", "Diameter", "Kind", "Material", "Condition", "Created" },
                         Properties.Cast<PropertyDescriptor>().Select(p => p.Name));
            // Created is read-only with category State, while Name stays editable.
            var created = Properties["Created"];
            Assert.Equal(new[] { "Created", "State" }, new[] { created.DisplayName, created.Category });
            Assert.True(created.IsReadOnly);
            Assert.False(Properties["Name"].IsReadOnly);
            Assert.Equal("200", Value("Diameter"));
            // Row 1 of each tab is the Diameter column; its Status text is empty because no status
            // note exists yet.
            Assert.Equal(new[] { "Diameter", "" }, Rows("Status")[1]);
            Assert.Equal(new[] { "Diameter", "Length", "mm" }, Rows("Units")[1]);
            // The tab shows the domain text Steel, while the column default holds a code, as a
            // later fact finds Cast iron stored as 2.
            Assert.Equal(new[] { "Material", "Steel", "Int32" }, Rows("DefaultValues")[3]);
        }

        [Fact]
        public void EditingInTheGridWritesTheTableAndCodedFieldsStoreTheCode()
        {
            Shell.MapView.SelectedIndex = 1;
            Properties["Name"].SetValue(Shown[0], "Renamed");
            var condition = Entry("Condition");
            // The text Poor goes through the property's converter before SetValue; the table then
            // holds the code 3, and Value reads that stored code, not the text.
            condition.PropertyDescriptor.SetValue(Shown[0], condition.PropertyDescriptor.Converter.ConvertFrom(condition, null, "Poor"));

            Assert.Equal("Renamed", Shell.Valves.GetString(Muid(1), "Name"));
            Assert.Equal("3", Shell.Valves.GetString(Muid(1), "Condition"));
            Assert.Equal("3", Value("Condition"));
            Assert.IsType<PropertyBagTableFieldConvertor>(Properties["Name"].Converter);
        }

        [Fact]
        public void EditingAStatusInsertsUpdatesAndDeletesItsNote()
        {
            Shell.MapView.SelectedIndex = 0;
            var notes = Shell.Data["m_Status"];

            // The first text inserts one m_Status note keyed by table name, row MUID and field
            // name. The second edit must update that same note, since Single fails on two, and
            // empty text deletes it.
            Edit("Status", 1, "checked");
            var note = notes.GetMUIDs("TableName", "Valves", "ItemMUID", Muid(0)).Single();
            Assert.Equal("Diameter", notes.GetString(note, "FieldName"));
            Edit("Status", 1, "rechecked");
            Assert.Equal("rechecked", notes.GetString(notes.GetMUIDs("FieldName", "Diameter", "ItemMUID", Muid(0)).Single(), "StatusText"));
            Edit("Status", 1, "");
            Assert.Empty(notes.GetMUIDs("TableName", "Valves", "ItemMUID", Muid(0)));
        }

        [Fact]
        public void DefaultValueStoresTheCodeOfANameAndRefusesInvalidText()
        {
            Shell.MapView.SelectedIndex = 0;
            // Rows 3 and 4 of the DefaultValues tab are Material and Condition; their texts become
            // the codes 2 and 3 before being stored as column defaults.
            Edit("DefaultValues", 3, "Cast iron");
            Edit("DefaultValues", 4, "Poor");
            Assert.Equal("2", Shell.Valves.Columns["Material"].DefaultValue);
            Assert.Equal("3", Shell.Valves.Columns["Condition"].DefaultValue);

            string caption = null;
            // The refused text opens a modal error box that blocks Edit. A Windows Forms timer
            // still ticks in that box's message loop, so the handler records the caption of the
            // form other than the shell and closes it, and Edit then returns.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != Shell);
                    caption = box?.Text;
                    box?.Close();
                };
                timer.Start();
                Edit("DefaultValues", 1, "wide");
            }
            // After the refused text, both the column default and the tab cell keep 100.
            Assert.Equal("Error", caption);
            Assert.Equal("100", Shell.Valves.Columns["Diameter"].DefaultValue);
            Assert.Equal("100", Rows("DefaultValues")[1][1]);
        }

        [Fact]
        public void TableSynchronisationFollowsInsertUpdateDeleteAndStatusChanges()
        {
            Shell.MapView.SelectedIndex = 0;
            // InsertRow adds a fourth valve, Muid(3), which the view then shows; the command
            // update below reaches the view through DbTableSynchronizing.
            Shell.InsertRow();
            Assert.Equal("New valve", Value("Name"));
            Shell.Valves.SetValueByCommand(Muid(3), "Name", "Changed");
            Assert.Equal("Changed", Value("Name"));

            string note = null;
            // A note inserted straight into m_Status by command lands in row 2 of the Status tab,
            // the Kind field of the shown row.
            Shell.Data["m_Status"].InsertByCommand(ref note, null, new Dictionary<string, object>
            {
                { "TableName", "Valves" }, { "ItemMUID", Muid(3) }, { "FieldName", "Kind" }, { "StatusText", "new" }
            });
            Assert.Equal(new[] { "Kind", "new" }, Rows("Status")[2]);

            Shell.MapView.SelectedIndex = 3;
            Shell.DeleteRow();
            Assert.Empty(Shown);
        }

        [Fact]
        public void MapObjectsShowAsEditablePropertyTablesAndDeletingTheShownOneClearsIt()
        {
            Shell.MapView.SelectedIndex = 0;
            var mapObject = Shell.MapObjectOperation(InMemObjOperation.ObjCreate);
            Assert.Same(mapObject, Shown.Single());
            // Setting Label through the descriptor writes to the map object's own indexer.
            Properties["Label"].SetValue(mapObject, "Hydrant");
            Assert.Equal("Hydrant", mapObject["Label"]);
            Assert.Equal("Hydrant", Value("Label"));

            Shell.MapObjectOperation(InMemObjOperation.ObjDelete);
            Assert.Empty(Shown);
        }

        [Fact]
        public void DatabaseSwitchClearsAllTabsAndIgnoresEventsUntilChanged()
        {
            Shell.MapView.SelectedIndex = 0;
            // Between DataBaseChanging and DataBaseChanged, neither a new selection nor an insert
            // refills the tabs; after DataBaseChanged, index 2 shows Valve 3 again.
            Shell.Fire("DataBaseChanging", Shell, new DbChangeEventArgs());
            AssertCleared();
            Shell.MapView.SelectedIndex = 1;
            Shell.InsertRow();
            AssertCleared();

            Shell.Fire("DataBaseChanged", Shell, new DbChangeEventArgs());
            Shell.MapView.SelectedIndex = 2;
            Assert.Equal("Valve 3", Value("Name"));
        }

        [Fact]
        public void UserDefinedColumnRebuildsTheGrid()
        {
            Shell.MapView.SelectedIndex = 0;
            // The new column rebuilds the grid with its header as the display name; with no row
            // shown, the rebuild leaves the grid empty.
            Shell.AddUserDefinedColumn();
            Assert.Equal("User column 1", Properties["User1"].DisplayName);

            Shell.DeleteRow();
            Shell.AddUserDefinedColumn();
            Assert.Empty(Shown);
        }

        [Fact]
        public void ProjectClosingClearsTheView()
        {
            Shell.MapView.SelectedIndex = 0;
            Shell.Fire("topic://Shell/ProjectClosing", Shell, EventArgs.Empty);
            AssertCleared();
        }

        [Fact]
        public void DefaultValueSetElsewhereRefreshesTheTab()
        {
            Shell.MapView.SelectedIndex = 0;
            // SetDefaultValue fires UpdateDefaultValue in MemTable, and the tab re-reads row 2,
            // the Kind default.
            Shell.Valves.SetDefaultValue("Kind", "2");
            Assert.Equal("2", Rows("DefaultValues")[2][1]);
        }

        [Fact]
        public void PresenterAndViewAnswerOtherCallers()
        {
            Shell.MapView.SelectedIndex = 1;
            // With valve row 1 shown, the presenter returns its table and that row's Id, and the
            // active tab is Properties.
            Assert.Same(Shell.Valves, View.Presenter.GetCurrentTable());
            Assert.Equal("V2", View.Presenter.GetColumnValue("Id"));
            Assert.Equal("Properties", View.GetActiveTab());
        }
    }
}
