/*
 * Checks what each step of one run of the exe on a fresh installation left in the main database.
 * FirstRun copies the database bytes before the run, and xUnit's class fixture builds it once, so
 * every test in FirstRunTests reads the same finished result and none of them changes it. Each
 * test queries through Rows, which joins a row's values with '|' and turns NULL into an empty
 * string.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace UpdateDBClientManager.Tests
{
	// One run on a fresh sample installation.
	public class FirstRun : Installation
	{
		public readonly byte[] Before;

		public FirstRun()
		{
			// Read before Run, so these bytes are the database as the SQL script laid it.
			Before = File.ReadAllBytes(Main);
			Run();
		}
	}

	public class FirstRunTests : IClassFixture<FirstRun>
	{
		private readonly FirstRun _inst;

		public FirstRunTests(FirstRun inst)
		{
			_inst = inst;
		}

		[Fact]
		public void BackupIsTheDatabaseBeforeAnyChange()
		{
			Assert.Equal(_inst.Before, File.ReadAllBytes(_inst.Backup));
		}

		[Fact]
		public void Fase0_SetsCultureInfoOfNamedLcids()
		{
			Assert.Equal(new[] { "1031|de-DE", "1033|en-US", "1040|it-IT", "1042|ko-KR", "2057|en-GB" },
				_inst.Rows("SELECT LCID, CultureInfo FROM tblLCID ORDER BY LCID"));
		}

		[Fact]
		public void Fase1_AddsIdTraduzioneAndQryTipoDato()
		{
			Assert.Contains("1|1040|Numero", _inst.Rows("SELECT IDTipoDato, LCID, Dato FROM qryTipoDato"));
		}

		[Fact]
		public void Fase3_InsertsTypesAbove20AndLinksEveryTranslation()
		{
			// The bound 55 leaves out the row that Fase12_WritesTestSessionAndObdMatrix checks.
			Assert.Equal(new[] { "1|Numero|101", "21|Tensione|121", "22|Corrente|122" },
				_inst.Rows("SELECT IDTipoDato, Dato, idTraduzione FROM tblTipoDato WHERE IDTipoDato < @p0 ORDER BY 1", 55));
		}

		[Fact]
		public void Fase4_InsertsMissingUnits()
		{
			Assert.Equal(new[] { "1|V", "2|A" }, _inst.Rows("SELECT * FROM tblTipoUnitaMisura ORDER BY 1"));
		}

		[Fact]
		public void Fase5_InsertsMissingTestTypesAbove99()
		{
			// Row 111 is left out here for the same reason; Fase12_WritesTestSessionAndObdMatrix
			// checks it.
			Assert.Equal(new[] { "10|Prova base|0|0|101", "100|Prova locale|1|1|101", "101|Prova freni|3|1|130" },
				_inst.Rows("SELECT IDTipoProva, Descrizione, tp_gruppo, tp_tipo, IDTraduzione FROM tblTipoProva WHERE IDTipoProva <> @p0 ORDER BY 1", 111));
		}

		[Fact]
		public void Fase6_InsertsMissingItalianTranslationsAbove111()
		{
			// DataIns IS NULL comes back as SQLite's 0 or 1, so the last field shows whether a
			// date was written.
			Assert.Equal(new[] { "101|1040|Numero|SETUP|0", "120|1040|Locale|SETUP|0", "130|1040|Prova freni|SEDE|1" },
				_inst.Rows("SELECT IDTraduzione, LCID, Descrizione, OperatoreIns, DataIns IS NULL FROM tblTraduzioni WHERE IDTraduzione < @p0 ORDER BY 1, 2", 159));
		}

		[Fact]
		public void Fase7_CreatesInfoDBWithVersions()
		{
			// The last field is 1 only if the stored time is later than ten minutes before now,
			// local time on both sides.
			Assert.Equal(new[] { "2100|2100|1" },
				_inst.Rows("SELECT VersioneNativa, VersioneAttuale, dataAggiornamento > datetime('now', 'localtime', '-10 minutes') FROM infoDB"));
		}

		[Fact]
		public void Fase8_LinksVehiclesMatchingOnAllSevenFields()
		{
			// The empty last field of EF456GH is a NULL or empty Pathid: that vehicle got no path.
			Assert.Equal(new[] { "AB123CD|PUNTO 1.2 8V|p-188", "EF456GH|vecchia|" },
				_inst.Rows("SELECT Targa, VarianteVeicolo, Pathid FROM tblVeicoli ORDER BY Targa"));
		}

		[Fact]
		public void Fase9_AddsLanguageColumnsAndCopiesCountryNames()
		{
			Assert.Equal(new[] { "29" }, _inst.Rows("SELECT COUNT(*) FROM pragma_table_info('tblNazioni')"));
			// Row 2 has no name in any of the four language columns, so all four show empty.
			Assert.Equal(new[] { "1|Italien|Italia|İtalya|", "2||||" },
				_inst.Rows("SELECT IDNazione, [de-DE], [it-IT], [tr-TR], [sr-Latn] FROM tblNazioni ORDER BY 1"));
		}

		[Fact]
		public void Fase12_WritesTestSessionAndObdMatrix()
		{
			Assert.Equal(new[] { "55|Sessione di Test|159" }, _inst.Rows("SELECT * FROM tblTipoDato WHERE IDTipoDato = @p0", 55));
			Assert.Equal(new[] { "159|1040|Sessione di Test|tblTipoDato", "159|2057|Test's Session|", "160|1040|Prove di OBD Matrix|", "160|2057|OBD Matrix Test|" },
				_inst.Rows("SELECT IDTraduzione, LCID, Descrizione, TabellaMaster FROM tblTraduzioni WHERE IDTraduzione >= @p0 AND OperatoreIns = @p1 ORDER BY 1, 2", 159, "AGGIORNAMENTO AUTOMATICO"));
			// DataIns is parsed day first under en-GB and must fall within the ten minutes before
			// the assert.
			foreach (string _dataIns in _inst.Rows("SELECT DataIns FROM tblTraduzioni WHERE IDTraduzione >= @p0", 159))
				Assert.InRange(DateTime.Parse(_dataIns, new CultureInfo("en-GB")), DateTime.Now.AddMinutes(-10), DateTime.Now);
			Assert.Equal(new[] { "111|Prove di OBD Matrix|AUTO|0|AUTO|0|1|160" }, _inst.Rows("SELECT * FROM tblTipoProva WHERE IDTipoProva = @p0", 111));
		}

		[Fact]
		public void Fase13_CreatesTblParametri()
		{
			Assert.Equal(new[] { "Versione", "Categoria", "Operatore" }, _inst.Rows("SELECT name FROM pragma_table_info('TBL_Parametri')"));
		}

		[Fact]
		public void Fase14_AddsOperatoreToTblInterventi()
		{
			Assert.Contains("Operatore", _inst.Rows("SELECT name FROM pragma_table_info('tblInterventi')"));
		}
	}
}
