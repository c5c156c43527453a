using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Mono.Data.Sqlite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace obveza.Tests
{
	/// <summary>
	/// A run folder of the test's own: the database made from schema.sql, with counter rows and four
	/// records (three of type C), and the INI that MainForm reads from the working directory.
	/// </summary>
	public class Run
	{
		public static readonly string Bin = System.AppDomain.CurrentDomain.BaseDirectory;
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "obveza-" + Guid.NewGuid().ToString("N"));
		public readonly string Db;

		public Run(int? launches = 100, int mails = 100)
		{
			Directory.CreateDirectory(Dir);
			Db = Path.Combine(Dir, "obveza.db");
			Sql(File.ReadAllText(Path.Combine(Bin, "schema.sql")));
			Sql("INSERT INTO anagrafica (tipocontroparte, nominativo, padre, madre, email, sezione, insegnante, anno) VALUES "
				+ "('C', 'Bianchi Luca', 'Paolo Bianchi', 'Anna Verdi', 'bianchi@localhost', 'A', 'Neri', '2026'),"
				+ "('C', 'Rossi Sara', 'Gino Rossi', 'Lia Blu', 'rossi@localhost', 'B', 'Gialli', '2025'),"
				+ "('C', 'Verdi Marco', 'Ugo Verdi', 'Eva Neri', 'verdi@localhost', '', '', ''),"
				+ "('F', 'Fornitore Spa', '', '', 'fornitore@localhost', '', '', '')");
			Sql("INSERT INTO lov (ambito, categoria, nome, valore) VALUES ('eNORVEDEX', 'mail', 'ma', ?)", mails);
			if (launches != null)
			{
				Sql("INSERT INTO lov (ambito, categoria, nome, valore) VALUES ('eNORVEDEX', 'norvedex', 'dy', ?)", launches);
			}
			File.WriteAllText(Path.Combine(Dir, @"C:\norvedex\norvedex.ini"), "[path]\nPATH_DB=" + Db + "\n");
			Environment.CurrentDirectory = Dir;
		}

		public object Sql(string sql, params object[] values)
		{
			using (SqliteConnection c = new SqliteConnection("Data Source=" + Db))
			using (SqliteCommand cmd = c.CreateCommand())
			{
				c.Open();
				cmd.CommandText = sql;
				foreach (object v in values)
				{
					cmd.Parameters.Add(new SqliteParameter { Value = v });
				}
				return cmd.ExecuteScalar();
			}
		}

		public string Setting(string nome)
		{
			return (string)Sql("SELECT valore FROM lov WHERE nome = ?", nome);
		}

		public MainForm Open()
		{
			MainForm form = new MainForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Starts an exe of this build under Mono in the run folder; true when it ends by itself.
		/// (Its exit code is left aside: Mono's finalizers may fail after Environment.Exit.)
		/// </summary>
		public bool Ends(string exe)
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\"") { WorkingDirectory = Dir, UseShellExecute = false };
			using (Process p = Process.Start(start))
			{
				if (!p.WaitForExit(30000))
				{
					p.Kill();
					return false;
				}
				return true;
			}
		}
	}

	/// <summary>
	/// An SMTP server of the test's own (python3-aiosmtpd) on a free loopback port, which the run's
	/// settings rows point at; each mail it receives is a file under mail/new.
	/// </summary>
	public sealed class Smtp : IDisposable
	{
		private readonly Process server;
		private readonly string dir;

		public Smtp(Run run)
		{
			TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
			free.Start();
			int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			dir = Path.Combine(run.Dir, "mail");
			server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + port + " -c aiosmtpd.handlers.Mailbox " + dir) { UseShellExecute = false });
			run.Sql("UPDATE lov SET valore = ? WHERE nome = 'MailPort'", port.ToString());
			for (int i = 0; i < 100 && !Listening(port); i++)
			{
				System.Threading.Thread.Sleep(100);
			}
		}

		private static bool Listening(int port)
		{
			try
			{
				new TcpClient("127.0.0.1", port).Close();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		/// <summary>
		/// The raw mails received, oldest first; X-RcptTo holds the envelope's recipients.
		/// </summary>
		public string[] Mails()
		{
			return new DirectoryInfo(Path.Combine(dir, "new")).GetFiles().OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name)
				.Select(f => File.ReadAllText(f.FullName)).ToArray();
		}

		public void Dispose()
		{
			server.Kill();
		}
	}

	public static class Ui
	{
		private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		public static T Get<T>(this object o, string field)
		{
			return (T)o.GetType().GetField(field, Any).GetValue(o);
		}

		/// <summary>
		/// Calls a control's protected On... method, as the control does on a real event.
		/// </summary>
		public static void Raise(this object o, string method, EventArgs e)
		{
			o.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Single().ParameterType.IsInstanceOfType(e)).Invoke(o, new object[] { e });
			Application.DoEvents();
		}

		/// <summary>
		/// A mouse click in the middle of a grid cell.
		/// </summary>
		public static void ClickCell(this DataGridView grid, int column, int row)
		{
			System.Drawing.Rectangle r = grid.GetCellDisplayRectangle(column, row, false);
			MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0);
			grid.Raise("OnMouseDown", e);
			grid.Raise("OnMouseUp", e);
			grid.Raise("OnMouseClick", e);
		}

		/// <summary>
		/// Runs the action and answers the first message box it shows; returns that box's text, or
		/// null when none was shown.
		/// </summary>
		public static string Answer(DialogResult answer, Action action)
		{
			string text = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
				if (box != null)
				{
					timer.Stop();
					text = box.Get<string>("msgbox_text");
					box.DialogResult = answer;
				}
			};
			timer.Start();
			action();
			timer.Stop();
			return text;
		}
	}
}
