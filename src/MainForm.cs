/*
 * A Windows Forms window that loads a contact list from an Access database through OLE DB stored
 * procedures, shows it in a grid with a selection checkbox and a send button per row, and emails
 * each chosen contact through CDO. The constructor reads app settings and an INI file, builds the
 * shared static connection string, runs a usage-counter check, then loads the sender, the grid and
 * the company data. The property grid holds a MailModel whose values getPropertyGridValue copies
 * into fields, and CompileMail reads those fields for every message. Cell edits are written back
 * to the database through an SQL template taken from the settings.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace obveza
{
	public class MainForm: Form
	{
		/// <summary>
		/// Static fields are shared by every instance and by the static GetFieldValue and
		/// SetFieldValue, which reach the database only through connectionString and the two
		/// procedure names below.
		/// </summary>
		private static string appTitle = "";
		private static string appVersion = "";
		/// <summary>
		/// Header text of the last clicked column; TrovaInDataGrid uses it as the column to search.
		/// </summary>
		private static string columnSelected = "";
		private string pathInstall = "";
		private string pathDatabase = "";
		private static string connectionString = "";
		private string procGridName = "";

		/// <summary>
		/// Sender address with display name; its Address and MailFromPWD become the SMTP
		/// credentials in SendMail(MailMessage).
		/// </summary>
		private System.Net.Mail.MailAddress MailFromUID;
		private string MailFrom = "";
		private string MailFirma = "";
		private string MailFromPWD = "";
		private string allegato = "";
		private string cc = "";
		private string ccn = "";

		private PriorityToSend priorityToSend;
		/// <summary>
		/// Starts as Entrambi, so both parents are named until getPropertyGridValue copies the
		/// user's choice from the property grid.
		/// </summary>
		private PriorityToType priorityToType = PriorityToType.Entrambi;

		private string firma = "";
		private string oggetto = "";
		/// <summary>
		/// Body template lines. They stay null until getPropertyGridValue runs, and CompileMail
		/// loops over them.
		/// </summary>
		private string[] righe;
		private bool notificalettura;
		public static string pathDocument = "";

		private string schema = "http://schemas.microsoft.com/cdo/configuration/";
		private string SMTP_SERVER = "http://schemas.microsoft.com/cdo/configuration/smtpserver";
		private string SMTP_SERVER_PORT = "http://schemas.microsoft.com/cdo/configuration/smtpserverport";
		private string SEND_USING = "http://schemas.microsoft.com/cdo/configuration/sendusing";
		private string SMTP_USE_SSL = "http://schemas.microsoft.com/cdo/configuration/smtpusessl";
		private string SMTP_AUTHENTICATE = "http://schemas.microsoft.com/cdo/configuration/smtpauthenticate";
		private string SEND_USERNAME = "http://schemas.microsoft.com/cdo/configuration/sendusername";
		private string SEND_PASSWORD = "http://schemas.microsoft.com/cdo/configuration/sendpassword";

		private static string procGLovName = "";
		private static string procSLovName = "";

		private static string updTabella = "";
		private static string tabellaset = "";
		private static string nomecampowhere = "";
		private static string nomecampoalias = "";
		/// <summary>
		/// Public static names of the grid columns that CompileMail reads for the year and the
		/// activity; they are set from app settings in the constructor.
		/// </summary>
		public static string attivita = "";
		public static string annoattivita = "";
		public static string sezione = "";
		/// <summary>
		/// Number of checked rows; CheckSelectedCount refreshes it and StateOfToolButton and the
		/// bulk send read it.
		/// </summary>
		private int totaleRecordCheck = 0;
		/// <summary>
		/// Row count of the last successful GetDataGrid load.
		/// </summary>
		private int totaleRecord = 0;

		private string ragsoc = "";
		private string indirizzo = "";
		private string localita = "";
		private string provincia = "";
		private string cap = "";
		private string cf = "";
		private string piva = "";
		private string cognome_r = "";
		private string nome_r = "";

		/// <summary>
		/// The order matters: connectionString and the procedure names must be set before any
		/// GetFieldValue call, and the counter check runs before the grid loads, so a spent counter
		/// exits before any data is shown. Any exception stops the remaining steps and is only
		/// shown in a message box.
		/// </summary>
		public MainForm()
		{
			try
			{
				InitializeComponent();
				IniFile ini = new IniFile(@"C:\norvedex\norvedex.ini");

				appTitle = System.Configuration.ConfigurationManager.AppSettings["appTitle"];
				appVersion = System.Configuration.ConfigurationManager.AppSettings["appVersion"];
				pathInstall = System.Configuration.ConfigurationManager.AppSettings["pathInstall"];
				pathDatabase = System.Configuration.ConfigurationManager.AppSettings["pathDatabase"];
				pathDocument = System.Configuration.ConfigurationManager.AppSettings["pathDocument"];
				// The INI value replaces the pathDatabase read from app settings just above, so
				// the database path comes from the INI file.
				pathDatabase = ini.Read("PATH_DB", "path");
				connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pathDatabase + ";Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER";
				procGridName = System.Configuration.ConfigurationManager.AppSettings["procGridName"];
				procGLovName = System.Configuration.ConfigurationManager.AppSettings["procGLovName"];
				procSLovName = System.Configuration.ConfigurationManager.AppSettings["procSLovName"];
				updTabella = System.Configuration.ConfigurationManager.AppSettings["updTabella"];
				tabellaset = System.Configuration.ConfigurationManager.AppSettings["tabellaset"];
				nomecampowhere = System.Configuration.ConfigurationManager.AppSettings["nomecampowhere"];
				nomecampoalias = System.Configuration.ConfigurationManager.AppSettings["nominativo"];
				attivita = System.Configuration.ConfigurationManager.AppSettings["insegnante"];
				annoattivita = System.Configuration.ConfigurationManager.AppSettings["ANNO SCOLASTICO"];

				// Exit(0) ends the process, so the return that follows is reached only if Exit
				// does not terminate at once.
				if (!CheckSicurezza("norvedex", "dy"))
				{
					System.Environment.Exit(0);
					return;
				}

				MailFrom = GetFieldValue("eNORVEDEX", "mail", "MailFromUID").ToString();
				MailFirma = GetFieldValue("eNORVEDEX", "mail", "MailFirma").ToString();
				MailFromUID = new System.Net.Mail.MailAddress(MailFrom, MailFirma);
				MailFromPWD = GetFieldValue("eNORVEDEX", "mail", "MailFromPWD");

				// The data is bound before InitGrid adds the checkbox and button columns.
				// CheckSelectedCount then StateOfToolButton refresh the counters before the
				// buttons read them.
				GetDataGrid();
				InitGrid();
				CheckSelectedCount();
				StateOfToolButton();
				InitProp();
				InitTool();

				ragsoc = GetFieldValue("eNORVEDEX", "azi", "ragsoc").ToString();
				indirizzo = GetFieldValue("eNORVEDEX", "azi", "indirizzo");
				localita = GetFieldValue("eNORVEDEX", "azi", "localita");
				provincia = GetFieldValue("eNORVEDEX", "azi", "provincia");
				cap = GetFieldValue("eNORVEDEX", "azi", "cap");
				cf = GetFieldValue("eNORVEDEX", "azi", "cf");
				piva = GetFieldValue("eNORVEDEX", "azi", "piva");
				cognome_r = GetFieldValue("eNORVEDEX", "azi", "cognome_r");
				nome_r = GetFieldValue("eNORVEDEX", "azi", "nome_r");

				this.Text = string.Format("{0}({1}) {2}", appTitle, appVersion, ragsoc);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		// Compute best Thumbnail Size
		private System.Drawing.Size GetThumbnailSize(System.Drawing.Image _original)
		{
			// Maximum size of any dimension.
			int w = _original.Width;
			// Scales the longer side to 100 pixels and keeps the aspect ratio. For a 400x200
			// image, rapp = 100/400 = 0.25, which gives 100x50; a square image uses the height
			// branch.
			int h = _original.Height;

			double rapp;
			if (w > h)
			{
				rapp = 100.0 / w;
			}
			else
			{
				rapp = 100.0 / h;
			}

			return new System.Drawing.Size((int)(w * rapp), (int)(h * rapp));
		}

		private System.Drawing.Image LoadImageMin(string _fileImage)
		{
			try
			{
				// The using block disposes the full image once GetThumbnailImage has made the
				// separate smaller image that is returned.
				using (System.Drawing.Image _fromFile = System.Drawing.Image.FromFile(_fileImage))
				{
					System.Drawing.Size _newSize = GetThumbnailSize(_fromFile);

					return _fromFile.GetThumbnailImage(_newSize.Width, _newSize.Height, null, System.IntPtr.Zero);
				}
			}
			catch (System.Exception e)
			{
				// Failure to load the file gives a message box and a null result, so callers must
				// check for null.
				MessageBox.Show(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Writes one value keyed by scope, category and name through the procedure named by
		/// procSLovName. It returns the value when at least one row changed, otherwise an empty
		/// string; errors are shown and also yield an empty string.
		/// </summary>
		public static string SetFieldValue(string _ambito, string _categoria, string _nome, string _valore)
		{
			int _ok = 0;
			try
			{
				using (System.Data.OleDb.OleDbConnection _mySqlConnection = new System.Data.OleDb.OleDbConnection(connectionString))
				{
					_mySqlConnection.Open();
					System.Data.OleDb.OleDbCommand _myCmd = _mySqlConnection.CreateCommand();
					_myCmd.CommandType = System.Data.CommandType.StoredProcedure;
					_myCmd.CommandText = procSLovName;
					// OLE DB binds parameters by position, not by name, so this order (value,
					// scope, category, name) must match the stored procedure.
					_myCmd.Parameters.AddWithValue("@valore", _valore);
					_myCmd.Parameters.AddWithValue("@ambito", _ambito);
					_myCmd.Parameters.AddWithValue("@categoria", _categoria);
					_myCmd.Parameters.AddWithValue("@nome", _nome);
					_ok = _myCmd.ExecuteNonQuery();
					_mySqlConnection.Close();
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}

			if (_ok > 0)
			{
				return _valore;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Reads one value through the procedure named by procGLovName. It takes column 4 of the
		/// first row, returns "0" when no row matches, and returns an empty string when an
		/// exception was shown.
		/// </summary>
		public static string GetFieldValue(string _ambito, string _categoria, string _nome)
		{
			string _valore = "";
			try
			{
				using (System.Data.OleDb.OleDbConnection _mySqlConnection = new System.Data.OleDb.OleDbConnection(connectionString))
				{
					System.Data.OleDb.OleDbCommand _myCmd = _mySqlConnection.CreateCommand();
					_myCmd.CommandType = System.Data.CommandType.StoredProcedure;
					_myCmd.CommandText = procGLovName;
					_myCmd.Parameters.AddWithValue("@ambito", _ambito);
					_myCmd.Parameters.AddWithValue("@categoria", _categoria);
					_myCmd.Parameters.AddWithValue("@nome", _nome);

					_mySqlConnection.Open();
					using (System.Data.OleDb.OleDbDataReader _myReader = _myCmd.ExecuteReader())
					{
						if (_myReader.HasRows)
						{
							_myReader.Read();
							// GetString expects a text column at ordinal 4; a non-string value
							// there throws and ends in the catch with an empty result.
							_valore = _myReader.GetString(4);
						}
						else
						{
							_valore = "0";
						}
					}
					_mySqlConnection.Close();
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
			return _valore;
		}

		/// <summary>
		/// Copies the property grid values into the fields first, which CompileMail needs. Returns
		/// true only when sending may go on: Yes in the prompt, or no prompt at all.
		/// </summary>
		private bool CheckAllegato()
		{
			bool _exit = false;
			DialogResult _dr = DialogResult.Yes;

			getPropertyGridValue();
			if (allegato == null)
			{
				_dr = MessageBox.Show("ATTENZIONE!!\n\nNon è stato selezionato alcun Allegato.\n\n" + "Si desidera procedere comunque con l'invio?", appTitle, MessageBoxButtons.YesNoCancel);
			}
			if (_dr == DialogResult.Yes)
			{
				_exit = true;
			}
			return _exit;
		}

		/// <summary>
		/// Counts rows whose cell 0 is a checkbox holding true; null or unchecked values are not
		/// counted.
		/// </summary>
		private int CheckSelectedCount()
		{
			totaleRecordCheck = 0;
			foreach (DataGridViewRow r in dataGrid.Rows)
			{
				DataGridViewCheckBoxCell ck = r.Cells[0] as DataGridViewCheckBoxCell;
				if (ck != null && ck.Value != null && ck.Value.Equals(true))
				{
					totaleRecordCheck++;
				}
			}
			return totaleRecordCheck;
		}

		/// <summary>
		/// Reads a stored counter, lowers it by one, writes it back and reads it again; it returns
		/// true while the stored value stays above zero. With "5" stored it writes "4" and returns
		/// true; with "1" it writes "0" and returns false, and the callers then exit the process.
		/// </summary>
		private bool CheckSicurezza(string _cat, string _val)
		{
			int val = Convert.ToInt32(GetFieldValue("eNORVEDEX", _cat, _val)) - 1;
			SetFieldValue("eNORVEDEX", _cat, _val, Convert.ToString(val));
			val = Convert.ToInt32(GetFieldValue("eNORVEDEX", _cat, _val));
			return (val > 0);
		}

		/// <summary>
		/// The MailModel put here is what getPropertyGridValue later casts back, so SelectedObject
		/// must stay a MailModel.
		/// </summary>
		private void InitProp()
		{
			MailModel _mailModel = new MailModel();
			propGrid.SelectedObject = _mailModel;
			propGrid.Font = new Font("Consolas", 10);
		}

		private void getPropertyGridValue()
		{
			MailModel _mailModel = (MailModel)propGrid.SelectedObject;

			this.allegato = _mailModel.Allegati;
			this.cc = _mailModel.Cc;
			this.ccn = _mailModel.Ccn;
			this.priorityToSend = _mailModel.EmailToSendPriority;
			this.priorityToType = _mailModel.EmailToTypePriority;
			this.firma = _mailModel.Firma;
			this.righe = _mailModel.Righe;
			this.oggetto = _mailModel.Oggetto;
			this.notificalettura = _mailModel.Notificalettura;
		}

		private void setPropertyGridValue()
		{
		}

		/// <summary>
		/// Sends a CDO message and shows the result in the status bar. A successful send also
		/// spends one unit of the mail counter, and the process exits when that counter reaches
		/// zero. Returns false only when an exception was caught.
		/// </summary>
		public bool SendMail(CDO.Message message)
		{
			try
			{
				message.Send();
				toolMessage.Text = System.DateTime.Now.ToString() + " - Invio Email a " + message.To.ToString() + " eseguito correttamente!";
				toolMessage.ToolTipText = toolMessage.Text;
				if (!CheckSicurezza("mail", "ma"))
				{
					System.Environment.Exit(0);
				}
				return true;
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Sends through System.Net.Mail with host, port, SSL and credential settings read from the
		/// database.
		/// </summary>
		public void SendMail(System.Net.Mail.MailMessage message)
		{
			try
			{
				System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
				client.Host = GetFieldValue("eNORVEDEX", "mail", "MailHost");
				client.Port = Convert.ToInt32(GetFieldValue("eNORVEDEX", "mail", "MailPort"));
				// Port 465 is changed to 587 only when the host name contains one of the two names
				// below; other hosts keep 465.
				if (client.Port == 465)
				{
					if (client.Host.Contains("gmail") || client.Host.Contains("aruba"))
					{
						client.Port = 587;
					}
				}
				client.EnableSsl = Convert.ToBoolean(GetFieldValue("eNORVEDEX", "mail", "MailEnableSsl"));
				client.UseDefaultCredentials = Convert.ToBoolean(GetFieldValue("eNORVEDEX", "mail", "MailDefaultCredentials"));
				client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
				client.Credentials = new System.Net.NetworkCredential(this.MailFromUID.Address, this.MailFromPWD);
				client.Send(message);
				toolMessage.Text = System.DateTime.Now.ToString() + " - Invio Email a " + message.To.ToString() + " eseguito correttamente!";
				toolMessage.ToolTipText = toolMessage.Text;
				if (!CheckSicurezza("mail", "ma"))
				{
					System.Environment.Exit(0);
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Builds and sends the message for one grid row. It needs getPropertyGridValue to have
		/// run, through CheckAllegato, so that righe, oggetto, firma and the priorities are set.
		/// Returns true only when SendMail reports success.
		/// </summary>
		public bool CompileMail(int _rowIndex)
		{
			bool _status = false;
			try
			{
				System.Net.Mail.MailAddress _fromAddress = new System.Net.Mail.MailAddress(MailFrom, MailFirma);
				DataGridViewButtonCell _cell = (DataGridViewButtonCell)this.dataGrid.Rows[_rowIndex].Cells[1];
				// The button cell's ReadOnly is flipped here and flipped back after the send.
				_cell.ReadOnly = !_cell.ReadOnly;
				string _nome = this.dataGrid.Rows[_rowIndex].Cells["NOMINATIVO"].Value.ToString();
				string _padre = this.dataGrid.Rows[_rowIndex].Cells["PADRE"].Value.ToString();
				string _madre = this.dataGrid.Rows[_rowIndex].Cells["MADRE"].Value.ToString();
				string _anno = this.dataGrid.Rows[_rowIndex].Cells[annoattivita].Value.ToString();
				string _insegnante = this.dataGrid.Rows[_rowIndex].Cells[attivita].Value.ToString();
				string _sezione = this.dataGrid.Rows[_rowIndex].Cells["sezione"].Value.ToString();
				// TimeOfDay.Hours is 0 to 23, so 13:00 onward gets the evening greeting while
				// 12:59 still gets the morning one.
				string _greeting = DateTime.Now.TimeOfDay.Hours > 12 ? "Buonasera" : "Buongiorno";

				string _note = "";
				// Each line is added only when its field is not empty, and the ANNOTAZIONI header
				// comes only with the year line. With only sezione "B" set, the note is " -
				// SEZIONE: B,\n".
				_note += _anno.Equals("") ? "" : "ANNOTAZIONI: \n - ANNO ATTIVITA: " + _anno + ",\n";
				_note += _insegnante.Equals("") ? "" : " - ATTIVITA': " + _insegnante + ",\n";
				_note += _sezione.Equals("") ? "" : " - SEZIONE: " + _sezione + ",\n";

				// Padre and Madre put the matching parent's name in place of NOMINATIVO; Entrambi
				// joins both names with " e ".
				if (this.priorityToType.Equals(PriorityToType.Padre))
				{
					_nome = _padre;
				}
				if (this.priorityToType.Equals(PriorityToType.Madre))
				{
					_nome = _madre;
				}
				if (this.priorityToType.Equals(PriorityToType.Entrambi))
				{
					_nome = _padre + " e " + _madre;
				}

				System.Net.Mail.MailAddress _toAddress = new System.Net.Mail.MailAddress((string)this.dataGrid.Rows[_rowIndex].Cells["E-MAIL"].Value, _nome);
				string body = "";

				for (int i = 0; i < righe.Length; i++)
				{
					// Each template line gets its three placeholders replaced and a newline added,
					// so the order of righe sets the body's line order.
					body = body + righe[i].Replace("[annotazioni]", _note).Replace("[nominativo]", _nome).Replace("[adesso]", _greeting) + "\n";
				}
				// A closing block of legal-representative name, signature, address, VAT/tax code
				// and a processing timestamp is added after the template.
				body = body + cognome_r + " " + nome_r + "\n" + firma + "\n" + indirizzo + " " + localita + "\nP.IVA/C.F.: " + piva + "\n\n\n\n\n\n[Email elaborata dal Software NORVEDEX il " + System.DateTime.Now.ToString() + "]\nwww.studio-posta.example - info@studio-posta.example";

				CDO.Configuration _iConfig = new CDO.Configuration();
				CDO.Message _objMail = new CDO.Message();

				// These CDO configuration fields use settings from the database that are separate
				// from the MailHost, MailPort and similar keys that SendMail(MailMessage) reads.
				_iConfig.Fields[SMTP_SERVER].Value = GetFieldValue("eNORVEDEX", "mail", "MailHost");
				_iConfig.Fields[SMTP_SERVER_PORT].Value = GetFieldValue("eNORVEDEX", "mail", "MailPort");
				_iConfig.Fields[SEND_USING].Value = GetFieldValue("eNORVEDEX", "mail", "mailsendusing");
				_iConfig.Fields[SMTP_USE_SSL].Value = Convert.ToBoolean(GetFieldValue("eNORVEDEX", "mail", "mailsmtpusessl"));
				_iConfig.Fields[SMTP_AUTHENTICATE].Value = GetFieldValue("eNORVEDEX", "mail", "mailsmtpauthenticate");
				_iConfig.Fields[SEND_USERNAME].Value = GetFieldValue("eNORVEDEX", "mail", "mailfromuid");
				_iConfig.Fields[SEND_PASSWORD].Value = GetFieldValue("eNORVEDEX", "mail", "mailfrompwd");
				_objMail.Fields["urn:schemas:mailheader:X-Priority"].Value = this.priorityToSend;
				_objMail.Fields["urn:schemas:mailheader:X-MSMail-Priority"].Value = this.priorityToSend;
				_objMail.Fields["urn:schemas:mailheader:priority"].Value = 2;
				// The priority value is cast to MailPriority and its enum name is written as the
				// importance header text.
				_objMail.Fields["urn:schemas:httpmail:importance"].Value = Convert.ToString((System.Net.Mail.MailPriority)this.priorityToSend);
				_objMail.Fields["urn:schemas:httpmail:priority"].Value = 5;
				_objMail.Fields.Update();
				_iConfig.Fields.Update();

				_objMail.Configuration = _iConfig;
				_objMail.TextBody = body;
				_objMail.Subject = oggetto;
				_objMail.From = _fromAddress.Address;
				_objMail.Sender = _fromAddress.DisplayName;
				_objMail.To = _toAddress.Address;
				_objMail.BCC = ccn;
				_objMail.CC = cc;
				_objMail.Organization = ragsoc;

				// When read notification is on, a success delivery status notification is
				// requested and both receipt headers point back to the sender.
				if (this.notificalettura)
				{
					_objMail.DSNOptions = CDO.CdoDSNOptions.cdoDSNSuccess;
					_objMail.Fields["urn:schemas:mailheader:disposition-notification-to"].Value = _fromAddress.ToString();
					_objMail.Fields["urn:schemas:mailheader:return-receipt-to"].Value = _fromAddress.ToString();
				}
				if (!string.IsNullOrEmpty(allegato))
				{
					using (System.Net.Mail.Attachment att = new System.Net.Mail.Attachment(allegato))
					{
						_objMail.AddAttachment(allegato, null, null);
					}
				}

				// SendMail catches its own exceptions and tells whether the message left.
				_status = SendMail(_objMail);
				_cell.ReadOnly = !_cell.ReadOnly;
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}

			return _status;
		}

		/// <summary>
		/// Adds the checkbox and send-button columns after the bound ones. The handlers treat
		/// column 1 as the send button and cell 0 as the checkbox.
		/// </summary>
		private void InitGrid()
		{
			try
			{
				DataGridViewCheckBoxColumn checkboxColumn = new DataGridViewCheckBoxColumn();
				checkboxColumn.DisplayIndex = 0;
				checkboxColumn.Width = 30;
				checkboxColumn.HeaderText = "Selez.";
				checkboxColumn.Name = "colChk";
				checkboxColumn.ReadOnly = false;
				dataGrid.Columns.Add(checkboxColumn);

				DataGridViewButtonColumn buttonColumn = new DataGridViewButtonColumn();
				buttonColumn.DisplayIndex = 1;
				buttonColumn.HeaderText = "";
				buttonColumn.Text = "Invia Email";
				buttonColumn.Name = "colBtn";
				buttonColumn.UseColumnTextForButtonValue = true;
				dataGrid.Columns.Add(buttonColumn);

				dataGrid.Columns[0].Visible = false; // Nascondo la colonna CHIAVE della tabella
				dataGrid.AutoGenerateColumns = true;
				dataGrid.Font = new Font("Consolas", 10);
				dataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
				dataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Runs the grid procedure with tipocontroparte "C", fills a DataSet table named after the
		/// procedure and rebinds the grid. Fill runs the same command again after ExecuteNonQuery.
		/// Only OleDbException is caught; the returned count keeps its previous value when loading
		/// fails.
		/// </summary>
		public object GetDataGrid()
		{
			try
			{
				using (System.Data.OleDb.OleDbConnection _mySqlConnection = new System.Data.OleDb.OleDbConnection(connectionString))
				{
					_mySqlConnection.Open();
					System.Data.OleDb.OleDbCommand _myCmd = _mySqlConnection.CreateCommand();
					_myCmd.CommandType = System.Data.CommandType.StoredProcedure;
					_myCmd.CommandText = procGridName;
					_myCmd.Parameters.AddWithValue("@tipocontroparte", "C");
					_myCmd.ExecuteNonQuery();
					System.Data.OleDb.OleDbDataAdapter _da = new System.Data.OleDb.OleDbDataAdapter(_myCmd);
					DataSet _ds = new DataSet();
					_da.Fill(_ds, procGridName);
					_mySqlConnection.Close();
					// Unbound first: Mono's grid throws when a bound DataSet is replaced by another.
					dataGrid.DataSource = null;
					dataGrid.DataSource = _ds;
					dataGrid.DataMember = procGridName;
					totaleRecord = _ds.Tables[0].Rows.Count;
				}
			}
			catch (System.Data.OleDb.OleDbException e)
			{
				MessageBox.Show(e.Message);
			}

			return totaleRecord;
		}

		/// <summary>
		/// Selects and scrolls to the first row whose text field in the given column contains the
		/// search value (a case-sensitive match). Only a NullReferenceException, such as from a
		/// null field, is caught and shown.
		/// </summary>
		public void TrovaInDataGrid(DataGridView _dgv, string _columnName, string _searchValue)
		{
			try
			{
				_dgv.ClearSelection();
				DataGridViewRow _result = _dgv.Rows
					.Cast<DataGridViewRow>()
					.Where(x => ((System.Data.DataRowView)x.DataBoundItem).Row
					.Field<string>(_columnName).Contains(_searchValue))
					.FirstOrDefault();
				if (_result != null)
				{
					_result.Selected = true;
					_dgv.FirstDisplayedScrollingRowIndex = _result.Index;
				}
			}
			catch (System.NullReferenceException e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Commits a checkbox change at once, so the count and the button states follow each click
		/// without leaving the cell.
		/// </summary>
		private void dataGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (dataGrid.IsCurrentCellDirty)
			{
				dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				CheckSelectedCount();
				StateOfToolButton();
			}
		}
		/// <summary>
		/// A click on column 1 in a data row sends that row's email, after the attachment check. A
		/// click on a column past index 3 turns on search by that column; any other click turns
		/// search off.
		/// </summary>
		private void dataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if (e != null)
				{
					columnSelected = this.dataGrid.Columns[e.ColumnIndex].HeaderText;
					toolFind.Text = "Trova per";
					toolFind.Enabled = false;
					if (e.ColumnIndex == 1 && e.RowIndex >= 0)
					{
						if (CheckAllegato())
						{
							CompileMail(e.RowIndex);
						}
					}
					if (e.ColumnIndex > 3)
					{
						columnSelected = this.dataGrid.Columns[e.ColumnIndex].HeaderText;
						toolFind.Text = "Trova per " + columnSelected;
						toolFind.Enabled = true;
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Writes an edited cell back to the database. The header text is looked up in the app
		/// settings to get the database field name; headers with no entry are not saved. Cell 2
		/// supplies the value for the WHERE clause.
		/// </summary>
		private void dataGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if (e.ColumnIndex > 1)
				{
					if (!this.dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.Equals(""))
					{
						string _columnName = this.dataGrid.Columns[e.ColumnIndex].HeaderText;
						string _columnValue = this.dataGrid.Rows[e.RowIndex].Cells[2].Value.ToString();
						string _newValue = this.dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
						nomecampoalias = System.Configuration.ConfigurationManager.AppSettings[_columnName];

						if (nomecampoalias != null)
						{
							using (System.Data.OleDb.OleDbConnection _mySqlConnection = new System.Data.OleDb.OleDbConnection(connectionString))
							{
								System.Data.OleDb.OleDbCommand _myCmd = _mySqlConnection.CreateCommand();
								_myCmd.CommandType = System.Data.CommandType.Text;
								// Values are spliced into the SQL template with single quotes
								// doubled, so O'Neil becomes O''Neil inside the quoted literal.
								_myCmd.CommandText = updTabella
																				.Replace("{tabellaset}", tabellaset)
																				.Replace("{nomecamposet}", nomecampoalias)
																				.Replace("{valorecamposet}", _newValue.Replace("'", "''"))
																				.Replace("{nomecampowhere}", nomecampowhere)
																				.Replace("{valorecampowhere}", _columnValue.Replace("'", "''"))
																				;

								_mySqlConnection.Open();
								_myCmd.ExecuteNonQuery();
								_mySqlConnection.Close();
							}
							toolMessage.Text = "Campo: " + _columnName + " = " + _newValue + " modificato correttamente!";
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Marks rows whose cell 1 is empty: their cells at 11 and 12 become read-only and red,
		/// with tooltips naming the contact from cell 2.
		/// </summary>
		private void CheckCellsDataGrid()
		{
			foreach (DataGridViewRow row in dataGrid.Rows)
			{
				DataGridViewCheckBoxCell _cellCheckBox = (DataGridViewCheckBoxCell)row.Cells[11];
				DataGridViewButtonCell _cellButton = (DataGridViewButtonCell)row.Cells[12];

				if (row.Cells[1].Value.ToString() == "")
				{
					_cellCheckBox.ReadOnly = true;
					row.Cells[12].ReadOnly = true;

					_cellCheckBox.Style.BackColor = System.Drawing.Color.Red;
					row.Cells[12].Style.BackColor = System.Drawing.Color.Red;
					row.Cells[1].Style.BackColor = System.Drawing.Color.Red;
					row.Cells[1].ToolTipText = "Impossibile inviare E-Mail al nominativo " + row.Cells[2].Value?.ToString();

					_cellCheckBox.ToolTipText = "Impossibile selzionare il nominativo " + row.Cells[2].Value?.ToString();
					_cellButton.ToolTipText = "Impossibile inviare E-Mail a " + row.Cells[2].Value?.ToString();
					_cellCheckBox.ReadOnly = true;
					_cellButton.ReadOnly = true;
				}
			}
		}

		/// <summary>
		/// Sets every checkbox in the column to one value and locks the checkbox on rows whose cell
		/// 1 is empty.
		/// </summary>
		private void CheckColumnDataGrid(DataGridView _dgv, int _colIdx, bool _setValue)
		{
			try
			{
				foreach (DataGridViewRow item in _dgv.Rows)
				{
					var cellCheckbox = item.Cells[_colIdx] as DataGridViewCheckBoxCell;
					cellCheckbox.Value = _setValue;
					if (item.Cells[1].Value == "")
					{
						cellCheckbox.ReadOnly = true;
					}
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		private void dataGrid_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
		}

		private void dataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
		}

		private void dataGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
		}

		#region TOOLTIP
		private void InitTool()
		{
			toolElementiSelezionati.Image = toolSelectAll.Image;
		}

		/// <summary>
		/// Convert.ToBoolean on an int is true for any nonzero value. With no checked rows the bulk
		/// send is off, and with no loaded rows the select-all button and the grid are off.
		/// </summary>
		private void StateOfToolButton()
		{
			toolSendmail.Enabled = Convert.ToBoolean(totaleRecordCheck);
			toolElementiSelezionati.Text = "ELEMENTI SELEZIONATI: " + totaleRecordCheck.ToString();
			toolElementiTotali.Text = "ELEMENTI TOTALI: " + totaleRecord.ToString();
			toolSelectAll.Enabled = Convert.ToBoolean(totaleRecord);
			dataGrid.Enabled = Convert.ToBoolean(totaleRecord);
		}
		/// <summary>
		/// Reloads the rows but does not recount the checkboxes, so totaleRecordCheck keeps its
		/// earlier value until the next check change.
		/// </summary>
		private void ToolRefreshClick(object sender, EventArgs e)
		{
			GetDataGrid();
			StateOfToolButton();
		}

		private void ToolSelectAllClick(object sender, EventArgs e)
		{
			CheckColumnDataGrid(dataGrid, 0, toolSelectAll.Checked);
			CheckSelectedCount();
			StateOfToolButton();
		}

		/// <summary>
		/// Sends to every checked row in grid order, through the same CompileMail path as a single
		/// send. A row turns green only when its own send succeeds, and the final message reports
		/// errors if any send failed.
		/// </summary>
		private void ToolSendmailClick(object sender, EventArgs e)
		{
			if (!CheckAllegato())
			{
				return;
			}

			int _progressIdx = 1;
			bool _allSent = true;
			Cursor.Current = Cursors.WaitCursor;
			this.toolPBar.ToolTipText = "Preparo la procedura di invio email...";
			this.toolMessage.ToolTipText = this.toolPBar.ToolTipText;
			// The bar runs from 1 to the number of checked rows and _progressIdx moves through
			// that range. The send button is disabled when nothing is checked, so Maximum is at
			// least 1 here.
			this.toolPBar.Maximum = this.totaleRecordCheck;
			this.toolPBar.Minimum = 1;
			foreach (DataGridViewRow item in dataGrid.Rows)
			{
				// DoEvents keeps the window repainting during the loop, which runs on the UI
				// thread.
				Application.DoEvents();
				DataGridViewCheckBoxCell itemChk = item.Cells[0] as DataGridViewCheckBoxCell;
				// Every row is reset to white. Only the rows sent in this run turn green.
				itemChk.Style = new DataGridViewCellStyle { BackColor = Color.White };
				if (itemChk.Value != null && itemChk.Value.Equals(true))
				{
					this.toolPBar.ToolTipText = "[" + _progressIdx.ToString() + "] Invio Email a " + item.Cells[3].Value.ToString() + " in corso...";
					this.toolMessage.Text = this.toolPBar.ToolTipText;
					bool _sent = CompileMail(item.Cells[0].RowIndex);
					this.toolPBar.Value = _progressIdx;
					_progressIdx = _progressIdx + 1;
					if (_sent)
					{
						itemChk.Style = new DataGridViewCellStyle { BackColor = Color.LightGreen };
					}
					_allSent = _allSent && _sent;
				}
			}
			this.toolMessage.Text = _allSent ? "Operazione completata con successo!" : "Operazione completata con errori!";
			Cursor.Current = Cursors.Default;
		}

		private void toolFind_KeyUp(object sender, KeyEventArgs e)
		{
			if (columnSelected != "")
			{
				TrovaInDataGrid(this.dataGrid, columnSelected, toolFind.Text);
			}
		}

		private void toolFind_Click(object sender, EventArgs e)
		{
			toolFind.Text = "";
		}
		#endregion
		/// <summary>
		/// Toggles the property panel between 400 and 0 pixels wide and resizes the grid to fit the
		/// rest. With a 959-pixel form and the panel open, the grid gets 959 - 400 - 25 = 534
		/// pixels.
		/// </summary>
		private void toolPropGrid_Click(object sender, EventArgs e)
		{
			if (propGrid.Width == 400)
			{
				propGrid.Size = new Size(0, propGrid.Height);
				this.dataGrid.Dock = DockStyle.Fill;
			}
			else
			{
				propGrid.Size = new Size(400, propGrid.Height);
				this.dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			}
			this.dataGrid.Size = new Size(this.Width - propGrid.Width - 25, propGrid.Height);
		}

		private void propGrid_Click(object sender, EventArgs e)
		{

		}

		#region WINFORM
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on an explicit Dispose, not during finalization, as is
			// the usual pattern.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region INIT
		/// <summary>
		/// Designer-built layout: the bottom status strip, the top toolbar, the property grid on
		/// the right and the data grid, with their event handlers wired.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.statusBottom = new System.Windows.Forms.StatusStrip();
			this.toolElementiTotali = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolElementiSelezionati = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolPBar = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolMessage = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolsTop = new System.Windows.Forms.ToolStrip();
			this.toolRefresh = new System.Windows.Forms.ToolStripButton();
			this.toolSelectAll = new System.Windows.Forms.ToolStripButton();
			this.toolFind = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolSendmail = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolPropGrid = new System.Windows.Forms.ToolStripButton();
			this.propGrid = new System.Windows.Forms.PropertyGrid();
			this.dataGrid = new System.Windows.Forms.DataGridView();
			this.statusBottom.SuspendLayout();
			this.toolsTop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			//
			// statusBottom
			//
			this.statusBottom.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.statusBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolElementiTotali,
            this.toolElementiSelezionati,
            this.toolPBar,
            this.toolStripStatusLabel1,
            this.toolMessage});
			this.statusBottom.Location = new System.Drawing.Point(0, 459);
			this.statusBottom.Name = "statusBottom";
			this.statusBottom.Size = new System.Drawing.Size(959, 26);
			this.statusBottom.TabIndex = 0;
			this.statusBottom.Text = "statusStrip1";
			//
			// toolElementiTotali
			//
			this.toolElementiTotali.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolElementiTotali.Image = ((System.Drawing.Image)(resources.GetObject("toolElementiTotali.Image")));
			this.toolElementiTotali.Name = "toolElementiTotali";
			this.toolElementiTotali.Size = new System.Drawing.Size(129, 21);
			this.toolElementiTotali.Text = "Elementi Totali:";
			//
			// toolElementiSelezionati
			//
			this.toolElementiSelezionati.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolElementiSelezionati.Name = "toolElementiSelezionati";
			this.toolElementiSelezionati.Size = new System.Drawing.Size(152, 21);
			this.toolElementiSelezionati.Text = "Elementi Selezionati:";
			//
			// toolPBar
			//
			this.toolPBar.Name = "toolPBar";
			this.toolPBar.Size = new System.Drawing.Size(100, 20);
			//
			// toolStripStatusLabel1
			//
			this.toolStripStatusLabel1.Enabled = false;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(14, 21);
			this.toolStripStatusLabel1.Text = "|";
			//
			// toolMessage
			//
			this.toolMessage.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolMessage.Name = "toolMessage";
			this.toolMessage.Size = new System.Drawing.Size(23, 21);
			this.toolMessage.Text = "---";
			//
			// toolsTop
			//
			this.toolsTop.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolsTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolRefresh,
            this.toolSelectAll,
            this.toolFind,
            this.toolStripSeparator2,
            this.toolSendmail,
            this.toolStripSeparator1,
            this.toolPropGrid});
			this.toolsTop.Location = new System.Drawing.Point(0, 0);
			this.toolsTop.Name = "toolsTop";
			this.toolsTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolsTop.Size = new System.Drawing.Size(959, 43);
			this.toolsTop.TabIndex = 1;
			this.toolsTop.Text = "toolStrip1";
			//
			// toolRefresh
			//
			this.toolRefresh.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolRefresh.Image = ((System.Drawing.Image)(resources.GetObject("toolRefresh.Image")));
			this.toolRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolRefresh.Name = "toolRefresh";
			this.toolRefresh.Size = new System.Drawing.Size(106, 40);
			this.toolRefresh.Text = "Ricarica";
			this.toolRefresh.Click += new System.EventHandler(this.ToolRefreshClick);
			//
			// toolSelectAll
			//
			this.toolSelectAll.CheckOnClick = true;
			this.toolSelectAll.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolSelectAll.Image = ((System.Drawing.Image)(resources.GetObject("toolSelectAll.Image")));
			this.toolSelectAll.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolSelectAll.Name = "toolSelectAll";
			this.toolSelectAll.Size = new System.Drawing.Size(96, 40);
			this.toolSelectAll.Text = "Seleziona";
			this.toolSelectAll.Click += new System.EventHandler(this.ToolSelectAllClick);
			//
			// toolFind
			//
			this.toolFind.Enabled = false;
			this.toolFind.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolFind.Name = "toolFind";
			this.toolFind.Size = new System.Drawing.Size(240, 43);
			this.toolFind.Text = "Trova...";
			this.toolFind.KeyUp += new System.Windows.Forms.KeyEventHandler(this.toolFind_KeyUp);
			this.toolFind.Click += new System.EventHandler(this.toolFind_Click);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 43);
			//
			// toolSendmail
			//
			this.toolSendmail.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolSendmail.Image = ((System.Drawing.Image)(resources.GetObject("toolSendmail.Image")));
			this.toolSendmail.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolSendmail.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolSendmail.Name = "toolSendmail";
			this.toolSendmail.Size = new System.Drawing.Size(184, 40);
			this.toolSendmail.Text = "Invio Email multiplo";
			this.toolSendmail.Click += new System.EventHandler(this.ToolSendmailClick);
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 43);
			//
			// toolPropGrid
			//
			this.toolPropGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolPropGrid.Font = new System.Drawing.Font("Corbel", 12F);
			this.toolPropGrid.Image = ((System.Drawing.Image)(resources.GetObject("toolPropGrid.Image")));
			this.toolPropGrid.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolPropGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolPropGrid.Name = "toolPropGrid";
			this.toolPropGrid.Size = new System.Drawing.Size(42, 40);
			this.toolPropGrid.Text = "Proprietà Invia Messaggio";
			this.toolPropGrid.Click += new System.EventHandler(this.toolPropGrid_Click);
			//
			// propGrid
			//
			this.propGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.propGrid.Font = new System.Drawing.Font("Corbel", 12F);
			this.propGrid.Location = new System.Drawing.Point(553, 39);
			this.propGrid.Name = "propGrid";
			this.propGrid.Size = new System.Drawing.Size(400, 417);
			this.propGrid.TabIndex = 3;
			this.propGrid.Click += new System.EventHandler(this.propGrid_Click);
			//
			// dataGrid
			//
			this.dataGrid.AllowUserToAddRows = false;
			this.dataGrid.AllowUserToDeleteRows = false;
			this.dataGrid.AllowUserToOrderColumns = true;
			this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Consolas", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGrid.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGrid.Location = new System.Drawing.Point(0, 42);
			this.dataGrid.MultiSelect = false;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.SkyBlue;
			this.dataGrid.ShowEditingIcon = false;
			this.dataGrid.Size = new System.Drawing.Size(547, 414);
			this.dataGrid.StandardTab = true;
			this.dataGrid.TabIndex = 7;
			this.dataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellClick);
			this.dataGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellContentClick);
			this.dataGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGrid_CellEndEdit);
			this.dataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGrid_CellFormatting);
			this.dataGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGrid_CurrentCellDirtyStateChanged);
			this.dataGrid.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGrid_DataBindingComplete);
			this.dataGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGrid_RowsAdded);
			//
			// MainForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(959, 485);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.propGrid);
			this.Controls.Add(this.toolsTop);
			this.Controls.Add(this.statusBottom);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.statusBottom.ResumeLayout(false);
			this.statusBottom.PerformLayout();
			this.toolsTop.ResumeLayout(false);
			this.toolsTop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region CONTROLS
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusStrip statusBottom;
		private System.Windows.Forms.ToolStrip toolsTop;
		private System.Windows.Forms.ToolStripButton toolRefresh;
		private System.Windows.Forms.ToolStripButton toolSendmail;
		private System.Windows.Forms.ToolStripStatusLabel toolElementiTotali;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolSelectAll;
		private System.Windows.Forms.PropertyGrid propGrid;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.DataGridView dataGrid;
		private System.Windows.Forms.ToolStripStatusLabel toolElementiSelezionati;
		private System.Windows.Forms.ToolStripTextBox toolFind;
		private System.Windows.Forms.ToolStripButton toolPropGrid;
		private System.Windows.Forms.ToolStripProgressBar toolPBar;
		private System.Windows.Forms.ToolStripStatusLabel toolMessage;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		#endregion WINFORM
		/// <summary>
		/// Commits and recounts only for column 0; clicks on other cells' content do nothing here.
		/// </summary>
		private void dataGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			// Mono raises no CurrentCellDirtyStateChanged, so a checkbox click is also committed and
			// counted here.
			if (e.ColumnIndex == 0)
			{
				dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
				CheckSelectedCount();
				StateOfToolButton();
			}
		}
	}
}
