using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Host;
using LANNOLOR.Welrilio.PropertyExplorer;
using Microsoft.Practices.CompositeUI;
using Xunit;

namespace PropertyExplorer.Tests
{
    /// <summary>
    /// Each test runs on its own example shell, shown, with the module loaded as the host loads it.
    /// </summary>
    public abstract class ShellTest : IDisposable
    {
        protected ShellTest()
        {
            Shell = new ShellForm();
            Shell.Show();
            Application.DoEvents();
        }

        protected ShellForm Shell { get; private set; }

        protected WorkItem ModuleWorkItem => Shell.RootWorkItem.WorkItems.Single();

        protected PropertyExploreView View => (PropertyExploreView)ModuleWorkItem.SmartParts["PropertyExplorerView"];

        protected PropertyGrid PropertyGrid => (PropertyGrid)((TabControl)View.Controls[0]).TabPages["Properties"].Controls[0];

        /// <summary>
        /// The objects in the property grid.
        /// </summary>
        protected object[] Shown => PropertyGrid.SelectedObjects;

        protected PropertyDescriptorCollection Properties => TypeDescriptor.GetProperties(Shown.Single());

        protected string Muid(int index) => Shell.Valves.Muids[index];

        protected string Value(string property) => (string)Properties[property].GetValue(Shown.Single());

        /// <summary>
        /// The property grid's entry for a property: the context its converter gets.
        /// </summary>
        protected ITypeDescriptorContext Entry(string property)
        {
            var root = PropertyGrid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            return Descendants(root).Cast<ITypeDescriptorContext>().First(entry => entry.PropertyDescriptor?.Name == property);
        }

        protected DataGridView Tab(string name) => (DataGridView)((TabControl)View.Controls[0]).TabPages[name].Controls[0];

        protected string[][] Rows(string tab) => Tab(tab).Rows.Cast<DataGridViewRow>()
            .Select(row => row.Cells.Cast<DataGridViewCell>().Select(cell => Convert.ToString(cell.Value)).ToArray()).ToArray();

        /// <summary>
        /// Types text into the editable cell of a row of a tab, as a user does.
        /// </summary>
        protected void Edit(string tab, int row, string text)
        {
            var grid = Tab(tab);
            grid.CurrentCell = grid[1, row];
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
            Application.DoEvents();
        }

        protected void AssertCleared()
        {
            Assert.Empty(Shown);
            Assert.All(new[] { "Status", "Units", "DefaultValues" }, tab => Assert.Empty(Rows(tab)));
        }

        public void Dispose()
        {
            Shell.Dispose();
        }

        private static IEnumerable<GridItem> Descendants(GridItem item)
        {
            return item.GridItems.Cast<GridItem>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
