// Stands in for the Jet engine and OleDb (with OleDbConnection.cs): Jet's SQL dialect. Turns the Jet
// SQL forms that the code uses and SQLite rejects into SQLite's: {guid {...}} and 0x... literals, + between
// strings, an added column's NOT NULL and UNIQUE, and the ALTER TABLE forms that change a column or the
// primary key.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal static class JetSql
	{
		private const string Savepoint = "SAVEPOINT jet; ";

		// Strings and [names] are passed over as they are.
		private static readonly Regex literals = new Regex(
			@"'(?:[^']|'')*'|\[[^\]]*\]|\{guid\s*\{(?<guid>[0-9A-Fa-f-]+)\}\}|\b0x(?<hex>[0-9A-Fa-f]*)|(?<=')\s*\+|\+(?=\s*')",
			RegexOptions.IgnoreCase);
		private static readonly Regex alter = new Regex(
			@"^\s*ALTER\s+TABLE\s+(?:\[(?<table>[^\]]+)\]|(?<table>\w+))\s+(?:ADD\s+PRIMARY\s+KEY\s*\((?<key>[^)]*)\)|(?<drop>DROP\s+(?:PRIMARY\s+KEY|CONSTRAINT\s+\S+))|ALTER\s+COLUMN\s+(?<column>.*?))\s*;?\s*$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex addColumn = new Regex(@"^\s*ALTER\s+TABLE\s+(?:\[[^\]]+\]|\w+)\s+ADD\s", RegexOptions.IgnoreCase);
		private static readonly Regex notNullUnique = new Regex(@"\s+(?:NOT\s+NULL|UNIQUE)\b", RegexOptions.IgnoreCase);
		private static readonly Regex primaryKey = new Regex(@"\s*\bPRIMARY\s+KEY\b(?:\s+(?:ASC|DESC)\b)?", RegexOptions.IgnoreCase);
		private static readonly Regex tableConstraint = new Regex(@"^(?:CONSTRAINT|PRIMARY|UNIQUE|CHECK|FOREIGN)\b", RegexOptions.IgnoreCase);
		private static readonly Regex columnName = new Regex("^\\s*(?:\\[(?<name>[^\\]]+)\\]|\"(?<name>[^\"]+)\"|`(?<name>[^`]+)`|(?<name>[^\\s(]+))");

		internal static string Translate(string sql, SqliteConnection connection)
		{
			sql = literals.Replace(sql, Literal);
			Match match = alter.Match(sql);
			if (match.Success)
				return Rebuild(match, connection);
			// SQLite cannot add a NOT NULL column without a default, nor a UNIQUE one.
			if (addColumn.IsMatch(sql))
				return notNullUnique.Replace(sql, "");
			return sql;
		}

		private static string Literal(Match match)
		{
			if (match.Groups["guid"].Success)
				return "'" + match.Groups["guid"].Value.ToLowerInvariant() + "'";
			if (match.Groups["hex"].Success)
				return "X'" + match.Groups["hex"].Value + "'";
			if (match.Value[0] == '\'' || match.Value[0] == '[')
				return match.Value;
			return match.Value.Replace("+", "||");
		}

		/// <summary>
		/// SQLite cannot change a column or the primary key in place: the table is made anew with the
		/// change, the rows are copied over and it takes the old one's name, all or nothing.
		/// </summary>
		private static string Rebuild(Match match, SqliteConnection connection)
		{
			string table = match.Groups["table"].Value;
			string create;
			using (SqliteCommand command = new SqliteCommand("SELECT name, sql FROM sqlite_master WHERE type = 'table' AND name = ? COLLATE NOCASE", connection))
			{
				command.Parameters.AddWithValue(null, table);
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					if (!reader.Read())
						throw new OleDbException(OleDbException.TableNotFound, "no such table: " + table);
					table = reader.GetString(0);
					create = reader.GetString(1);
				}
			}
			List<string> key = new List<string>();
			using (SqliteCommand command = new SqliteCommand("SELECT name FROM pragma_table_info(?) WHERE pk > 0 ORDER BY pk", connection))
			{
				command.Parameters.AddWithValue(null, table);
				using (SqliteDataReader reader = command.ExecuteReader())
					while (reader.Read())
						key.Add("[" + reader.GetString(0) + "]");
			}
			if (match.Groups["key"].Success || match.Groups["drop"].Success)
				key = new List<string> { match.Groups["key"].Value };
			string altered = match.Groups["column"].Success ? columnName.Match(match.Groups["column"].Value).Groups["name"].Value : null;
			List<string> definitions = new List<string>();
			List<string> columns = new List<string>();
			foreach (string part in SplitDefinitions(create))
			{
				string definition = part.Trim();
				if (tableConstraint.IsMatch(definition))
				{
					if (!primaryKey.IsMatch(definition))
						definitions.Add(definition);
					continue;
				}
				string name = columnName.Match(definition).Groups["name"].Value;
				columns.Add("[" + name + "]");
				if (string.Equals(name, altered, StringComparison.OrdinalIgnoreCase))
					definition = match.Groups["column"].Value;
				definitions.Add(primaryKey.Replace(definition, ""));
			}
			string keyColumns = string.Join(", ", key).Trim();
			if (keyColumns != "")
				definitions.Add("PRIMARY KEY (" + keyColumns + ")");
			return string.Format(Savepoint + "CREATE TABLE [{0}~] ({1}); INSERT INTO [{0}~] ({2}) SELECT {2} FROM [{0}]; DROP TABLE [{0}]; ALTER TABLE [{0}~] RENAME TO [{0}]; RELEASE jet;",
				table, string.Join(", ", definitions), string.Join(", ", columns));
		}

		/// <summary>
		/// Takes back what a failed rebuild had done.
		/// </summary>
		internal static void Undo(string sql, SqliteConnection connection)
		{
			if (sql.StartsWith(Savepoint))
				using (SqliteCommand command = new SqliteCommand("ROLLBACK TO jet; RELEASE jet;", connection))
					command.ExecuteNonQuery();
		}

		/// <summary>
		/// The column definitions and table constraints between the parentheses of a CREATE TABLE.
		/// </summary>
		private static List<string> SplitDefinitions(string create)
		{
			List<string> parts = new List<string>();
			int start = create.IndexOf('(') + 1;
			int depth = 0;
			char quote = '\0';
			for (int i = start; i < create.Length; i++)
			{
				char c = create[i];
				if (quote != '\0')
				{
					if (c == quote)
						quote = '\0';
				}
				else if (c == '\'' || c == '"' || c == '`')
					quote = c;
				else if (c == '[')
					quote = ']';
				else if (c == '(')
					depth++;
				else if ((c == ',' && depth == 0) || (c == ')' && depth-- == 0))
				{
					parts.Add(create.Substring(start, i - start));
					start = i + 1;
					if (c == ')')
						break;
				}
			}
			return parts;
		}
	}
}
