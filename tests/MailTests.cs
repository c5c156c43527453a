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
		/// a click does; 2 means the program went on after the send.
		/// </summary>
		public static int Main()
		{
			MainForm form = new Run(null).Open();
			Set(form, "Allegati", "");
			form.Get<DataGridView>("dataGrid").Raise("OnCellClick", new DataGridViewCellEventArgs(1, 0));
			return 2;
		}

		/// <summary>
		/// Sets a field of the mail model as the property grid does.
		/// </summary>
		private static void Set(MainForm form, string property, object value)
		{
			object model = form.Get<PropertyGrid>("propGrid").SelectedObject;
			TypeDescriptor.GetProperties(model)[property].SetValue(model, value);
		}

		private static string ClickSend(MainForm form, int row, DialogResult answer = DialogResult.Yes)
		{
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
				Assert.Contains("Non è stato selezionato alcun Allegato", ClickSend(form, 0, DialogResult.No));
				Assert.Empty(smtp.Mails());

				ClickSend(form, 0);
				string mail = smtp.Mails().Single();
				Assert.Contains("X-RcptTo: bianchi@localhost", mail);
				Assert.Contains("Subject: Iscrizione", mail);
				Assert.Matches("Buon(giorno|asera) Paolo Bianchi e Anna Verdi,", mail);
				Assert.Contains("ANNOTAZIONI: \n - ANNO ATTIVITA: 2026,\n - ATTIVITA': Neri,\n - SEZIONE: A,", mail.Replace("\r", ""));
				Assert.Contains("Rossi Mario\nLa Segreteria\nVia Roma 1 Milano", mail.Replace("\r", ""));
				Assert.Contains("Invio Email a bianchi@localhost eseguito correttamente!", form.Get<ToolStripStatusLabel>("toolMessage").Text);
			}
		}
	}
}
