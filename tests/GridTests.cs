/*
 * Drives the main window through the test harness. Each test builds a fresh run folder and
 * database, opens the form, and reaches its private controls by field name to click, edit or raise
 * events. It then checks the grid, the status labels and the database rows. The launch counter
 * test reads the counter row and starts the built program as a child process. The last test reads
 * an INI file directly.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace obveza.Tests
{
	public class GridTests
	{
		[Fact]
		public void StartListsTheRecordsOfTypeC()
		{
			MainForm form = new Run().Open();
			DataGridView grid = form.Get<DataGridView>("dataGrid");
			Assert.Equal("obveza(1.0) Scuola di Prova", form.Text);
			// Column 3 shows the name, and the fourth record, of type F, is left out.
			Assert.Equal(new[] { "Bianchi Luca", "Rossi Sara", "Verdi Marco" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[3].Value));
			Assert.Equal("ELEMENTI TOTALI: 3", form.Get<ToolStripStatusLabel>("toolElementiTotali").Text);
		}

		[Fact]
		public void EachStartLowersTheLaunchCounterAndTheLastEndsTheProgram()
		{
			Run run = new Run(launches: 5);
			new MainForm();
			// Only constructing the form, without showing it, lowers the counter from 5 to 4.
			Assert.Equal("4", run.Setting("dy"));

			run = new Run(launches: 1);
			// At 1, the child process ends by itself within the 30 seconds and leaves 0. Without
			// any counter row it also ends.
			Assert.True(run.Ends("obveza.exe"));
			Assert.Equal("0", run.Setting("dy"));
			Assert.True(new Run(launches: null).Ends("obveza.exe"));
		}

		[Fact]
		public void RicaricaShowsRecordsAddedMeanwhile()
		{
			Run run = new Run();
			MainForm form = run.Open();
			run.Sql("INSERT INTO anagrafica (tipocontroparte, nominativo) VALUES ('C', 'Neri Ada')");
			form.Get<ToolStripButton>("toolRefresh").PerformClick();
			// The added record shows as the second row, between the first two names, not at the
			// end.
			Assert.Equal("Neri Ada", form.Get<DataGridView>("dataGrid").Rows[1].Cells[3].Value);
			Assert.Equal("ELEMENTI TOTALI: 4", form.Get<ToolStripStatusLabel>("toolElementiTotali").Text);
		}

		[Fact]
		public void RicaricaKeepsTheTotalAndShowsADatabaseError()
		{
			Run run = new Run();
			MainForm form = run.Open();
			run.Sql("DROP TABLE anagrafica");
			// Ui.Answer closes the error box and returns its text, which names the dropped table.
			// The total label keeps the old count of 3.
			string shown = Ui.Answer(DialogResult.OK, () => form.Get<ToolStripButton>("toolRefresh").PerformClick());
			Assert.Contains("anagrafica", shown);
			Assert.Equal("ELEMENTI TOTALI: 3", form.Get<ToolStripStatusLabel>("toolElementiTotali").Text);
		}

		[Fact]
		public void SelezionaAndACheckboxClickCheckRowsAndEnableTheMultipleSend()
		{
			MainForm form = new Run().Open();
			DataGridView grid = form.Get<DataGridView>("dataGrid");
			ToolStripButton selectAll = form.Get<ToolStripButton>("toolSelectAll");
			ToolStripButton send = form.Get<ToolStripButton>("toolSendmail");
			ToolStripStatusLabel selected = form.Get<ToolStripStatusLabel>("toolElementiSelezionati");
			Assert.False(send.Enabled);

			// A first click checks all three rows and a second unchecks them. Send is enabled with
			// 3 or 1 checked and disabled at 0.
			selectAll.PerformClick();
			Assert.Equal("ELEMENTI SELEZIONATI: 3", selected.Text);
			Assert.True(send.Enabled);
			selectAll.PerformClick();
			Assert.Equal("ELEMENTI SELEZIONATI: 0", selected.Text);
			Assert.False(send.Enabled);

			// ClickCell sends a mouse press to the checkbox of the second row, and a second click
			// clears it again.
			grid.ClickCell(0, 1);
			Assert.Equal(true, grid.Rows[1].Cells[0].Value);
			Assert.Equal("ELEMENTI SELEZIONATI: 1", selected.Text);
			Assert.True(send.Enabled);
			grid.ClickCell(0, 1);
			Assert.Equal("ELEMENTI SELEZIONATI: 0", selected.Text);
			Assert.False(send.Enabled);
		}

		[Fact]
		public void TrovaSearchesTheClickedColumn()
		{
			MainForm form = new Run().Open();
			DataGridView grid = form.Get<DataGridView>("dataGrid");
			ToolStripTextBox find = form.Get<ToolStripTextBox>("toolFind");
			// A click in column 3 leaves the find box disabled. Column 5 enables it and titles it
			// with that column's header.
			grid.Raise("OnCellClick", new DataGridViewCellEventArgs(3, 0));
			Assert.False(find.Enabled);

			grid.Raise("OnCellClick", new DataGridViewCellEventArgs(5, 0));
			Assert.True(find.Enabled);
			Assert.Equal("Trova per MADRE", find.Text);
			find.Text = "Blu";
			// Raising KeyUp on the inner text box runs the search. The text matches only the
			// second row's mother, so row 1 alone is selected.
			find.TextBox.Raise("OnKeyUp", new KeyEventArgs(Keys.U));
			Assert.Equal(new[] { 1 }, grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
		}

		[Fact]
		public void CellEditIsWrittenToTheDatabase()
		{
			Run run = new Run();
			MainForm form = run.Open();
			DataGridView grid = form.Get<DataGridView>("dataGrid");
			ToolStripStatusLabel message = form.Get<ToolStripStatusLabel>("toolMessage");
			// Column 2 holds the record's id as a long. The edit in column 6 is saved under that
			// id and reported with the column's header.
			long id = (long)grid.Rows[1].Cells[2].Value;
			grid.Rows[1].Cells[6].Value = "sara@localhost";
			grid.Raise("OnCellEndEdit", new DataGridViewCellEventArgs(6, 1));
			Assert.Equal("sara@localhost", run.Sql("SELECT email FROM anagrafica WHERE id = ?", id));
			Assert.Equal("Campo: E-MAIL = sara@localhost modificato correttamente!", message.Text);

			// An empty value, or a column whose header has no appSettings key, writes nothing.
			message.Text = "---";
			grid.Rows[1].Cells[4].Value = "";
			grid.Raise("OnCellEndEdit", new DataGridViewCellEventArgs(4, 1));
			grid.Rows[1].Cells[2].Value = 99L;
			grid.Raise("OnCellEndEdit", new DataGridViewCellEventArgs(2, 1));
			Assert.Equal("---", message.Text);
			// The emptied father cell left the stored value unchanged.
			Assert.Equal("Gino Rossi", run.Sql("SELECT padre FROM anagrafica WHERE id = ?", id));
		}

		[Fact]
		public void ThePropertiesButtonCollapsesAndOpensThePanel()
		{
			MainForm form = new Run().Open();
			PropertyGrid panel = form.Get<PropertyGrid>("propGrid");
			ToolStripButton button = form.Get<ToolStripButton>("toolPropGrid");
			// Mono's font scaling opens the panel wider than 400 at the start: a click sets it to 400.
			button.PerformClick();
			if (panel.Width != 0)
			{
				button.PerformClick();
			}
			// Whatever the start width, the panel ends collapsed at 0, and one more click opens it
			// at 400.
			Assert.Equal(0, panel.Width);
			button.PerformClick();
			Assert.Equal(400, panel.Width);
		}

		[Fact]
		public void IniFileReadsTheKeyOfItsSection()
		{
			string ini = System.IO.Path.GetTempFileName();
			// The same key under another section, a section header in another case, a comment line
			// and spaces around '=' check that Read matches section and key without case and trims
			// them.
			System.IO.File.WriteAllText(ini, "[other]\nPATH_DB=no.db\n[Path]\n; comment\npath_db = /data/obveza.db\n");
			Assert.Equal("/data/obveza.db", new IniFile(ini).Read("PATH_DB", "path"));
			Assert.Equal("", new IniFile(ini).Read("MISSING", "path"));
		}
	}
}
