/*
 * Drives a docked property explorer that shows either one database row or one in-memory map
 * object, reacting to event-broker topics. The selection is held as a table name, a row MUID, a
 * cached copy of the row's values and an in-memory object. A single PropertyBag, rebuilt from the
 * table's visible columns, does not store values itself: its GetValue and SetValue handlers read
 * from the cached row and write back through the table. Database, table-sync and view events
 * change the selection and then call UpdateAllViews, which refreshes the property, status, unit
 * and default-value tabs. Per-field status texts live as rows in m_Status, keyed by table name,
 * item MUID and field name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CABDevExpress.SmartPartInfos;
using LANNOLOR.Welrilio.DataModule.Interface;
using LANNOLOR.Welrilio.DataModule.Interface.EventArgs;
using LANNOLOR.Welrilio.DataModule.Interface.Services;
using LANNOLOR.Welrilio.Infrastructure.Interface;
using LANNOLOR.Welrilio.Infrastructure.Interface.Enum;
using LANNOLOR.Welrilio.MapView.Interface.Interfaces;
using LANNOLOR.Welrilio.PropertyExplorer.PropertyViewUtility;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace LANNOLOR.Welrilio.PropertyExplorer
{
    public class PropertyExploreViewPresenter : Presenter<IPropertyExploreView>
    {
        #region private fields
        /// <summary>
        /// Set between DataBaseChanging and DataBaseChanged; while true, table-sync, view and
        /// in-memory events may still change the selection but do not refresh the view.
        /// </summary>
        private bool _ViewDisabled;
        private string _currentTableName;
        /// <summary>
        /// MUID of the selected row; null or empty means no row is selected.
        /// </summary>
        private string _currentRowMUID;
        /// <summary>
        /// Snapshot of the selected row's values, indexed by column position; GetValue reads from
        /// it, so it has to be re-read whenever the row or the column set changes.
        /// </summary>
        private string[] _currentRowData;
        /// <summary>
        /// One bag is reused for every selection; its property list is cleared and rebuilt rather
        /// than replaced.
        /// </summary>
        private PropertyBag _propertyBag;
        /// <summary>
        /// In-memory object shown when no table is selected.
        /// </summary>
        private Object _currentInMemObj;
        /// <summary>
        /// True while DefaultValueChanged is committing, so an UpdateDefaultValue event that
        /// arrives during the commit does not refresh the tab in the middle of the edit.
        /// </summary>
        private bool _DefaultValueCommit;
        #endregion

        #region properties
        public IDataTableContainer DataTables { get; set; }

        public ILogService LogService { get; set; }
        #endregion

        #region constructor
        public PropertyExploreViewPresenter()
        {
            this._currentTableName = "";
            this._currentRowMUID = "";
            this._currentInMemObj = null;
            this._currentRowData = null;
        }
        #endregion

        #region Methods

        public override void OnViewReady()
        {
            // The table container is required here; the log service is fetched without that
            // requirement.
            this.DataTables = WorkItem.Services.Get<IDataTableContainer>(true);
            this.LogService = WorkItem.Services.Get<ILogService>();
            this._propertyBag = new PropertyBag
            {
                TableContainer = this.DataTables
            };
            // The bag keeps no values of its own, so every read and write shown in the grid goes
            // through these two handlers.
            this._propertyBag.GetValue += propertyBag_GetValue;
            this._propertyBag.SetValue += propertyBag_SetValue;
            UpdateAllViews();

            base.OnViewReady();
        }

        public override void OnCloseView()
        {
            base.CloseView();
        }

        /// <summary>
        /// Clears the bag and stamps the current MUID, then returns null when there is no table, no
        /// cached row or no columns; otherwise it adds one string property per visible column. For
        /// example, a table with three columns, one of them hidden, gives a bag with two
        /// properties.
        /// </summary>
        private PropertyBag UpdatePropertyBag(IMUTable table)
        {
            if (this._propertyBag == null)
            {
                // Lazy initialisation for calls that arrive before the view was reported ready.
                OnViewReady();
            }
            this._propertyBag.Properties.Clear();
            this._propertyBag.DefaultProperty = null;
            this._propertyBag.Muid = this._currentRowMUID;
            if (table == null || this._currentRowData == null) return null;

            var colCount = table.Columns.Count;
            if (colCount == 0) return null;

            this._propertyBag.Table = table;
            for (int i = 0; i < colCount; i++)
            {
                var colDef = table.Columns[i];
                if (colDef.IsHiddenColumn) continue;  // omit hidden columns from display

                // Every property is typed as string because values come from the string row
                // snapshot; a status-code column takes priority over a domain column when choosing
                // the converter, and any other column uses the plain field converter.
                var propSpec = new PropertySpec(colDef.Field, typeof (string), colDef.Category)
                {
                    DisplayName = colDef.Header,
                    ConverterTypeName = colDef.StatusCodeType != -1 ? typeof(PropertyBagStatusCodeConverter).AssemblyQualifiedName :
                              (colDef.IsDomain ? typeof(PropertyBagDomainConverter).AssemblyQualifiedName : 
                                                 typeof(PropertyBagTableFieldConvertor).AssemblyQualifiedName)
                };

                // Read-only columns still appear but get a ReadOnlyAttribute so they cannot be
                // edited.
                if (colDef.IsReadOnly) propSpec.Attributes = new Attribute[] { new ReadOnlyAttribute(true) };

                this._propertyBag.Properties.Add(propSpec);
            }
            return this._propertyBag;
        }

        /// <summary>
        /// Keeps one m_Status row per field of the selected row: an existing row is overwritten
        /// with a non-empty status or deleted when the status is empty; with no existing row, an
        /// empty status does nothing and a non-empty one inserts a new row.
        /// </summary>
        public void StatusChanged(string fieldName, string status)
        {
            var table = DataTables["m_Status"];
            // The query narrows to rows for the current table and row; matching on the field name
            // is done in the loop.
            var guids = table.GetMUIDs("TableName", _currentTableName, "ItemMUID", _currentRowMUID);
            string muid = null;
            foreach (var o in guids)
            {
                var name = table.GetString(o, "FieldName");
                if (name != fieldName) continue;
                muid = o;
                // Only the first row with a matching field name is used.
                break;
            }

            if (!string.IsNullOrEmpty(muid))
            {
                if (string.IsNullOrEmpty(status))
                {
                    table.DeleteByCommand(muid);
                }
                else
                {
                    table.SetValueByCommand(muid, "StatusText", status);
                }
                return;
            }

            if (!string.IsNullOrEmpty(status))
            {
                string newMuid = null;
                // The new key comes back through the ref argument; it is not used afterwards.
                table.InsertByCommand(ref newMuid, null, new Dictionary<string, object>
                {
                    {"FieldName",  fieldName},
                    {"ItemMUID", _currentRowMUID},
                    {"StatusText", status},
                    {"TableName",  _currentTableName}
                });
            }
        }

        /// <summary>
        /// Returns a map from each visible column's field name to its status text, or "" when it
        /// has none; returns null when the table is unknown or muId is null. A second m_Status row
        /// with the same field name would make values.Add throw.
        /// </summary>
        private Dictionary<string, string> GetStatusValues(string tableName, string muId)
        {
            Dictionary<string, string> retValue = null;

            var statusTable = this.DataTables["m_Status"];
            var guids = statusTable.GetMUIDs("TableName", tableName, "ItemMUID", muId);

            var table = this.DataTables[tableName];
            if (table != null && muId != null)
            {
                var values = new Dictionary<string, string>();
                foreach (var o in guids)
                {
                    var name = statusTable.GetString(o, "FieldName");
                    var status = statusTable.GetString(o, "StatusText");
                    values.Add(name, status);
                }

                retValue = new Dictionary<string, string>();
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    var colDef = table.Columns[i];
                    if (colDef.IsHiddenColumn) continue; // omit hidden columns from display
                    // Status rows for hidden fields or for fields that are not columns of the
                    // table are dropped.
                    if (values.ContainsKey(colDef.Field))
                    {
                        retValue.Add(colDef.Field, values[colDef.Field]);
                    }
                    else
                    {
                        retValue.Add(colDef.Field, "");
                    }
                }
            }
            return retValue;
        }

        #endregion

        #region IPlugin Members

        /// <summary>
        /// Only DockManagerSmartPartInfo, or a type derived from it, is supported; any other type
        /// throws. The name set here is the key OnDbViewOpNotification uses to find this part.
        /// </summary>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // Activator.CreateInstance needs a public parameterless constructor on the requested
            // type.
            var info = Activator.CreateInstance(smartPartInfoType) as DockManagerSmartPartInfo;

            if (info != null)
            {
                info.Name = "PropertyExplorerView";
                info.Title = "Property explorer";
                info.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
            }
            else
            {
                throw new NotSupportedException();
            }

            return info;
        }

        #endregion
        #region Eventbroker subscriptions

        #region Data base events
        /// <summary>
        /// Data base is closing.
        /// </summary>
        [EventSubscription("DataBaseChanging", ThreadOption.UserInterface)]
        public void OnDataBaseChanging(object sender, DbChangeEventArgs e)
        {
            if (DataTables == null)
            {
                return;
            }
            // Disabling comes first so events raised while the database switches are ignored; the
            // selection and all four tabs are then emptied.
            _ViewDisabled = true;
            ClearPropertyViewTabs();
        }

        /// <summary>
        /// data base has been closed.
        /// </summary>
        [EventSubscription("DataBaseChanged", ThreadOption.UserInterface)]
        public void OnDataBaseChanged(object sender, DbChangeEventArgs e)
        {
            if (DataTables == null)
            {
                return;
            }
            // Only re-enables updates; the tabs stay empty until the next selection event.
            _ViewDisabled = false;
        }

        /// <summary>
        /// User defined columns in a table are changed
        /// </summary>
        [EventSubscription("UserDefinedColumnChanged", ThreadOption.UserInterface)]
        public void OnUserDefinedColumnChanged(object sender, EventArgs<IMUTable> e)
        {
            var table = e.Data;
            // Only matters when the changed table is the one currently displayed.
            if (this._currentTableName == table.TableName)
            {
                // The column set changed, so the cached row is re-read to match the new column
                // positions before the bag is rebuilt; with no row selected it stays empty.
                _currentRowData = string.IsNullOrEmpty(_currentRowMUID) ? null : table.GetRow(_currentRowMUID).Data.ToArray();
                this.View.UpdatePropertyExplorer(new object[] { UpdatePropertyBag(table) });
            }
        }
        #endregion

        #region Table commands

        /// <summary>
        /// Db table is being synchronized
        /// </summary>
        [EventSubscription("DbTableSynchronizing", ThreadOption.UserInterface)]
        public void OnDbTableSynchronizing(object sender, DbCmdEventArgs arg)
        {
            // Skips notifications whose sender is the view itself; property edits pass View to
            // SetValueByCommand, and in that case the cached row has already been patched locally.
            if (sender == View || _ViewDisabled || DataTables == null) return;

            foreach (var item in arg.TableActionMuids)
            {
                var tableName = item.Key;
                // Any change to m_Status refreshes only the status tab for the current selection,
                // whatever rows changed.
                if (tableName == "m_Status")
                {
                    var statusValues = GetStatusValues(_currentTableName, _currentRowMUID);
                    View.UpdateStatusExplorer(statusValues);
                    continue;
                }

                var table = DataTables[tableName];
                if (table == null || item.Value.Count == 0) continue;

                // Only the first action listed for each table is examined.
                var action = item.Value[0];

                // An insert selects the new row, refreshes every tab and stops processing the
                // remaining tables.
                if (action.Action == DbAction.InsertMessage)
                {
                    _currentTableName = tableName;
                    _currentRowMUID = action.Muid;

                    UpdateAllViews();
                    return;
                }

                // Other actions only matter for the table that is on display.
                if (tableName != _currentTableName) continue;

                var muid = action.Muid;
                if (action.Action == DbAction.ReGroupMessage)
                {
                    // A regroup packs "new;old" into one MUID. For "B;A", a current row A becomes
                    // B; B then matches the current row and is reloaded by the default branch.
                    var muids = muid.Split(';');
                    muid = muids[0];
                    var oldMuid = muids[1];
                    if (_currentRowMUID == oldMuid)
                    {
                        _currentRowMUID = muid;
                    }
                }

                if (_currentRowMUID != muid) continue;

                switch (action.Action)
                {
                    case DbAction.DeleteMessage:  // reset the views when current selected row is deleted
                        _currentRowMUID = null;
                        _currentRowData = null;

                        UpdateAllViews();

                        break;
                    default:
                        // The column set is unchanged, so the existing bag is passed again;
                        // re-reading the snapshot is enough for GetValue to return the new values.
                        _currentRowData =  table.GetRow(_currentRowMUID).Data.ToArray();

                        View.UpdatePropertyExplorer(new object[]{_propertyBag});
                            
                        break;
                }
            }
        }
        #endregion

        #region Db view events

        /// <summary>
        /// A Db view operation has been performed
        /// </summary>
        [EventSubscription("DbViewOperationNotification", ThreadOption.UserInterface)]
        public void OnDbViewOpNotification(object sender, DbViewOpEventArgs e)
        {
            // A Show operation docks the explorer into the dock manager workspace if it is not
            // already there.
            if (e.Operation == DbViewOperation.Show)
            {
                if (WorkItem.Workspaces.Contains("DockManagerWorkspace"))
                {
                    var part = WorkItem.SmartParts["PropertyExplorerView"];
                    if (
                        !WorkItem.Workspaces["DockManagerWorkspace"].SmartParts.Contains(part))
                    {
                        WorkItem.Workspaces["DockManagerWorkspace"].Show(part);
                    }
                }
            }

            // Only the first table entry that has at least one MUID is considered; the method
            // returns after it whether or not a refresh happened.
            foreach (var item in e.TableMuids)
            {
                if (item.Value.Count <= 0) continue;
                if (_IsDbOperationNeedUpdate(sender, e.Operation, item))
                    UpdateAllViews();
                return;
            }
        }

        #endregion

        #region InMemObject events
        /// <summary>
        /// The events of operations on InMemObjects
        /// </summary>
        [EventSubscription("InMemMapObjOperation", ThreadOption.UserInterface)]
        public void OnInMemMapObjOperation(object sender, InMemObjectOpEventArgs e)
        {
            // Any in-memory operation drops the table selection; the row MUID is left as it was.
            bool needUpdate = false;
            _currentTableName = null;
            _currentRowData = null;
            switch (e.Operation)
            {
                case InMemObjOperation.ObjCreate:
                case InMemObjOperation.ObjEdit:
                    // Only the first element of the object array is shown.
                    _currentInMemObj = e.InMemObjects == null ? null : ((object[])e.InMemObjects)[0];
                    needUpdate = true;
                    break;
                case InMemObjOperation.ObjDelete:
                    // A delete clears the display only when the deleted object is the same
                    // instance as the one shown.
                    if (e.InMemObjects != null && 
                        ReferenceEquals(_currentInMemObj, ((object[])e.InMemObjects)[0]))
                    {
                        _currentInMemObj = null;
                        needUpdate = true;
                    }
                    break;
            }

            // The selection is updated even while disabled; only the view refresh is skipped.
            if (_ViewDisabled) return;
            if (needUpdate)
            {
                View.UpdatePropertyExplorer(new object[] { _currentInMemObj });
            }
        }
        #endregion

        [EventSubscription("topic://Shell/ProjectClosing", ThreadOption.UserInterface)]
        public void CloseView(object sender, System.EventArgs e)
        {
            this.View.ProjectClosed();
        }

        [EventSubscription("UpdateDefaultValue", ThreadOption.UserInterface)]
        public void UpdateDefaultValue(object sender, System.EventArgs e)
        {
            // Ignored while DefaultValueChanged is committing a value.
            if (_DefaultValueCommit) return;

            var table = DataTables[_currentTableName];
            View.UpdateDefaultValueExplorer(table);
        }
        #endregion

        /// <summary>
        /// With no table name and an in-memory object present, only that object is shown. Otherwise
        /// the row snapshot is re-read, the bag is rebuilt and all four tabs are refreshed; status
        /// values are null when no row is selected.
        /// </summary>
        private void UpdateAllViews()
        {
            if (string.IsNullOrEmpty(_currentTableName) && _currentInMemObj != null)
            {
                View.UpdatePropertyExplorer(new object[] { _currentInMemObj });
                return;
            }
            
            var table = DataTables[_currentTableName];
            
            _currentRowData = (table == null || string.IsNullOrEmpty(_currentRowMUID)) ? 
                null : table.GetRow(_currentRowMUID).Data.ToArray(); 

            View.UpdatePropertyExplorer(new object[] { UpdatePropertyBag(table) });
            
            var statusValues = string.IsNullOrEmpty(_currentRowMUID) ? null : GetStatusValues(_currentTableName, _currentRowMUID);
            View.UpdateStatusExplorer(statusValues);

            View.UpdateUnitExplorer(table);

            View.UpdateDefaultValueExplorer(table);

        }
        private void ClearPropertyViewTabs()
        {
            _currentTableName = null;
            _currentRowMUID = null;
            _currentRowData = null;
            _currentInMemObj = null;

            // A one-element array holding null makes the property tab show nothing.
            View.UpdatePropertyExplorer(new object[1]);
            View.UpdateStatusExplorer(null);
            View.UpdateUnitExplorer(null);
            View.UpdateDefaultValueExplorer(null);
        }

        /// <summary>
        /// Updates the selection as a side effect and reports whether a refresh is needed. Insert
        /// always selects the entry's first MUID, Update changes the row only within the current
        /// table, and Show selects only when sent by a map view. Any other operation returns false.
        /// The in-memory object is cleared for any non-empty table key, and the state changes
        /// persist even when the disabled check returns false.
        /// </summary>
        private bool _IsDbOperationNeedUpdate(object sender, DbViewOperation op, KeyValuePair<string, List<string>> tableMuid)
        {
            if (string.IsNullOrEmpty(tableMuid.Key)) { return false; }
            var needRefresh = false;
            _currentInMemObj = null;
            switch (op)
            {
                case DbViewOperation.Insert:
                    _currentTableName = tableMuid.Key;
                    _currentRowMUID = tableMuid.Value.Count > 0 ? tableMuid.Value[0] : null;
                    needRefresh = true;
                    break;
                case DbViewOperation.Update:
                    if (_currentTableName == tableMuid.Key)
                    {
                        _currentRowMUID = tableMuid.Value.Count > 0 ? tableMuid.Value[0] : null;
                        needRefresh = true;
                    }
                    break;
                case DbViewOperation.Show:
                    if (sender is IDbMapView)
                    {
                        _currentTableName = tableMuid.Key;
                        _currentRowMUID = tableMuid.Value.Count > 0 ? tableMuid.Value[0] : null;
                        needRefresh = true;
                    }
                    break;
            }
            
            if (_ViewDisabled || DataTables == null)  return false;

            return needRefresh;
        }
        //property bag delegate(event)
        private void propertyBag_SetValue(object sender, PropertySpecEventArgs e)
        {
            // Commits the edit through a table command, then patches the cached snapshot at the
            // column's index so the next GetValue shows the new value without re-reading the row.
            var fieldName = e.Property.Name;
            var strValue = e.Value as string;
            var table = DataTables[_currentTableName];
            if (table != null)
            {
                table.SetValueByCommand(_currentRowMUID, fieldName, strValue, View, true);
                var colIndex = table.Columns.GetIndex(fieldName);
                _currentRowData[colIndex] = e.Value as string;
            }
            
        }
        /// <summary>
        /// Leaves e.Value untouched when there is no table, no cached row, or the column is not
        /// found (index -1).
        /// </summary>
        private void propertyBag_GetValue(object sender, PropertySpecEventArgs e)
        {
            var columnName = e.Property.Name;
            var table = DataTables[_currentTableName];
            if (table == null || this._currentRowData == null) { return; }
            
            var targetColumnIndex = table.Columns.GetIndex(columnName);
            if (targetColumnIndex > -1)
            {
                e.Value = this._currentRowData[targetColumnIndex]; 
            }
        }
        #region public methods
        /// <summary>
        /// Validates the text for the current row and field, converts it, and stores it as the
        /// field's default value; an invalid value shows an error box and returns false. Also
        /// returns false when no table is selected. The commit flag is cleared on both paths.
        /// </summary>
        public bool DefaultValueChanged(string fieldName, string defaultValue)
        {
            _DefaultValueCommit = true;
            var table = DataTables[_currentTableName];
            if (table == null)
            {
                _DefaultValueCommit = false;
                return false;
            }

            string message;
            bool valid = table.UITextValueValidating(_currentRowMUID, fieldName, defaultValue, out message);
            if (valid)
            {
                // Status codes are resolved through the m_StatusCode table viewed as IMStatusCode.
                var statusCodeTable = (IMStatusCode)table.DataTables["m_StatusCode"];
                var colDef = table.Columns[fieldName];
                if (colDef.IsDomain)
                {
                    // Turns a domain display name into the value stored for that domain.
                    defaultValue = table.GetDomainValueFromName(fieldName, defaultValue, null);
                }
                else if (colDef.StatusCodeType != -1)
                {
                    // Turns a status-code name into its code, stored as text.
                    defaultValue = statusCodeTable.GetStatusCodeFromName(colDef.StatusCodeType, defaultValue).ToString();
                }

                table.SetDefaultValue(fieldName, defaultValue);
            }
            else
            {
                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            _DefaultValueCommit = false;

            return valid;
        }

        /// <summary>
        /// Returns whatever the container yields for the current table name, including when no
        /// table is selected.
        /// </summary>
        public IMUTable GetCurrentTable()
        {
            return this.DataTables[_currentTableName];
        }

        /// <summary>
        /// Returns null when there is no table or no cached row; otherwise returns the snapshot
        /// value at the column's index.
        /// </summary>
        public string GetColumnValue(string columnName)
        {
            var table = DataTables[_currentTableName];
            if (table == null || _currentRowData == null) return null;

            var index = table.Columns.GetIndex(columnName);
            return _currentRowData[index];
        }
        #endregion
    }
}
