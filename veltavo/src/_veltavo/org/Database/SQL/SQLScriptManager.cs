using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace _veltavo.org.Database.SQL
{
	/// <summary>
	/// Loads a SQL script made of batches separated by GO lines and runs them on a connection.
	/// The script states its version in a comment line "-- VERSION x.y.z" before the first GO.
	/// </summary>
	public class SQLScriptManager
	{
		private static Regex VERSION = new Regex(@"^--\s*VERSION\s*[:=]?\s*([0-9]+(\.[0-9]+){1,3})\s*$", RegexOptions.IgnoreCase);

		private SqlConnection _connection;
		private ArrayList _commands = new ArrayList();
		private Version _version;

		/// <summary>
		/// Reports each command after it ran, with "OK" or the error as answer.
		/// </summary>
		public event DLG_CommandSubmitted OnCommandSubmitted;

		public SQLScriptManager(SqlConnection connection)
		{
			_connection = connection;
		}

		public IList Commands
		{
			get{ return ArrayList.ReadOnly(_commands); }
		}

		public Version Version
		{
			get{ return _version; }
		}

		/// <summary>
		/// Reads the script; throws when it has no version or one below the required version.
		/// </summary>
		public void Load(string fileName, Version requiredVersion)
		{
			_commands.Clear();
			_version = null;
			StringBuilder batch = new StringBuilder();
			string description = null;
			foreach(string line in File.ReadAllLines(fileName))
			{
				string trimmed = line.Trim();
				if(trimmed.Equals("GO", StringComparison.OrdinalIgnoreCase))
				{
					addCommand(batch.ToString(), description);
					batch.Length = 0;
					description = null;
					continue;
				}
				Match m = VERSION.Match(trimmed);
				if(m.Success && _version == null && _commands.Count == 0)
					_version = new Version(m.Groups[1].Value);
				else if(trimmed.StartsWith("--") && description == null)
					description = trimmed.Substring(2).Trim();
				batch.Append(line).Append("\r\n");
			}
			addCommand(batch.ToString(), description);

			if(_version == null)
				throw new Exception("SQL script [" + fileName + "] has no version!");
			if(_version < requiredVersion)
				throw new Exception("SQL script [" + fileName + "] has version " + _version + ", required is " + requiredVersion + "!");
		}

		private void addCommand(string text, string description)
		{
			if(Regex.Replace(text, @"--[^\n]*", "").Trim().Length == 0)
				return;
			_commands.Add(new ScriptCommand(_commands.Count + 1, text, description));
		}

		/// <summary>
		/// Runs the commands in order on the open connection and stops with an exception at the
		/// first that fails.
		/// </summary>
		public string executeCommands()
		{
			foreach(ScriptCommand command in _commands)
			{
				try
				{
					SqlCommand sql = new SqlCommand(command.Text, _connection);
					sql.CommandTimeout = 300;
					sql.ExecuteNonQuery();
				}
				catch(SqlException ex)
				{
					if(OnCommandSubmitted != null)
						OnCommandSubmitted(command, ex.Message);
					throw new Exception("SQL script command " + command + " failed: " + ex.Message, ex);
				}
				if(OnCommandSubmitted != null)
					OnCommandSubmitted(command, "OK");
			}
			return _commands.Count + " commands executed";
		}
	}
}
