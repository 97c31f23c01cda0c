/*
 * Upgrades a client manager Access database in place, using a second database file in the same
 * folder as the source of reference data. Main takes the base folder from the first argument, can
 * back up the main file, and opens one connection to each file. It then runs numbered phases in a
 * fixed order: it sets culture names on tblLCID, adds missing columns, tables and views, copies
 * rows that the main file lacks, and writes fixed test-session records. The _Build string is set
 * at each phase so the single outer handler can report where the run stopped. UpdateCode runs one
 * tblLCID update, and CreateCommand binds positional parameters for most of the copy queries.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;

namespace UpdateDBClientManager
{
	/// <summary>
	/// Summary description for frmUpdDBCLM.
	/// </summary>
	public class frmUpdDBCLM : System.Windows.Forms.Form
	{
		/// <summary>
		/// Appended to both connection strings. Persist Security Info=False keeps ADO.NET from
		/// returning the password through ConnectionString once the connection is open.
		/// </summary>
		private const string DatabasePasswordSuffix = " Password=YOUR_DB_PASSWORD;Persist Security Info=False;";
		/// <summary>
		/// Designer container. InitializeComponent never assigns it, so it stays null and Dispose
		/// skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Only runs the designer setup. Main does not create this form and does all the work
		/// itself, showing nothing but message boxes.
		/// </summary>
		public frmUpdDBCLM()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Managed components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 110);
			this.Name = "frmUpdDBCLM";
			this.Text = "Aggiorna DB client manager";
			this.Load += new System.EventHandler(this.frmUpdDBCLM_Load);

		}
		#endregion

		/// <summary>
		/// Empty handler. The form is never shown by Main, so nothing depends on it.
		/// </summary>
		private void frmUpdDBCLM_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Windows Forms expects a single-threaded apartment for UI calls such as the
		/// MessageBox.Show calls used throughout Main.
		/// </summary>
		[STAThread]
		private static void Main(string[] arg)
		{
            // LCID 2057 is the same code Main maps to en-GB below. It fixes the format of
            // DateTime.Now.ToString() in phase 12, whose text goes straight into SQL literals.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(2057);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(2057);
            // Filled only in phase 8 with the tblVeicoli rows, so Tables[0] there is the "tbls"
            // table.
            DataSet _ds = new DataSet();
			OleDbDataReader _readerOleDb = null;
			string _Build = "";
			string _DBfile = "";
			string _BCK_file = "";
			string _CMPath = "";
			string _BCK_path = "";
			try
			{
				// A missing argument throws IndexOutOfRangeException here. That exception, or a
				// failure in Path.Combine or CreateDirectory, goes to the catch, which shows a
				// message and ends the program before any file is touched.
				_CMPath = Path.Combine(arg[0], "clientmanager");
				_DBfile = Path.Combine(_CMPath, "basedati.mdb");
				_BCK_path = Path.Combine(arg[0], @"clientmanager\MDB_Back\");
				if (!Directory.Exists(_BCK_path)) Directory.CreateDirectory(_BCK_path);
				_BCK_file = _BCK_path + "basedati.mdb";
			}
			catch
			{
				MessageBox.Show(" - Attenzione : errore nel parametro di esecuzione");
				return;
			}
			
			// A missing database only produces a message. No connection is opened and Main
			// returns.
			if (!File.Exists(_DBfile))
			{
				MessageBox.Show("Database non trovato - aggiornamento non riuscito");			
			}
			else
			{
				// Runs before any connection is opened, so the copy holds the state from before
				// the update. The true argument overwrites the backup left by an earlier run.
				if (System.Configuration.ConfigurationSettings.AppSettings["EseguiBck"].ToString() == "1") File.Copy(_DBfile, _BCK_file, true);

				// Both files sit in the same clientmanager folder. basedati_aggiornamenti.mdb only
				// supplies reference rows, while basedati.mdb receives every change.
				string _ConnectionString = "Data Source=" + Path.Combine(_CMPath, "basedati.mdb");
				_ConnectionString += ";Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database";
				String _ConnectionStringNew = "Data Source=" + Path.Combine(_CMPath, "basedati_aggiornamenti.mdb");
				_ConnectionStringNew += ";Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database";
				// DatabasePasswordSuffix begins with " Password=". It completes the trailing "Jet
				// OLEDB:Database" key into "Jet OLEDB:Database Password=..." for both files, so it
				// must stay the last piece appended.
				_ConnectionString += DatabasePasswordSuffix;
				_ConnectionStringNew += DatabasePasswordSuffix;
				OleDbConnection connMAIN = new OleDbConnection(_ConnectionString);
				OleDbConnection connNew = new OleDbConnection(_ConnectionStringNew);
				OleDbConnection connUpd = null;
				OleDbConnection connProva = null;
				try
				{
					
					connMAIN.Open();
					connNew.Open();

                    ///////////////////////////////////////////////////////////////////////////////
                    // Check CultureInfo for all real languages
                    _Build = "Fase 0 Aggiornamento LCID";
                    // Collects, one per line, the LCIDs that UpdateCode could not set, either
                    // because no tblLCID row matched or because the update failed. A failure never
                    // stops the later phases.
                    string strMancanti = "";
                    UpdateCode(ref strMancanti, "1031", "de-DE", ref connMAIN);
                    UpdateCode(ref strMancanti, "2057", "en-GB", ref connMAIN);
                    UpdateCode(ref strMancanti, "1034", "es-ES", ref connMAIN);       // spagnolo ES
                    // LCIDs 1034 and 3082 both get es-ES, so two tblLCID rows can end up with the
                    // same culture name.
                    UpdateCode(ref strMancanti, "3082", "es-ES", ref connMAIN);       // spagnolo LATAM
                    UpdateCode(ref strMancanti, "2070", "pt-PT", ref connMAIN);
                    UpdateCode(ref strMancanti, "1036", "fr-FR", ref connMAIN);
                    UpdateCode(ref strMancanti, "1040", "it-IT", ref connMAIN);
                    UpdateCode(ref strMancanti, "14337", "ar-AE", ref connMAIN);
                    UpdateCode(ref strMancanti, "1026", "bg-BG", ref connMAIN);
                    UpdateCode(ref strMancanti, "1029", "cs-CZ", ref connMAIN);
                    UpdateCode(ref strMancanti, "1050", "hr-HR", ref connMAIN);       // in GS9 diventa sr-Latn ma non è rilevante
                    UpdateCode(ref strMancanti, "1030", "da-DK", ref connMAIN);
                    UpdateCode(ref strMancanti, "1035", "fi-FI", ref connMAIN);
                    UpdateCode(ref strMancanti, "1032", "el-GR", ref connMAIN);
                    UpdateCode(ref strMancanti, "1037", "he-IL", ref connMAIN);
                    UpdateCode(ref strMancanti, "1063", "lt-LT", ref connMAIN);
                    UpdateCode(ref strMancanti, "1044", "nb-NO", ref connMAIN);
                    UpdateCode(ref strMancanti, "1043", "nl-NL", ref connMAIN);
                    UpdateCode(ref strMancanti, "1045", "pl-PL", ref connMAIN);
                    UpdateCode(ref strMancanti, "1048", "ro-RO", ref connMAIN);
                    UpdateCode(ref strMancanti, "1049", "ru-RU", ref connMAIN);
                    UpdateCode(ref strMancanti, "1051", "sk-SK", ref connMAIN);
                    UpdateCode(ref strMancanti, "1060", "sl-SI", ref connMAIN);
                    UpdateCode(ref strMancanti, "1053", "sv-SE", ref connMAIN);
                    UpdateCode(ref strMancanti, "1055", "tr-TR", ref connMAIN);
                    UpdateCode(ref strMancanti, "1038", "hu-HU", ref connMAIN);
                    UpdateCode(ref strMancanti, "1065", "fa-IR", ref connMAIN);
                    UpdateCode(ref strMancanti, "1041", "ja-JP", ref connMAIN);
                    UpdateCode(ref strMancanti, "1046", "pt-BR", ref connMAIN);       // Brasiliano
                    UpdateCode(ref strMancanti, "1066", "vi-VN", ref connMAIN);
                    UpdateCode(ref strMancanti, "2052", "zh-CN", ref connMAIN);
                    UpdateCode(ref strMancanti, "1042", "ko-KR", ref connMAIN);

                    ///////////////////////////////////////////////////////////////////////////////

                    _Build = "Fase 1";
					/*
					 * NEW FEATURES: 2009/01/07
					 * 1) field idTraduzione in tblTipoDato
					 * 2) view qryTipoDato
					 *
					 * OPTIMIZATION BUFFER OVERFLOW : 2009/01/07
					 * 1) column size of tblTraduzioni.Descrizione, tblDati.Valore and tblDati.DatoTesto set to 200
					 * */
					
					OleDbCommand _myCmd = new OleDbCommand("", connMAIN);
					// Phase 1 uses the select as a probe. Any exception is taken to mean that
					// idTraduzione is missing, so the column and the qryTipoDato view are created
					// only on a run that does not find it.
					Boolean _bExc = false;
					try
					{
						_myCmd.CommandText = " select idTraduzione from tblTipoDato";
						_myCmd.ExecuteNonQuery();
					}
					catch
					{
						_bExc = true;
					}
					if (_bExc)
					{
						_myCmd.CommandText = "alter table tblTipoDato add idTraduzione int";
						_myCmd.ExecuteNonQuery();
						_myCmd.CommandText = " create view qryTipoDato as "+ 
							" SELECT tblTipoDato.IDTipoDato, tblTraduzioni.LCID, tblTraduzioni.Descrizione AS Dato " + 
							" FROM tblTipoDato INNER JOIN tblTraduzioni" +
							" ON tblTipoDato.idTraduzione = tblTraduzioni.IDTraduzione ";
						_myCmd.ExecuteNonQuery();
					}
					_Build = "Fase 2";
					// These three ALTERs run on every run, with no probe, setting the columns to
					// 200 characters. Any failure here aborts all later phases through the outer
					// catch, which reports "Fase 2".
					_myCmd.CommandText = "alter table tblTraduzioni alter column Descrizione text (200)";
					_myCmd.ExecuteNonQuery();
					_myCmd.CommandText = "alter table tblDati alter column Valore text (200)";
					_myCmd.ExecuteNonQuery();
					_myCmd.CommandText = "alter table tblDati alter column DatoTesto text (200)";
					_myCmd.ExecuteNonQuery();

					// _cmdNew is reused for phases 3 to 9 by changing CommandText. Each reader is
					// closed before the text changes.
					OleDbCommand _cmdNew = new OleDbCommand("Select * from tbltipoDato", connNew);
					OleDbDataReader _readerOleNew = _cmdNew.ExecuteReader();
					_Build = "Fase 3";
					Object _objCount =null;
					while (_readerOleNew.Read())
					{
						if (Convert.ToInt32(_readerOleNew[0].ToString()) > 20)
						{
							_objCount = CreateCommand(" SELECT tblTipoDato.IDTipoDato " + 
								" FROM tblTipoDato " + 
								" WHERE tblTipoDato.IDTipoDato = ?", connMAIN, _readerOleNew[0]).ExecuteScalar();
							// ExecuteScalar returns null when the lookup finds no row, and that
							// null is the only signal used to insert.
							if (_objCount == null)
							{
								CreateCommand(" insert into tblTipoDato (IDTipoDato,Dato) values (?,?)", connMAIN,
									_readerOleNew[0], _readerOleNew["Dato"].ToString()).ExecuteNonQuery();
							}
							else
							{
								_objCount = null;
							}
						}
						// Parameter order must follow the two '?' marks: first the translation ID,
						// then the type ID. If no main row has that ID, the update changes
						// nothing.
						CreateCommand("Update tblTipoDato set idtraduzione = ?" + 
							" WHERE tblTipoDato.IDTipoDato = ?", connMAIN, _readerOleNew["idtraduzione"], _readerOleNew[0]).ExecuteNonQuery();
					}
					_readerOleNew.Close();
					
					_Build = "Fase 4";
					_objCount =null;
					// Phase 4 copies every unit of measure whose ID is missing from the main file.
					// Existing rows are left unchanged.
					_cmdNew.CommandText = "SELECT * FROM tblTipoUnitaMisura";
					_readerOleNew = _cmdNew.ExecuteReader();
					while (_readerOleNew.Read())
					{
						_objCount = CreateCommand(" SELECT IDTipoUnitaMisura " + 
							" FROM tblTipoUnitaMisura " + 
							" WHERE IDTipoUnitaMisura = ?", connMAIN, _readerOleNew["IDTipoUnitaMisura"]).ExecuteScalar();
						if (_objCount == null)
						{
							CreateCommand(" insert into tblTipoUnitaMisura (IDTipoUnitaMisura,UnitaMisura) values (?,?)", connMAIN,
								_readerOleNew["IDTipoUnitaMisura"], _readerOleNew["UnitaMisura"].ToString()).ExecuteNonQuery();
						}
						else
						{
							_objCount = null;
						}
					}
					_readerOleNew.Close();
					
					_Build = "Fase 5";
					_objCount =null;
					// Phase 5 copies only test types with IDs above 99 that the main file lacks.
					// It passes the source values as they are, so database nulls are kept as
					// DBNull.
					_cmdNew.CommandText = "SELECT * FROM tblTipoProva where IDTipoProva > 99";
					_readerOleNew = _cmdNew.ExecuteReader();
					while (_readerOleNew.Read())
					{
						_objCount = CreateCommand(" SELECT IDTipoProva " + 
							" FROM tblTipoProva " + 
							" WHERE IDTipoProva = ?", connMAIN, _readerOleNew["IDTipoProva"]).ExecuteScalar();
						if (_objCount == null)
						{
							CreateCommand(" insert into tblTipoProva (IDTipoProva,Descrizione,tp_gruppo,tp_tipo,IDTraduzione) " +
								" values (?,?,?,?,? )", connMAIN,
								_readerOleNew["IDTipoProva"], _readerOleNew["Descrizione"].ToString(),
								_readerOleNew["tp_gruppo"], 
								_readerOleNew["tp_tipo"], 
								_readerOleNew["IDTraduzione"]).ExecuteNonQuery();
						}
						else
						{
							_objCount = null;
						}
					}
					_readerOleNew.Close();
					_Build = "Fase 6";
					_objCount =null;
					_cmdNew.CommandText = " SELECT tblTraduzioni.IDTraduzione, tblTraduzioni.LCID, tblTraduzioni.Descrizione, " +
						" tblTraduzioni.DataIns, tblTraduzioni.OperatoreIns, tblTraduzioni.TabellaMaster " +
						" FROM tblTraduzioni " +
						" WHERE (((tblTraduzioni.IDTraduzione)>111) AND ((tblTraduzioni.LCID)=1040)) ";
					_readerOleNew = _cmdNew.ExecuteReader();
					while (_readerOleNew.Read())
					{
						_objCount = CreateCommand(" SELECT IDTraduzione " + 
							" FROM tblTraduzioni " + 
							" WHERE IDTraduzione = ?", connMAIN, _readerOleNew["IDTraduzione"]).ExecuteScalar();
						if (_objCount == null)
						{
							// DataIns is not copied. OperatoreIns and TabellaMaster pass through
							// ToString(), so source nulls arrive as empty strings.
							CreateCommand(" insert into tblTraduzioni (IDTraduzione,LCID,Descrizione,OperatoreIns,TabellaMaster) " +
								" values (?,?,?,?,? )", connMAIN,
								_readerOleNew["IDTraduzione"], 
								_readerOleNew["LCID"], _readerOleNew["Descrizione"].ToString(), 
								_readerOleNew["OperatoreIns"].ToString(), 
								_readerOleNew["TabellaMaster"].ToString()).ExecuteNonQuery();
						}
						else
						{
							_objCount = null;
						}
					}
					_readerOleNew.Close();
					_Build = "Fase 7";
					string _strVersione = "";
					// _bExc is reused. From here on it records whether infoDB was missing, and
					// phase 8 depends on that value.
					_bExc = false;
					try
					{
						_myCmd.CommandText = " select * from infoDB";
						_myCmd.ExecuteNonQuery();
					}
					catch
					{
						_bExc = true;
					}
					if (_bExc)
					{
						try
						{
							// Creates infoDB with one row whose VersioneNativa is 2100. An error
							// is shown, and _bExc stays true, so phase 8 still runs.
							_myCmd.CommandText = "CREATE TABLE infoDB( VersioneNativa INT " + 
								",VersioneAttuale INT, dataAggiornamento DATETIME, myNote TEXT(200) )";
							_myCmd.ExecuteNonQuery();
							_myCmd.CommandText = "insert into infoDB (VersioneNativa) values(2100) ";
							_myCmd.ExecuteNonQuery();
						}
						catch (Exception e)
						{
							MessageBox.Show(e.Message);
						}
					}
					try{
						String _gs9VersionApp = System.Configuration.ConfigurationSettings.AppSettings["Versione"].ToString();
						// Updates every infoDB row with the version from the Versione app setting
						// and the current time. If infoDB exists but is empty, nothing is written.
						// Any error, including a missing setting, is only shown.
						CreateCommand("update infoDB set VersioneAttuale = ?, dataAggiornamento= Now() ", connMAIN, _gs9VersionApp).ExecuteNonQuery();
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message);
					}
					/* 
					valorizza campi aggiuntivi su tblVeicoli [VarianteVeicolo, Pathid]
					*/
					_Build = "Fase 8";
					// Runs only when infoDB was missing at the start of this run. After that, the
					// table created above makes later runs skip the vehicle pass.
					if (_bExc)
					{
						_readerOleDb = null;
						// Clears every Pathid first, so vehicles with no match in tblNewAuto end
						// up with an empty Pathid.
						_myCmd.CommandText = " update tblVeicoli set Pathid = ''";
						_myCmd.ExecuteNonQuery();
						string _strCmdOleDb = " SELECT Targa, VarianteVeicolo, Categoria, Marca, Modello, " +                                        
							" Motorizzazione,CodiceMotore,Silhouette, Periodo,Pathid " +
							" FROM tblVeicoli";
						// Vehicles are loaded into the DataSet so that connMAIN is free to run one
						// update per vehicle while a reader on connNew is open.
						OleDbDataAdapter _oledbAdapter = new OleDbDataAdapter(_strCmdOleDb,connMAIN);
						_oledbAdapter.Fill(_ds,"tbls");
						foreach(DataRow _dsRow in _ds.Tables[0].Rows) 
						{
							// Matches on seven fields, comparing each as a string. CodiceMotore is
							// matched against codice_motore, and Silhouette against linea.
							_readerOleDb = CreateCommand(" SELECT ids, variante " + 
									" FROM tblNewAuto " +
									" WHERE  categoria = ?" +
									" and marca = ?" + 
									" and modello = ?" + 
									" and motore = ?" +
									" and codice_motore = ?" +
									" and linea = ?" +					
									" and periodo = ?", connNew,
									_dsRow["Categoria"].ToString(),
									_dsRow["Marca"].ToString(),
									_dsRow["Modello"].ToString(),
									_dsRow["Motorizzazione"].ToString(),
									_dsRow["CodiceMotore"].ToString(),
									_dsRow["Silhouette"].ToString(),
									_dsRow["Periodo"].ToString()).ExecuteReader();
							// When several tblNewAuto rows match, each one updates the same Targa,
							// so the last row read decides VarianteVeicolo and Pathid.
							while (_readerOleDb.Read())
							{
								CreateCommand(" update tblVeicoli set " +
									"  VarianteVeicolo = ?" +
									", Pathid = ?" +
									" where  Targa = ?", connMAIN,
									_readerOleDb["variante"].ToString(),
									_readerOleDb["ids"].ToString(),
									_dsRow["Targa"].ToString()).ExecuteNonQuery();
							}
							// Closed for each vehicle before the next lookup reuses connNew.
							_readerOleDb.Close();
						}
					}
					_Build = "Fase 9";

					try
					{
						// Probe for the language columns of tblNazioni. Any failure is taken as
						// absence, and all 27 columns are added together, so a table with only
						// some of them makes the ALTER fail and aborts with "Fase 9".
						_myCmd.CommandText = "SELECT tblNazioni.[ar-AE]FROM tblNazioni;";
						_myCmd.ExecuteNonQuery();
					}
					catch
					{
						_myCmd.CommandText = " ALTER TABLE [tblNazioni] ADD " +
							"   [ar-AE] text (200), " + 
							"   [bg-BG] text (200), " +
							"   [cs-CZ] text (200), " +
							"   [da-DK] text (200), " + 
							"   [de-DE] text (200), " +
							"   [el-GR] text (200), " +
							"   [en-GB] text (200), " +
							"   [es-ES] text (200), " +
							"   [fa-IR] text (200), " +
							"   [fi-FI] text (200), " +
							"   [fr-FR] text (200), " +
							"   [he-IL] text (200), " +
							"   [hr-HR] text (200), " +
							"   [hu-HU] text (200), " +
							"   [ja-JP] text (200), " +
							"   [it-IT] text (200), " +
							"   [lt-LT] text (200), " +							
							"   [nl-NL] text (200), " +
							"   [pl-PL] text (200), " +
							"   [pt-PT] text (200), " +
							"   [ro-RO] text (200), " +
							"   [ru-RU] text (200), " +
							"   [sr-Latn] text (200), " + 
							"   [sk-SK] text (200), " +
							"   [sl-SI] text (200), " +
							"   [sv-SE] text (200), " +
							"   [tr-TR] text (200) ";
						_myCmd.ExecuteNonQuery();
						// Set only when the columns were added. A run that already has them
						// reports later errors as "Fase 9".
						_Build = "Fase 11";
					}					
					_objCount =null;
					// Every source nation row is read, but only rows whose IDNazione exists in the
					// main file are updated. Nothing is inserted.
					_cmdNew.CommandText = "SELECT * FROM tblNazioni ";
					_readerOleNew = _cmdNew.ExecuteReader();
					_myCmd.CommandText = " UPDATE [tblNazioni] SET " 
						+ "   [ar-AE] = ?," 
						+ "   [bg-BG] = ?," 
						+ "   [cs-CZ] = ?," 
						+ "   [da-DK] = ?," 
						+ "   [de-DE] = ?," 
						+ "   [el-GR] = ?," 
						+ "   [en-GB] = ?," 
						+ "   [es-ES] = ?," 
						+ "   [fa-IR] = ?," 
						+ "   [fi-FI] = ?," 
						+ "   [fr-FR] = ?," 
						+ "   [he-IL] = ?," 
						+ "   [hr-HR] = ?," 
						+ "   [hu-HU] = ?," 
						+ "   [ja-JP] = ?," 
						+ "   [it-IT] = ?," 
						+ "   [lt-LT] = ?," 
						+ "   [nl-NL] = ?," 
						+ "   [pl-PL] = ?," 
						+ "   [pt-PT] = ?," 
						+ "   [ro-RO] = ?," 
						+ "   [ru-RU] = ?," 
						+ "   [sr-Latn] = ?," 
						+ "   [sk-SK] = ?," 
						+ "   [sl-SI] = ?," 
						+ "   [sv-SE] = ?," 
						+ "   [tr-TR] = ?" 
						+ "   WHERE IDNazione = ? ";
					// OleDb binds the '?' marks by position, so these 28 parameters must stay in
					// the same order as the SET list: 27 texts of up to 200 characters, then the
					// IDNazione key.
					_myCmd.Parameters.Add("@P1", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P2", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P3", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P4", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P5", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P6", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P7", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P8", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P9", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P10", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P11", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P12", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P13", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P14", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P15", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P16", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P17", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P18", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P19", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P20", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P21", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P22", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P23", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P24", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P25", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P26", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P27", OleDbType.VarChar, 200);
					_myCmd.Parameters.Add("@P28", OleDbType.Integer, 4);
					while (_readerOleNew.Read())
					{
						// ToString() turns a database null into an empty string, so missing
						// translations are stored as empty text, not null.
						_myCmd.Parameters[0].Value = _readerOleNew["ar-AE"].ToString();
						_myCmd.Parameters[1].Value = _readerOleNew["bg-BG"].ToString();
						_myCmd.Parameters[2].Value = _readerOleNew["cs-CZ"].ToString();
						_myCmd.Parameters[3].Value = _readerOleNew["da-DK"].ToString();
						_myCmd.Parameters[4].Value = _readerOleNew["de-DE"].ToString();
						_myCmd.Parameters[5].Value = _readerOleNew["el-GR"].ToString();
						_myCmd.Parameters[6].Value = _readerOleNew["en-GB"].ToString();
						_myCmd.Parameters[7].Value = _readerOleNew["es-ES"].ToString();
						_myCmd.Parameters[8].Value = _readerOleNew["fa-IR"].ToString();
						_myCmd.Parameters[9].Value = _readerOleNew["fi-FI"].ToString();
						_myCmd.Parameters[10].Value = _readerOleNew["fr-FR"].ToString();
						_myCmd.Parameters[11].Value = _readerOleNew["he-IL"].ToString();
						_myCmd.Parameters[12].Value = _readerOleNew["hr-HR"].ToString();
						_myCmd.Parameters[13].Value = _readerOleNew["hu-HU"].ToString();
						_myCmd.Parameters[14].Value = _readerOleNew["ja-JP"].ToString();
						_myCmd.Parameters[15].Value = _readerOleNew["it-IT"].ToString();
						_myCmd.Parameters[16].Value = _readerOleNew["lt-LT"].ToString();
						_myCmd.Parameters[17].Value = _readerOleNew["nl-NL"].ToString();
						_myCmd.Parameters[18].Value = _readerOleNew["pl-PL"].ToString();
						_myCmd.Parameters[19].Value = _readerOleNew["pt-PT"].ToString();
						_myCmd.Parameters[20].Value = _readerOleNew["ro-RO"].ToString();
						_myCmd.Parameters[21].Value = _readerOleNew["ru-RU"].ToString();
						_myCmd.Parameters[22].Value = _readerOleNew["sr-Latn"].ToString();
						_myCmd.Parameters[23].Value = _readerOleNew["sk-SK"].ToString();
						_myCmd.Parameters[24].Value = _readerOleNew["sl-SI"].ToString();
						_myCmd.Parameters[25].Value = _readerOleNew["sv-SE"].ToString();
						_myCmd.Parameters[26].Value = _readerOleNew["tr-TR"].ToString();
						_myCmd.Parameters[27].Value = Convert.ToInt32(_readerOleNew["IDNazione"]);
						_myCmd.ExecuteNonQuery();
					}
					_readerOleNew.Close();

					// test session data type (55) and its translations (159, 160)
					_Build = "12.00";
					// Phase 12 works on separate new connections to the main file, each closed
					// inline once its step is done.
					connUpd = new OleDbConnection(_ConnectionString);
					connUpd.Open();
					OleDbCommand cmdUpd = new OleDbCommand();
					cmdUpd.Connection = connUpd;
					cmdUpd.CommandText = "SELECT tblTipoDato.IDTipoDato, tblTipoDato.Dato, tblTipoDato.idTraduzione, * FROM tblTipoDato WHERE (((tblTipoDato.IDTipoDato)=55));";
					OleDbDataReader readerUpd = cmdUpd.ExecuteReader();
					_Build = "12.01";
					Boolean _bFound = false;
					while (readerUpd.Read())
					{
						_bFound = true;
						break;
					}
					readerUpd.Close();
					if (_bFound)
					{
						cmdUpd.CommandText = "UPDATE tblTipoDato SET tblTipoDato.Dato = 'Sessione di Test', tblTipoDato.idTraduzione = 159 WHERE (((tblTipoDato.IDTipoDato)=55));";
						cmdUpd.ExecuteNonQuery();
						_Build = "12.02";
					}
					else
					{
						cmdUpd.CommandText = "INSERT INTO tblTipoDato ( IDTipoDato, Dato, idTraduzione ) VALUES ('55','Sessione di Test',159)";
						cmdUpd.ExecuteNonQuery();
					}
					_Build = "12.03";
					connUpd.Close();
					// Uses a fresh connection for the translation checks.
					connUpd = new OleDbConnection(_ConnectionString);
					connUpd.Open();
					cmdUpd = new OleDbCommand();
					cmdUpd.Connection = connUpd;
					_bFound = false;
					Boolean _bIT159 = false;
					Boolean _bEN159 = false;
					Boolean _bIT160 = false;
					Boolean _bEN160 = false;
					_Build = "12.04";
					// A single timestamp, taken once and formatted by the en-GB culture set at
					// startup, is written into all four translation rows as a quoted SQL literal.
					string _strNow = DateTime.Now.ToString();
					cmdUpd.CommandText = "SELECT tblTraduzioni.IDTraduzione, tblTraduzioni.LCID, * FROM tblTraduzioni WHERE (((tblTraduzioni.IDTraduzione)=159) AND ((tblTraduzioni.LCID)=1040));";
					readerUpd = cmdUpd.ExecuteReader();
					_Build = "12.05";
					while (readerUpd.Read())
					{
						_bFound = true;
						break;
					}
					if (_bFound)
					{
						readerUpd.Close();
						cmdUpd.CommandText = "UPDATE tblTraduzioni SET tblTraduzioni.Descrizione = 'Sessione di Test',tblTraduzioni.DataIns = '" + _strNow + "', tblTraduzioni.OperatoreIns = 'AGGIORNAMENTO AUTOMATICO' WHERE (((tblTraduzioni.IDTraduzione)=159) AND ((tblTraduzioni.LCID)=1040));";
						cmdUpd.ExecuteNonQuery();
						_Build = "12.06";
						_bIT159 = true;
					}
					readerUpd.Close();
					_bFound = false;
					cmdUpd.CommandText = "SELECT tblTraduzioni.IDTraduzione, tblTraduzioni.LCID, * FROM tblTraduzioni WHERE (((tblTraduzioni.IDTraduzione)=159) AND ((tblTraduzioni.LCID)=2057));";
					readerUpd = cmdUpd.ExecuteReader();
					_Build = "12.07";
					while (readerUpd.Read())
					{
						_bFound = true;
						break;
					}
					if (_bFound)
					{
						readerUpd.Close();
						// The doubled apostrophe escapes the quote inside the SQL literal, so the
						// stored text is "Test's Session".
						cmdUpd.CommandText = "UPDATE tblTraduzioni SET tblTraduzioni.Descrizione = 'Test''s Session',tblTraduzioni.DataIns = '" + _strNow + "', tblTraduzioni.OperatoreIns = 'AGGIORNAMENTO AUTOMATICO' WHERE (((tblTraduzioni.IDTraduzione)=159) AND ((tblTraduzioni.LCID)=2057));";
						cmdUpd.ExecuteNonQuery();
						_bEN159 = true;
					}
					readerUpd.Close();
					_Build = "12.08";
					_bFound = false;
					cmdUpd.CommandText = "SELECT tblTraduzioni.IDTraduzione, tblTraduzioni.LCID, * FROM tblTraduzioni WHERE (((tblTraduzioni.IDTraduzione)=160) AND ((tblTraduzioni.LCID)=1040));";
					readerUpd = cmdUpd.ExecuteReader();
					while (readerUpd.Read())
					{
						_bFound = true;
						break;
					}
					if (_bFound)
					{
						readerUpd.Close();
						cmdUpd.CommandText = "UPDATE tblTraduzioni SET tblTraduzioni.Descrizione = 'Prove di OBD Matrix',tblTraduzioni.DataIns = '" + _strNow + "', tblTraduzioni.OperatoreIns = 'AGGIORNAMENTO AUTOMATICO' WHERE (((tblTraduzioni.IDTraduzione)=160) AND ((tblTraduzioni.LCID)=1040));";
						cmdUpd.ExecuteNonQuery();
						_bIT160 = true;
					}
					readerUpd.Close();
					_Build = "12.09";
					_bFound = false;
					cmdUpd.CommandText = "SELECT tblTraduzioni.IDTraduzione, tblTraduzioni.LCID, * FROM tblTraduzioni WHERE (((tblTraduzioni.IDTraduzione)=160) AND ((tblTraduzioni.LCID)=2057));";
					readerUpd = cmdUpd.ExecuteReader();
					while (readerUpd.Read())
					{
						_bFound = true;
						break;
					}
					if (_bFound)
					{
						readerUpd.Close();
						cmdUpd.CommandText = "UPDATE tblTraduzioni SET tblTraduzioni.Descrizione = 'OBD Matrix Test',tblTraduzioni.DataIns = '" + _strNow + "', tblTraduzioni.OperatoreIns = 'AGGIORNAMENTO AUTOMATICO' WHERE (((tblTraduzioni.IDTraduzione)=160) AND ((tblTraduzioni.LCID)=2057));";
						cmdUpd.ExecuteNonQuery();
						_bEN160 = true;
					}
					readerUpd.Close();
					_Build = "12.10";
					// Inserts only the pairs that were not found. For example, if only 159/1040
					// exists, that row is updated and the other three are inserted.
					if (!_bIT159)
					{
						cmdUpd.CommandText = "INSERT INTO tblTraduzioni ( IDTraduzione, LCID,Descrizione,DataIns,OperatoreIns,TabellaMaster ) VALUES (159,1040,'Sessione di Test','" + _strNow + "','AGGIORNAMENTO AUTOMATICO','')";
						cmdUpd.ExecuteNonQuery();
					}
					if (!_bEN159)
					{
						cmdUpd.CommandText = "INSERT INTO tblTraduzioni ( IDTraduzione, LCID,Descrizione,DataIns,OperatoreIns,TabellaMaster ) VALUES (159,2057,'Test''s Session','" + _strNow + "','AGGIORNAMENTO AUTOMATICO','')";
						cmdUpd.ExecuteNonQuery();
					}
					if (!_bIT160)
					{
						cmdUpd.CommandText = "INSERT INTO tblTraduzioni ( IDTraduzione, LCID,Descrizione,DataIns,OperatoreIns,TabellaMaster ) VALUES (160,1040,'Prove di OBD Matrix','" + _strNow + "','AGGIORNAMENTO AUTOMATICO','')";
						cmdUpd.ExecuteNonQuery();
					}
					if (!_bEN160)
					{
						cmdUpd.CommandText = "INSERT INTO tblTraduzioni ( IDTraduzione, LCID,Descrizione,DataIns,OperatoreIns,TabellaMaster ) VALUES (160,2057,'OBD Matrix Test','" + _strNow + "','AGGIORNAMENTO AUTOMATICO','')";
						cmdUpd.ExecuteNonQuery();
					}
					connUpd.Close();

					// OBD Matrix test type (111)
					_Build = "12.11";
					connProva = new OleDbConnection(_ConnectionString);
					OleDbCommand cmdProva = new OleDbCommand();
					connProva.Open();
					cmdProva.Connection = connProva;
					// Looks for an existing OBD Matrix test type by description, group 0, type 1
					// and translation 160, not by its ID.
					cmdProva.CommandText = "SELECT tblTipoProva.IDTipoProva, tblTipoProva.Descrizione, tblTipoProva.Template, tblTipoProva.tp_icona, tblTipoProva.tp_exe, tblTipoProva.tp_gruppo, tblTipoProva.tp_tipo, tblTipoProva.IDTraduzione, * FROM tblTipoProva WHERE (((tblTipoProva.Descrizione)='Prove di OBD Matrix') AND ((tblTipoProva.tp_gruppo)=0) AND ((tblTipoProva.tp_tipo)=1) AND ((tblTipoProva.IDTraduzione)=160));";
					readerUpd = cmdProva.ExecuteReader();
					Boolean _bProva = false;
					while (readerUpd.Read())
					{
						_bProva = true;
						break;
					}
					readerUpd.Close();
					_Build = "12.12";
					if (_bProva)
					{
						cmdProva.CommandText = "DELETE tblTipoProva.IDTipoProva, tblTipoProva.Descrizione, tblTipoProva.Template, tblTipoProva.tp_icona, tblTipoProva.tp_exe, tblTipoProva.tp_gruppo, tblTipoProva.tp_tipo, tblTipoProva.IDTraduzione, * FROM tblTipoProva WHERE (((tblTipoProva.Descrizione)='Prove di OBD Matrix') AND ((tblTipoProva.tp_gruppo)=0) AND ((tblTipoProva.tp_tipo)=1) AND ((tblTipoProva.IDTraduzione)=160));";
						cmdProva.ExecuteNonQuery();
					}
					cmdProva.CommandText = "INSERT INTO tbltipoprova(idtipoprova,descrizione,template,tp_icona,tp_exe,tp_gruppo,tp_tipo,idtraduzione) VALUES (111,'Prove di OBD Matrix','AUTO',0,'AUTO',0,1,160);";
					cmdProva.ExecuteNonQuery();
					_Build = "12.13";
					connProva.Close();

					_Build = "Fase 13";
					OleDbConnection connParam = new OleDbConnection(_ConnectionString);
					OleDbCommand cmdParam = new OleDbCommand();
					connParam.Open();
					try
					{
						cmdParam.Connection = connParam;
						cmdParam.CommandText = "CREATE TABLE [TBL_Parametri] ([Versione] text(255),[Categoria] text(255),[Operatore] text(255));";
						cmdParam.ExecuteNonQuery();
					}
					catch (Exception)
					{
						connParam.Close();
					}
					connParam.Close();

					_Build = "Fase 14";
					connParam = new OleDbConnection(_ConnectionString);
					cmdParam = new OleDbCommand();
					connParam.Open();
					try
					{
						// The restriction array is catalog, schema, table and column, so this
						// returns one row per column of tblInterventi, and column 3 of each row is
						// the column name.
						DataTable _schema = connParam.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, "tblInterventi", null });
						List<string> _columns = new List<string>();
						foreach (DataRow _row in _schema.Rows)
							_columns.Add(_row[3].ToString());
						// Adds Operatore only when it is missing. If tblInterventi does not exist,
						// the list is empty, the ALTER fails, and the catch swallows the error.
						if (!_columns.Contains("Operatore"))
						{
							cmdParam.CommandText = "ALTER TABLE tblInterventi ADD Operatore TEXT(255)";
							cmdParam.Connection = connParam;
							cmdParam.ExecuteNonQuery();
						}
					}
					catch (Exception)
					{
						connParam.Close();
					}
					connParam.Close();
				}
				catch (DataException ex)
				{
					MessageBox.Show(_Build + " - " + ex.Message);
				}
				catch (Exception ex)
				{
					MessageBox.Show(_Build + " - " + ex.Message);
				}
				finally
				{
					// The Fase 12 connections are closed inline, and here too when a step fails
					// while one is open.
					if (connMAIN.State == ConnectionState.Open)
						connMAIN.Close();
					if (connNew.State == ConnectionState.Open)
						connNew.Close();
					if (connUpd != null && connUpd.State == ConnectionState.Open)
						connUpd.Close();
					if (connProva != null && connProva.State == ConnectionState.Open)
						connProva.Close();
			
				}

			}
		}

        ///////////////////////////////////////////////////////////////////////////////
        private static void UpdateCode(ref string codici, string LCID, string CultureInfo, ref OleDbConnection _conn)
		{
			// Never throws. Every failure is reported to the caller only by appending the LCID to
			// codici.
			try
			{
				// Main passes connMAIN already open, so this open only happens for a connection
				// that arrives closed.
				if (_conn.State == ConnectionState.Closed) _conn.Open();

				OleDbCommand _cmd = new OleDbCommand();
				_cmd.Connection = _conn;
				// For LCID "1031" and "de-DE" the text becomes UPDATE [tblLCID] SET
				// [tblLCID].CultureInfo = "de-DE" WHERE ((([tblLCID].LCID)=1031)). The LCID is
				// placed as a bare number and the culture name as a double-quoted literal.
				_cmd.CommandText = "UPDATE [tblLCID] SET [tblLCID].CultureInfo = \"" + CultureInfo + "\" WHERE ((([tblLCID].LCID)=" + LCID + "));";
                // Zero affected rows means no tblLCID row has this LCID, and it is recorded the
                // same way as a failed update.
                if (_cmd.ExecuteNonQuery() == 0) codici += LCID + "\r\n";
			}
			catch (Exception)
			{
				codici += LCID + "\r\n";
			}
		}

		// builds a command whose '?' placeholders are bound, in order, to the given values
		private static OleDbCommand CreateCommand(string sql, OleDbConnection conn, params object[] values)
		{
			OleDbCommand _cmd = new OleDbCommand(sql, conn);
			for (int i = 0; i < values.Length; i++)
				_cmd.Parameters.AddWithValue("@P" + (i + 1), values[i] ?? DBNull.Value);
			return _cmd;
		}
    }
}
