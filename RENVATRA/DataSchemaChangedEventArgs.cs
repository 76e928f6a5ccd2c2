/*
 * Pairs a schema change kind with the affected column name; both are set through the constructor.
 */
namespace RENVATRA
{
	public struct DataSchemaChangedEventArgs
	{
		public DataSchemaChangeType type;
		public string columnName;
		public DataSchemaChangedEventArgs(DataSchemaChangeType type, string columnName)
		{
			this.type = type;
			this.columnName = columnName;
		}
	} // struct DataSchemaChangedEventArgs
}
