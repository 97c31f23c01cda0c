/*
 * Checks what a second run keeps or redoes, and how error runs end. SecondRun runs the exe, edits
 * the main database through Rows, then runs it again, so its tests can tell one-time steps, whose
 * edits survive, from steps that rewrite their data on each run. ErrorTests builds a new
 * installation per test and uses RunToBox, so each error run must show a box before its checks.
 */
using System.IO;
using Xunit;

namespace UpdateDBClientManager.Tests
{
	// Two runs on the same installation, with changes made between them.
	public class SecondRun : Installation
	{
		public SecondRun()
		{
			Run();
			Rows("UPDATE tblVeicoli SET Pathid = @p0", "a mano");
			Rows("UPDATE infoDB SET VersioneAttuale = @p0, dataAggiornamento = @p1", 1, "2000-01-01 00:00:00");
			Rows("UPDATE tblNazioni SET [it-IT] = @p0", "cambiato");
			Rows("UPDATE tblTraduzioni SET Descrizione = @p0 WHERE IDTraduzione = @p1", "cambiato", 159);
			Run();
		}
	}

	public class SecondRunTests : IClassFixture<SecondRun>
	{
		private readonly SecondRun _inst;

		public SecondRunTests(SecondRun inst)
		{
			_inst = inst;
		}

		[Fact]
		public void OneTimeStepsAreNotRedone()
		{
			// Both vehicles keep the path set by hand, including the one linked in the first run.
			Assert.Equal(new[] { "a mano", "a mano" }, _inst.Rows("SELECT Pathid FROM tblVeicoli"));
			Assert.Equal(new[] { "2100" }, _inst.Rows("SELECT VersioneNativa FROM infoDB"));
			Assert.Equal(new[] { "29" }, _inst.Rows("SELECT COUNT(*) FROM pragma_table_info('tblNazioni')"));
			Assert.Equal(new[] { "1" }, _inst.Rows("SELECT COUNT(*) FROM pragma_table_info('tblInterventi') WHERE name = @p0", "Operatore"));
		}

		[Fact]
		public void EveryRunStepsAreRedone()
		{
			Assert.Equal(new[] { "2100|1" }, _inst.Rows("SELECT VersioneAttuale, dataAggiornamento > @p0 FROM infoDB", "2000-01-01 00:00:00"));
			// Row 1 is set back to Italia, while row 2, empty after the first run, keeps the edit.
			Assert.Equal(new[] { "1|Italia", "2|cambiato" }, _inst.Rows("SELECT IDNazione, [it-IT] FROM tblNazioni ORDER BY 1"));
			Assert.Equal(new[] { "159|1040|Sessione di Test", "159|2057|Test's Session", "160|1040|Prove di OBD Matrix", "160|2057|OBD Matrix Test" },
				_inst.Rows("SELECT IDTraduzione, LCID, Descrizione FROM tblTraduzioni WHERE IDTraduzione >= @p0 ORDER BY 1, 2", 159));
			Assert.Equal(new[] { "AUTO" }, _inst.Rows("SELECT Template FROM tblTipoProva WHERE IDTipoProva = @p0", 111));
		}
	}

	// Each of these ends in a message box.
	public class ErrorTests
	{
		[Fact]
		public void NoArgumentTouchesNothing()
		{
			Installation _inst = new Installation();
			byte[] _before = File.ReadAllBytes(_inst.Main);
			_inst.RunToBox();
			// Root must hold only clientmanager; this also rules out a backup, whose name lies
			// directly under Root off Windows.
			Assert.Equal(new[] { Path.Combine(_inst.Root, "clientmanager") }, Directory.GetFileSystemEntries(_inst.Root));
			Assert.Equal(_before, File.ReadAllBytes(_inst.Main));
		}

		[Fact]
		public void MissingDatabaseMakesNoBackup()
		{
			Installation _inst = new Installation(false);
			_inst.RunToBox(_inst.Root);
			Assert.False(File.Exists(_inst.Backup));
			Assert.False(File.Exists(_inst.Main));
		}

		[Fact]
		public void FailingPhaseKeepsEarlierChangesAndStops()
		{
			Installation _inst = new Installation();
			// With this update table gone the run fails partway; the asserts below show type 22
			// written, and test type 101 and infoDB not.
			_inst.Query(_inst.Update, "DROP TABLE tblTipoUnitaMisura");
			_inst.RunToBox(_inst.Root);
			Assert.Equal(new[] { "22" }, _inst.Rows("SELECT IDTipoDato FROM tblTipoDato WHERE IDTipoDato = @p0", 22));
			Assert.Empty(_inst.Rows("SELECT * FROM tblTipoProva WHERE IDTipoProva = @p0", 101));
			Assert.Empty(_inst.Rows("SELECT name FROM sqlite_master WHERE name = @p0", "infoDB"));
		}
	}
}
