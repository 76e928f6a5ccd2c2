// Stands in for the Jet engine and OleDb (with OleDbConnection.cs): OleDbSchemaGuid, the schema rowsets
// that the stand-in answers, and OleDbType, the OleDb type names the code returns.
namespace System.Data.OleDb
{
	public sealed class OleDbSchemaGuid
	{
		public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
		public static readonly Guid Table_Constraints = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
	}

	public enum OleDbType
	{
		BigInt, Binary, Boolean, Char, Date, Decimal, Double, Error, Guid, Integer, Single, SmallInt,
		TinyInt, UnsignedBigInt, UnsignedInt, UnsignedSmallInt, UnsignedTinyInt, VarChar
	}
}
