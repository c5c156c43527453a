/*
 * Tests mail sending end to end. Each test makes a run folder, usually with a local SMTP server,
 * opens the main window, and sets the mail model through the property grid's descriptors. It then
 * clicks a row's send button or the multiple send, answering any message box. The received raw
 * mails are checked for recipients, headers and body text, and the mail counter row for how each
 * send lowers it. Main serves as the child process that the counter test starts, to show that the
 * last allowed mail ends the program.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace obveza.Tests
{
	public class MailTests
	{
		/// <summary>
		/// The child process of the mail counter's test: the first row's button sends its mail, as
		/// a click does, and the program goes on unless the send ends it.
		/// </summary>
		public static void Main()
		{
			MainForm form = new MainForm();
			form.Show();
			// An empty Allegati, unlike null, sends without asking about an attachment, so no box
			// blocks the child. Application.Run keeps it alive unless the send ends it.
			Set(form, "Allegati", "");
			form.Get<DataGridView>("dataGrid").Raise("OnCellClick", new DataGridViewCellEventArgs(1, 0));
			Application.Run(form);
		}

		/// <summary>
		/// Sets a field of the mail model as the property grid does.
		/// </summary>
		private static void Set(MainForm form, string property, object value)
		{
			object model = form.Get<PropertyGrid>("propGrid").SelectedObject;
			// Going through TypeDescriptor sets the value as the grid's own editor would, on the
			// object the grid shows.
			TypeDescriptor.GetProperties(model)[property].SetValue(model, value);
		}

		private static string ClickSend(MainForm form, int row, DialogResult answer = DialogResult.Yes)
		{
			// Column 1 is the row's send button. Ui.Answer answers the first message box, Yes by
			// default, and returns its text.
			return Ui.Answer(answer, () => form.Get<DataGridView>("dataGrid").Raise("OnCellClick", new DataGridViewCellEventArgs(1, row)));
		}

		[Fact]
		public void TheRowButtonSendsThatRowsMail()
		{
			Run run = new Run();
			using (Smtp smtp = new Smtp(run))
			{
				MainForm form = run.Open();
				Set(form, "Oggetto", "Iscrizione");
				Set(form, "Righe", new[] { "[adesso] [nominativo],", "[annotazioni]" });
				Set(form, "Firma", "La Segreteria");
				// With Allegati still null, the send first asks about the missing attachment, and
				// answering No sends nothing.
				Assert.Contains("Non è stato selezionato alcun Allegato", ClickSend(form, 0, DialogResult.No));
				Assert.Empty(smtp.Mails());

				// Answered Yes, one mail goes out. [adesso] becomes a greeting by time of day, the
				// default Entrambi greets both parents, and [annotazioni] lists year, activity and
				// section.
				ClickSend(form, 0);
				string mail = smtp.Mails().Single();
				Assert.Contains("X-RcptTo: bianchi@localhost", mail);
				Assert.Contains("Subject: Iscrizione", mail);
				Assert.Matches("Buon(giorno|asera) Paolo Bianchi e Anna Verdi,", mail);
				Assert.Contains("ANNOTAZIONI: \n - ANNO ATTIVITA: 2026,\n - ATTIVITA': Neri,\n - SEZIONE: A,", mail.Replace("\r", ""));
				// Firma appears between lines that do not come from the model.
				Assert.Contains("Rossi Mario\nLa Segreteria\nVia Roma 1 Milano", mail.Replace("\r", ""));
				Assert.Contains("Invio Email a bianchi@localhost eseguito correttamente!", form.Get<ToolStripStatusLabel>("toolMessage").Text);
			}
		}

		[Fact]
		public void EachPropertyGridFieldIsUsedByTheNextSend()
		{
			Run run = new Run();
			using (Smtp smtp = new Smtp(run))
			{
				MainForm form = run.Open();
				string attachment = Path.Combine(run.Dir, "circolare.txt");
				File.WriteAllText(attachment, "Circolare");
				Set(form, "Allegati", attachment);
				Set(form, "Cc", "cc@localhost");
				Set(form, "Ccn", "ccn@localhost");
				Set(form, "Oggetto", "Prima");
				Set(form, "Righe", new[] { "Gentile [nominativo]" });
				Set(form, "EmailToTypePriority", PriorityToType.Madre);
				Set(form, "EmailToSendPriority", PriorityToSend.High);
				Set(form, "Notificalettura", true);
				// With an attachment path set, no box is shown, so Answer returns null.
				Assert.Null(ClickSend(form, 1));
				Set(form, "Oggetto", "Seconda");
				Set(form, "EmailToTypePriority", PriorityToType.Nominativo);
				ClickSend(form, 1);

				string[] mails = smtp.Mails();
				// The envelope lists the To, Cc and Ccn recipients, but the Ccn address appears
				// nowhere in the headers before X-RcptTo.
				Assert.Contains("X-RcptTo: rossi@localhost, cc@localhost, ccn@localhost", mails[0]);
				Assert.Contains("Cc: cc@localhost", mails[0]);
				Assert.DoesNotContain("ccn@localhost", mails[0].Substring(0, mails[0].IndexOf("X-RcptTo")));
				Assert.Contains("Subject: Prima", mails[0]);
				// Madre greets the mother, High becomes an Importance header, and Notificalettura
				// adds a read receipt header to the sender.
				Assert.Contains("Gentile Lia Blu", mails[0]);
				Assert.Contains("Importance: High", mails[0]);
				Assert.Contains("disposition-notification-to: \"Segreteria\" <segreteria@localhost>", mails[0]);
				Assert.Contains("filename=circolare.txt", mails[0]);
				// The second mail uses the changed Oggetto and greeting, so each send reads the
				// model again.
				Assert.Contains("Subject: Seconda", mails[1]);
				Assert.Contains("Gentile Rossi Sara", mails[1]);
				Assert.Equal("StringArrayEditor", TypeDescriptor.GetProperties(typeof(MailModel))["Righe"].GetEditor(typeof(System.Drawing.Design.UITypeEditor))?.GetType().Name);
			}
		}

		[Fact]
		public void TheMultipleSendMailsEachCheckedRow()
		{
			Run run = new Run();
			using (Smtp smtp = new Smtp(run))
			{
				MainForm form = run.Open();
				DataGridView grid = form.Get<DataGridView>("dataGrid");
				Set(form, "Allegati", "");
				// Checks the first and third rows, then sends to both.
				grid.ClickCell(0, 0);
				grid.ClickCell(0, 2);
				form.Get<ToolStripButton>("toolSendmail").PerformClick();

				// Delivery order is not asserted, so the addresses are sorted before comparing.
				Assert.Equal(new[] { "bianchi@localhost", "verdi@localhost" }, smtp.Mails().Select(m => m.Split('\n').First(l => l.StartsWith("X-RcptTo:")).Substring(10)).OrderBy(a => a));
				// The checkbox cells of the sent rows turn LightGreen, the unchecked middle row
				// stays White, and the progress bar ends at 2.
				Assert.Equal(new[] { "LightGreen", "White", "LightGreen" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Style.BackColor.Name));
				Assert.Equal(2, form.Get<ToolStripProgressBar>("toolPBar").Value);
				Assert.Equal("Operazione completata con successo!", form.Get<ToolStripStatusLabel>("toolMessage").Text);

				// Port 1 makes the next send fail: an error box is shown, the first row's cell
				// goes back to White, and the status reports errors.
				run.Sql("UPDATE lov SET valore = '1' WHERE nome = 'MailPort'");
				grid.ClickCell(0, 2);
				Assert.NotNull(Ui.Answer(DialogResult.OK, () => form.Get<ToolStripButton>("toolSendmail").PerformClick()));
				Assert.Equal("White", grid.Rows[0].Cells[0].Style.BackColor.Name);
				Assert.Equal("Operazione completata con errori!", form.Get<ToolStripStatusLabel>("toolMessage").Text);
			}
		}

		[Fact]
		public void EachMailLowersTheMailCounterAndTheLastEndsTheProgram()
		{
			Run run = new Run(mails: 3);
			using (Smtp smtp = new Smtp(run))
			{
				MainForm form = run.Open();
				Set(form, "Allegati", "");
				ClickSend(form, 0);
				// With the counter at 3, one mail leaves 2.
				Assert.Equal("2", run.Setting("ma"));

				run.Sql("UPDATE lov SET valore = '1' WHERE nome = 'ma'");
				// At 1, the child process sends one mail, brings the counter to 0 and ends by
				// itself, so the server then holds two mails.
				Assert.True(run.Ends("obveza.Tests.exe"));
				Assert.Equal(2, smtp.Mails().Length);
				Assert.Equal("0", run.Setting("ma"));
			}
		}

		[Fact]
		public void SendMailDeliversAMessageToTheSettingsServer()
		{
			Run run = new Run();
			using (Smtp smtp = new Smtp(run))
			{
				MainForm form = run.Open();
				// SendMail takes a ready MailMessage, delivers it through the settings' server and
				// lowers the counter from 100 to 99.
				form.SendMail(new System.Net.Mail.MailMessage("segreteria@localhost", "preside@localhost", "Riunione", "Alle 10"));
				string mail = smtp.Mails().Single();
				Assert.Contains("X-RcptTo: preside@localhost", mail);
				Assert.Contains("Subject: Riunione", mail);
				Assert.Equal("99", run.Setting("ma"));
			}
		}

		[Fact]
		public void AFailedSendShowsTheErrorAndKeepsTheCounter()
		{
			Run run = new Run();
			MainForm form = run.Open();
			// No server runs and port 1 is set, so the send fails. Its error box is answered OK,
			// the counter stays at 100 and no success message appears.
			run.Sql("UPDATE lov SET valore = '1' WHERE nome = 'MailPort'");
			Set(form, "Allegati", "");
			Assert.NotNull(ClickSend(form, 0, DialogResult.OK));
			Assert.Equal("100", run.Setting("ma"));
			Assert.DoesNotContain("eseguito", form.Get<ToolStripStatusLabel>("toolMessage").Text);
		}
	}
}
