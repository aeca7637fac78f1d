// Stand-in for the shell's data module, which can't be had here: in-memory tables behind the
// DataModule.Interface services. Commands change the rows and raise DbTableSynchronizing; a new
// default value raises UpdateDefaultValue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANNOLOR.Welrilio.DataModule.Interface;
using LANNOLOR.Welrilio.DataModule.Interface.EventArgs;
using LANNOLOR.Welrilio.DataModule.Interface.Services;
using LANNOLOR.Welrilio.Infrastructure.Interface.Enum;
using Microsoft.Practices.CompositeUI;

namespace LANNOLOR.Welrilio.DataModule
{
    public class MemTableContainer : IDataTableContainer
    {
        private readonly Dictionary<string, MemTable> _tables = new Dictionary<string, MemTable>();

        public MemTableContainer(WorkItem workItem)
        {
            WorkItem = workItem;
        }

        /// <summary>
        /// The work item whose event topics the tables fire.
        /// </summary>
        public WorkItem WorkItem { get; private set; }

        public IMUTable this[string tableName]
        {
            get { return !string.IsNullOrEmpty(tableName) && _tables.TryGetValue(tableName, out var table) ? table : null; }
        }

        public void Add(MemTable table)
        {
            _tables[table.TableName] = table;
        }

        public SortedList<int, string> GetDomain(string tableName, string columnName, string filterValue)
        {
            return _tables[tableName].GetDomain(columnName, filterValue);
        }
    }

    public class MemTable : IMUTable
    {
        private readonly MemTableContainer _container;
        private readonly List<MURow> _rows = new List<MURow>();
        private readonly Dictionary<string, List<Tuple<int, string, string>>> _domains = new Dictionary<string, List<Tuple<int, string, string>>>();

        public MemTable(MemTableContainer container, string tableName, params ColumnDefinition[] columns)
        {
            _container = container;
            TableName = tableName;
            Columns = new ColumnCollection();
            Columns.AddRange(columns);
            container.Add(this);
        }

        public string TableName { get; private set; }
        public ColumnCollection Columns { get; private set; }

        public IDataTableContainer DataTables
        {
            get { return _container; }
        }

        public List<string> Muids
        {
            get { return _rows.Select(row => row.Muid).ToList(); }
        }

        /// <summary>
        /// Adds a row as loaded from the database, values in column order, without an event.
        /// </summary>
        public string AddRow(params string[] values)
        {
            var muid = Guid.NewGuid().ToString();
            _rows.Add(new MURow(muid, values.ToList()));
            return muid;
        }

        public void AddColumn(ColumnDefinition column)
        {
            Columns.Add(column);
            _rows.ForEach(row => row.Data.Add(column.DefaultValue));
        }

        public void AddDomainValue(string column, int code, string text, string filterValue)
        {
            if (!_domains.ContainsKey(column))
                _domains[column] = new List<Tuple<int, string, string>>();
            _domains[column].Add(Tuple.Create(code, text, filterValue));
        }

        public SortedList<int, string> GetDomain(string column, string filterValue)
        {
            var domain = new SortedList<int, string>();
            if (_domains.ContainsKey(column))
                foreach (var entry in _domains[column].Where(e => filterValue == null || e.Item3 == filterValue))
                    domain[entry.Item1] = entry.Item2;
            return domain;
        }

        public MURow GetRow(string muid)
        {
            return _rows.Find(row => row.Muid == muid);
        }

        public List<string> GetMUIDs(string column1, string value1, string column2, string value2)
        {
            return Muids.FindAll(muid => GetString(muid, column1) == value1 && GetString(muid, column2) == value2);
        }

        public string GetString(string muid, string column)
        {
            return GetRow(muid).Data[Columns.GetIndex(column)];
        }

        public int GetInt(string muid, string column)
        {
            int value;
            return int.TryParse(GetString(muid, column), out value) ? value : 0;
        }

        public void SetValueByCommand(string muid, string column, string value)
        {
            SetValueByCommand(muid, column, value, null, true);
        }

