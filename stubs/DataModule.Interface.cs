// Stand-in for the shell's DataModule.Interface assembly, which can't be had here: the table container,
// tables, columns, rows, status codes, and the event args and enums of the data events.
using System;
using System.Collections.Generic;
using LANNOLOR.Welrilio.Infrastructure.Interface.Enum;

namespace LANNOLOR.Welrilio.DataModule.Interface
{
    public enum DbAction
    {
        InsertMessage,
        UpdateMessage,
        DeleteMessage,
        ReGroupMessage
    }

    public enum DbViewOperation
    {
        Show,
        Insert,
        Update
    }

    public enum InMemObjOperation
    {
        ObjCreate,
        ObjEdit,
        ObjDelete
    }
}

namespace LANNOLOR.Welrilio.DataModule.Interface.EventArgs
{
    public class DbChangeEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// One action on a row; for a regroup the MUID is "new;old".
    /// </summary>
    public class ActionMuid
    {
        public ActionMuid(DbAction action, string muid)
        {
            Action = action;
            Muid = muid;
        }

        public DbAction Action { get; private set; }
        public string Muid { get; private set; }
    }

    public class DbCmdEventArgs : System.EventArgs
    {
        public Dictionary<string, List<ActionMuid>> TableActionMuids { get; } = new Dictionary<string, List<ActionMuid>>();
    }

    public class DbViewOpEventArgs : System.EventArgs
    {
        public DbViewOpEventArgs(DbViewOperation operation)
        {
            Operation = operation;
        }

        public DbViewOperation Operation { get; private set; }
        public Dictionary<string, List<string>> TableMuids { get; } = new Dictionary<string, List<string>>();
    }

    public class InMemObjectOpEventArgs : System.EventArgs
    {
        public InMemObjectOpEventArgs(InMemObjOperation operation, object[] inMemObjects)
        {
            Operation = operation;
            InMemObjects = inMemObjects;
        }

        public InMemObjOperation Operation { get; private set; }
        public object InMemObjects { get; private set; }
    }
}

namespace LANNOLOR.Welrilio.DataModule.Interface.Services
{
    public interface IDataTableContainer
    {
        /// <summary>
        /// Null for an unknown, empty or null name.
        /// </summary>
        IMUTable this[string tableName] { get; }

        /// <summary>
        /// Codes and texts of a domain column; a filter value keeps the entries given for it.
        /// </summary>
        SortedList<int, string> GetDomain(string tableName, string columnName, string filterValue);
    }

    public interface IMUTable
    {
        string TableName { get; }
        ColumnCollection Columns { get; }
        IDataTableContainer DataTables { get; }

        MURow GetRow(string muid);
        List<string> GetMUIDs(string column1, string value1, string column2, string value2);
        string GetString(string muid, string column);
        int GetInt(string muid, string column);
        void SetValueByCommand(string muid, string column, string value);
        void SetValueByCommand(string muid, string column, string value, object sender, bool synchronize);
        void InsertByCommand(ref string muid, object sender, Dictionary<string, object> values);
        void DeleteByCommand(string muid);
        bool UITextValueValidating(string muid, string column, string text, out string message);
        string GetDomainValueFromName(string column, string name, string filterValue);
        void SetDefaultValue(string column, string value);
    }

    public interface IMStatusCode
    {
        SortedList<int, string> GetStatusCodesByType(StatusCodeTypeEnum statusCodeType, bool withEmptyEntry);

        /// <summary>
        /// -1 when no status code of the type has the name.
        /// </summary>
        int GetStatusCodeFromName(int statusCodeType, string name);
    }

    public class MURow
    {
        public MURow(string muid, List<string> data)
        {
            Muid = muid;
            Data = data;
        }

        public string Muid { get; private set; }
        public List<string> Data { get; private set; }
    }

    public class ColumnDefinition
    {
        public string Field { get; set; }
        public string Header { get; set; }
        public string Category { get; set; }
        public bool IsHiddenColumn { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsDomain { get; set; }
        public string DomainFilterField { get; set; }
        /// <summary>
        /// -1 for a column without status codes.
        /// </summary>
        public int StatusCodeType { get; set; } = -1;
        public string EumName { get; set; }
        public string Unit { get; set; }
        public string DefaultValue { get; set; }
        public Type DataType { get; set; } = typeof(string);
    }

    public class ColumnCollection : List<ColumnDefinition>
    {
        public ColumnDefinition this[string field]
        {
            get { return Find(column => column.Field == field); }
        }

        /// <summary>
        /// -1 when no column has the field name.
        /// </summary>
        public int GetIndex(string field)
        {
            return FindIndex(column => column.Field == field);
        }
    }
}
