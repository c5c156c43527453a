using System.ComponentModel;

namespace obveza
{
	/// <summary>
	/// Values are those of System.Net.Mail.MailPriority, in its order, as CompileMail casts them.
	/// </summary>
	public enum PriorityToSend
	{
		Normal,
		Low,
		High
	}

	/// <summary>
	/// Whom the mail greets: the father, the mother, both, or the record's NOMINATIVO.
	/// </summary>
	public enum PriorityToType
	{
		Nominativo,
		Padre,
		Madre,
		Entrambi
	}

	/// <summary>
	/// The mail's settings, edited in the main window's property grid and read before each send.
	/// </summary>
	public class MailModel
	{
		/// <summary>
		/// Path of the file to attach; null asks before sending without one.
		/// </summary>
		public string Allegati { get; set; }
		public string Cc { get; set; }
		public string Ccn { get; set; }
		public PriorityToSend EmailToSendPriority { get; set; }
		public PriorityToType EmailToTypePriority { get; set; } = PriorityToType.Entrambi;
		public string Firma { get; set; }
		public string Oggetto { get; set; }
		public bool Notificalettura { get; set; }

		/// <summary>
		/// Body lines; [nominativo], [annotazioni] and [adesso] are replaced for each record.
		/// </summary>
		[Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public string[] Righe { get; set; } = new string[0];
	}
}