        public void SetValueByCommand(string muid, string column, string value, object sender, bool synchronize)
        {
            GetRow(muid).Data[Columns.GetIndex(column)] = value;
            if (synchronize)
                Synchronize(sender, DbAction.UpdateMessage, muid);
        }

        /// <summary>
        /// A new row takes the given values and, for the other columns, their defaults.
        /// </summary>
        public void InsertByCommand(ref string muid, object sender, Dictionary<string, object> values)
        {
            muid = AddRow(Columns.Select(c => values.ContainsKey(c.Field) ? Convert.ToString(values[c.Field]) : c.DefaultValue).ToArray());
            Synchronize(sender, DbAction.InsertMessage, muid);
        }

        public void DeleteByCommand(string muid)
        {
            _rows.Remove(GetRow(muid));
            Synchronize(null, DbAction.DeleteMessage, muid);
        }

        /// <summary>
        /// Empty text is valid; else a domain column takes its domain texts, a status-coded column its
        /// status names, and any other column text of its data type.
        /// </summary>
        public bool UITextValueValidating(string muid, string column, string text, out string message)
        {
            message = null;
            var definition = Columns[column];
            if (string.IsNullOrEmpty(text))
                return true;
            if (definition.IsDomain)
            {
                if (GetDomain(column, null).ContainsValue(text)) return true;
                message = string.Format("'{0}' is not in the domain of {1}.", text, column);
            }
            else if (definition.StatusCodeType != -1)
            {
                var statusCodes = ((IMStatusCode)DataTables["m_StatusCode"]).GetStatusCodesByType((StatusCodeTypeEnum)definition.StatusCodeType, false);
                if (statusCodes.ContainsValue(text)) return true;
                message = string.Format("'{0}' is not a status of {1}.", text, column);
            }
            else
            {
                try
                {
                    Convert.ChangeType(text, definition.DataType, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException)
                {
                    message = string.Format("'{0}' is not a {1} value for {2}.", text, definition.DataType.Name, column);
                }
            }
            return false;
        }

        /// <summary>
        /// The code of the domain text as a string, null when no entry has that text.
        /// </summary>
        public string GetDomainValueFromName(string column, string name, string filterValue)
        {
            return GetDomain(column, filterValue).Where(entry => entry.Value == name).Select(entry => entry.Key.ToString()).FirstOrDefault();
        }

        public void SetDefaultValue(string column, string value)
        {
            Columns[column].DefaultValue = value;
            _container.WorkItem.EventTopics["UpdateDefaultValue"].Fire(this, EventArgs.Empty);
        }

        private void Synchronize(object sender, DbAction action, string muid)
        {
            var args = new DbCmdEventArgs();
            args.TableActionMuids[TableName] = new List<ActionMuid> { new ActionMuid(action, muid) };
            _container.WorkItem.EventTopics["DbTableSynchronizing"].Fire(sender, args);
        }
    }

    /// <summary>
    /// m_StatusCode: rows of status code type, code and name.
    /// </summary>
    public class MemStatusCodeTable : MemTable, IMStatusCode
    {
        public MemStatusCodeTable(MemTableContainer container)
            : base(container, "m_StatusCode", new ColumnDefinition { Field = "StatusCodeType" },
                   new ColumnDefinition { Field = "StatusCode" }, new ColumnDefinition { Field = "Name" })
        {
        }

        public SortedList<int, string> GetStatusCodesByType(StatusCodeTypeEnum statusCodeType, bool withEmptyEntry)
        {
            var statusCodes = new SortedList<int, string>();
            foreach (var muid in Muids.Where(m => GetInt(m, "StatusCodeType") == (int)statusCodeType))
                statusCodes[GetInt(muid, "StatusCode")] = GetString(muid, "Name");
            if (withEmptyEntry)
                statusCodes[-1] = string.Empty;
            return statusCodes;
        }

        public int GetStatusCodeFromName(int statusCodeType, string name)
        {
            var statusCodes = GetStatusCodesByType((StatusCodeTypeEnum)statusCodeType, false);
            var index = statusCodes.IndexOfValue(name);
            return index < 0 ? -1 : statusCodes.Keys[index];
        }
    }
}
