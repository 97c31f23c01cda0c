/*
 * Builds a new installation in its own temporary folder and runs the built exe on it under mono.
 * The constructor lays the databases from SQL scripts with the sqlite3 tool, Run and RunToBox
 * start the exe in Root, and Query reads results back with Microsoft.Data.Sqlite.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace UpdateDBClientManager.Tests
{
	// A fresh copy of the sample installation that the SQL scripts in stubs/ build, and the built
	// exe run on it as the installer runs it: mono UpdateDBClientManager.exe ROOT.
	public class Installation
	{
		private static readonly string Repo = FindRepo();
		private static readonly string Exe = Path.Combine(Repo, "src", "bin", "Debug", "net48", "UpdateDBClientManager.exe");
		public readonly string Root = Directory.CreateTempSubdirectory("updcm").FullName;

		public Installation() : this(true)
		{
		}

		public Installation(bool withMain)
		{
			Directory.CreateDirectory(Path.Combine(Root, "clientmanager"));
			if (withMain) Lay(Main);
			Lay(Update);
		}

		public string Main => Path.Combine(Root, "clientmanager", "basedati.mdb");
		public string Update => Path.Combine(Root, "clientmanager", "basedati_aggiornamenti.mdb");
		/// <summary>
		/// Off Windows the backslashes stay in the name, so this is one entry directly under Root.
		/// </summary>
		public string Backup => Path.Combine(Root, @"clientmanager\MDB_Back\basedati.mdb");

		// A run with no message box ends by itself.
		public void Run()
		{
			using (Process _proc = Start(Root))
			{
				bool _ended = _proc.WaitForExit(60000);
				// The process is killed before the assert, so a failed test leaves no exe waiting
				// behind it.
				if (!_ended) _proc.Kill();
				Assert.True(_ended, "a message box stopped the run");
				Assert.Equal(0, _proc.ExitCode);
			}
		}

		// Runs the exe until its message box shows, then presses OK.
		public void RunToBox(params string[] args)
		{
			using (Process _proc = Start(args))
			{
				// Waits up to 30 seconds for a visible window named exactly OK; exit code 0 means
				// it appeared.
				bool _shown = Tool("timeout", "30", "xdotool", "search", "--sync", "--onlyvisible", "--name", "^OK$") == 0;
				Tool("xdotool", "key", "Return");
				if (!_proc.WaitForExit(30000)) _proc.Kill();
				Assert.True(_shown, "no message box showed");
			}
		}

		// Each row of the result as its values joined by '|'; the values bind to @p0, @p1, ...
		public List<string> Query(string file, string sql, params object[] values)
		{
			List<string> _rows = new List<string>();
			// Pooling=False makes Close release the file, so the exe or the next query can open
			// it.
			using (SqliteConnection _conn = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
			{
				_conn.Open();
				SqliteCommand _cmd = new SqliteCommand(sql, _conn);
				for (int i = 0; i < values.Length; i++)
					_cmd.Parameters.AddWithValue("@p" + i, values[i]);
				using (SqliteDataReader _reader = _cmd.ExecuteReader())
				{
					while (_reader.Read())
					{
						string[] _values = new string[_reader.FieldCount];
						for (int i = 0; i < _values.Length; i++)
							_values[i] = Convert.ToString(_reader.GetValue(i));
						_rows.Add(string.Join("|", _values));
					}
				}
			}
			return _rows;
		}

		/// <summary>
		/// Rows also runs UPDATE statements: the reader executes them and, having no rows to give,
		/// the list comes back empty.
		/// </summary>
		public List<string> Rows(string sql, params object[] values) => Query(Main, sql, values);

		private Process Start(params string[] args)
		{
			ProcessStartInfo _info = new ProcessStartInfo("mono") { WorkingDirectory = Root };
			_info.ArgumentList.Add(Exe);
			foreach (string _arg in args)
				_info.ArgumentList.Add(_arg);
			return Process.Start(_info);
		}

		private void Lay(string file)
		{
			string _script = Path.Combine(Repo, "stubs", Path.GetFileNameWithoutExtension(file) + ".sql");
			// -bail stops at the first failing statement with a nonzero exit, so a broken script
			// fails the test here; Main maps to stubs/basedati.sql.
			Assert.Equal(0, Tool("sqlite3", "-bail", file, ".read '" + _script + "'"));
		}

		private static int Tool(params string[] args)
		{
			ProcessStartInfo _info = new ProcessStartInfo(args[0]) { RedirectStandardOutput = true };
			for (int i = 1; i < args.Length; i++)
				_info.ArgumentList.Add(args[i]);
			using (Process _proc = Process.Start(_info))
			{
				// Output is read to the end before waiting, so a full pipe cannot stall the child.
				_proc.StandardOutput.ReadToEnd();
				_proc.WaitForExit();
				return _proc.ExitCode;
			}
		}

		private static string FindRepo()
		{
			string _dir = AppContext.BaseDirectory;
			while (!Directory.Exists(Path.Combine(_dir, "stubs")))
				_dir = Path.GetDirectoryName(_dir);
			return _dir;
		}
	}
}
