/*
 * Shows the selected objects and a table's column metadata in four tabs, and hands edits to status
 * and default value cells back to the presenter. The presenter arrives through the [CreateNew]
 * property and links itself back as View. OnLoad calls OnViewReady and Dispose calls OnCloseView.
 * The presenter pushes data in through the Update methods; each one clears its grid and refills
 * it, and treats null as empty. Edited cells are read when editing ends and committed after the
 * grid event has returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LANNOLOR.Welrilio.DataModule.Interface.Services;
using LANNOLOR.Welrilio.Infrastructure.Interface.Enum;
using LANNOLOR.Welrilio.PropertyExplorer.Properties;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace LANNOLOR.Welrilio.PropertyExplorer
{
    /// <summary>
    /// Panel with a property grid and the status, units and default value tabs; the Status and
    /// Default Value cells are editable.
    /// </summary>
    public class PropertyExploreView : UserControl, IPropertyExploreView, ISmartPartInfoProvider
    {
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly PropertyGrid _propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
        private readonly DataGridView _statusGrid;
        private readonly DataGridView _unitGrid;
        private readonly DataGridView _defaultValueGrid;
        private PropertyExploreViewPresenter _presenter;
        /// <summary>
        /// Holds the cell value from when the default value edit began, so that a rejected edit can
        /// be restored.
        /// </summary>
        private object _oldDefaultValue;

        public PropertyExploreView()
        {
            AddTab("Properties", Resources.ViewMainPropertiesCaption.Replace("&", string.Empty), _propertyGrid);
            _statusGrid = AddGrid("Status", Resources.PropertyExploreView_Status,
                                  Resources.PropertyExploreView_Field, Resources.PropertyExploreView_Status);
            _unitGrid = AddGrid("Units", Resources.PropertyExploreView_Units,
                                Resources.PropertyExploreView_Field, Resources.PropertyExploreView_EUM_Name, Resources.PropertyExploreView_Unit);
            _defaultValueGrid = AddGrid("DefaultValues", Resources.PropertyExploreView_Default_Values,
                                        Resources.PropertyExploreView_Field, Resources.PropertyExploreView_Default_Value, Resources.PropertyExploreView_Data_type);
            // AddGrid makes every column read-only. Only the second column of these two grids is
            // opened for editing; the field and data type columns stay locked.
            _statusGrid.Columns[1].ReadOnly = false;
            _defaultValueGrid.Columns[1].ReadOnly = false;

            _statusGrid.CellEndEdit += (sender, e) => CommitLater(_statusGrid, e.RowIndex, (field, text) => _presenter.StatusChanged(field, text));
            _defaultValueGrid.CellBeginEdit += (sender, e) => _oldDefaultValue = _defaultValueGrid[e.ColumnIndex, e.RowIndex].Value;
            _defaultValueGrid.CellEndEdit += (sender, e) =>
            {
                var cell = _defaultValueGrid[e.ColumnIndex, e.RowIndex];
                // This is copied now because the commit runs later. A new edit that begins before
                // then would overwrite the field, and the wrong value would be restored.
                var oldValue = _oldDefaultValue;
                CommitLater(_defaultValueGrid, e.RowIndex, (field, text) =>
                {
                    // A false result means the presenter rejected the text, so the cell goes back
                    // to its value from before the edit.
                    if (!_presenter.DefaultValueChanged(field, text)) cell.Value = oldValue;
                });
            };
            Controls.Add(_tabs);
        }

        [CreateNew]
        public PropertyExploreViewPresenter Presenter
        {
            get { return _presenter; }
            set
            {
                _presenter = value;
                // The setter dereferences the value, so it must not be null. The link back to View
                // lets the presenter call the Update methods.
                _presenter.View = this;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The presenter must already be injected here. OnViewReady runs after the base load,
            // once the control is set up.
            _presenter.OnViewReady();
        }

        protected override void Dispose(bool disposing)
        {
            // The presenter can be null if it was never injected, for example when the control is
            // disposed without being built by a work item.
            if (disposing && _presenter != null) _presenter.OnCloseView();
            base.Dispose(disposing);
        }

        #region IPropertyExploreView Members

        public void UpdatePropertyExplorer(object[] objects)
        {
            // Null entries are dropped and a null array gives an empty selection, so the grid is
            // cleared instead of failing.
            var shown = (objects ?? new object[0]).Where(o => o != null).ToArray();
            _propertyGrid.SelectedObjects = shown;
            _propertyGrid.Refresh();
        }

        public void UpdateStatusExplorer(Dictionary<string, string> statusValues)
        {
            _statusGrid.Rows.Clear();
            if (statusValues == null) return;
            foreach (var pair in statusValues) _statusGrid.Rows.Add(pair.Key, pair.Value);
        }

        public void UpdateUnitExplorer(IMUTable data)
        {
            Fill(_unitGrid, data, column => new object[] { column.Field, column.EumName, column.Unit });
        }

        public void UpdateDefaultValueExplorer(IMUTable data)
        {
            Fill(_defaultValueGrid, data, column => new object[] { column.Field, DefaultValueText(data, column), column.DataType.Name });
        }

        public string GetActiveTab()
        {
            // Gives the tab's key, such as "Properties", "Status", "Units" or "DefaultValues", and
            // not its localized caption.
            return _tabs.SelectedTab.Name;
        }

        public void ProjectClosed()
        {
            UpdatePropertyExplorer(null);
            UpdateStatusExplorer(null);
            UpdateUnitExplorer(null);
            UpdateDefaultValueExplorer(null);
        }

        #endregion

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return _presenter.GetSmartPartInfo(smartPartInfoType);
        }

        private void AddTab(string name, string text, Control content)
        {
            var page = new TabPage(text) { Name = name };
            page.Controls.Add(content);
            _tabs.TabPages.Add(page);
        }

        private DataGridView AddGrid(string name, string text, params string[] captions)
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            // Columns.Add returns the new column's index, which is used to lock that column at
            // once.
            foreach (var caption in captions) grid.Columns[grid.Columns.Add(caption, caption)].ReadOnly = true;
            AddTab(name, text, grid);
            return grid;
        }

        /// <summary>
        /// The commit makes the data module refill the grid, which the grid can't take inside its own
        /// edit event, so it runs after the event.
        /// </summary>
        private void CommitLater(DataGridView grid, int rowIndex, Action<string, string> commit)
        {
            // The field name and text are read while the row still exists. Later the grid may be
            // refilled and its row indexes may no longer match.
            var field = (string)grid[0, rowIndex].Value;
            var text = Convert.ToString(grid[1, rowIndex].Value);
            // BeginInvoke posts the commit to the message loop. It runs after this edit event
            // finishes, on the UI thread, and needs the control's handle to exist.
            BeginInvoke((Action)(() => commit(field, text)));
        }

        private static void Fill(DataGridView grid, IMUTable table, Func<ColumnDefinition, object[]> values)
        {
            grid.Rows.Clear();
            if (table == null) return;
            // Hidden columns are skipped, so the grid shows the visible columns in table order.
            // Column 0 holds the field name that CommitLater reads.
            foreach (var column in table.Columns.Where(c => !c.IsHiddenColumn)) grid.Rows.Add(values(column));
        }

        /// <summary>
        /// A coded default shows as its domain text or status name.
        /// </summary>
        private static string DefaultValueText(IMUTable table, ColumnDefinition column)
        {
            int code;
            // A default that is not an integer, such as "Valve", is shown as it is.
            if (!int.TryParse(column.DefaultValue, out code)) return column.DefaultValue;
            // A domain is checked first, then a status code type, where -1 means none. Diameter's
            // "100" has neither, so names is null and "100" is shown.
            var names = column.IsDomain ? table.DataTables.GetDomain(table.TableName, column.Field, null)
                : column.StatusCodeType != -1 ? ((IMStatusCode)table.DataTables["m_StatusCode"]).GetStatusCodesByType((StatusCodeTypeEnum)column.StatusCodeType, false)
                : null;
            // A code missing from the lookup falls back to the raw default text.
            return names != null && names.ContainsKey(code) ? names[code] : column.DefaultValue;
        }
    }
}
