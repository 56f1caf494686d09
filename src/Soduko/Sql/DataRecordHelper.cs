namespace Soduko.Sql
{
    /// <summary>
    /// Column names of the data-record table (DBManager.Table_DataRecord).
    /// </summary>
    public class DataRecordHelper
    {
        /// <summary>
        /// The log switch: 1 on, 0 off.
        /// </summary>
        public const string COLUMN_onoff = "onoff";
    }
}
