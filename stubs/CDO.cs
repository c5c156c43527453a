// Stand-in for CDO (Collaboration Data Objects, a Windows COM library), which Mono does not have: the
// members that MainForm calls, handing the message on to System.Net.Mail.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;

namespace CDO
{
	public enum CdoDSNOptions
	{
		cdoDSNSuccess = 4
	}

	public class Field
	{
		public object Value { get; set; }
	}

	/// <summary>
	/// Named fields; a field that is read before it is set is created empty.
	/// </summary>
	public class Fields : Dictionary<string, Field>
	{
		public new Field this[string name]
		{
			get
			{
				if (!TryGetValue(name, out Field _field))
				{
					Add(name, _field = new Field());
				}
				return _field;
			}
		}

		/// <summary>
		/// Values are kept as they are set, so there is nothing left to commit.
		/// </summary>
		public void Update()
		{
		}

		internal string Text(string name)
		{
			return Convert.ToString(this[name].Value);
		}
	}

	public class Configuration
	{
		public Fields Fields { get; } = new Fields();
	}

	public class Message
	{
		private const string Schema = "http://schemas.microsoft.com/cdo/configuration/";
		private const string MailHeader = "urn:schemas:mailheader:";
		private List<string> attachments = new List<string>();

		public Configuration Configuration { get; set; } = new Configuration();
		public Fields Fields { get; } = new Fields();
		public string From { get; set; }
		public string Sender { get; set; }
		public string To { get; set; }
		public string CC { get; set; }
		public string BCC { get; set; }
		public string Subject { get; set; }
		public string TextBody { get; set; }
		public string Organization { get; set; }
		public CdoDSNOptions DSNOptions { get; set; }

		public void AddAttachment(string URL, string UserName, string Password)
		{
			attachments.Add(URL);
		}

		/// <summary>
		/// Delivers to the SMTP server set in the configuration. The message's header fields
		/// (urn:schemas:mailheader:) go into the mail as headers, and so does its importance
		/// (urn:schemas:httpmail:importance). Sender is a display name here, not a mailbox, so it
		/// is not sent.
		/// </summary>
		public void Send()
		{
			Fields _config = Configuration.Fields;
			// Mono's MailMessage does not dispose its attachments, which hold their files open.
			using (MailMessage _mail = new MailMessage())
			using (_mail.Attachments)
			{
				_mail.From = new MailAddress(From);
				_mail.To.Add(To);
				if (!string.IsNullOrEmpty(CC))
				{
					_mail.CC.Add(CC);
				}
				if (!string.IsNullOrEmpty(BCC))
				{
					_mail.Bcc.Add(BCC);
				}
				_mail.Subject = Subject;
				_mail.Body = TextBody;
				if (!string.IsNullOrEmpty(Organization))
				{
					_mail.Headers["Organization"] = Organization;
				}
				foreach (KeyValuePair<string, Field> _field in Fields.Where(f => f.Key.StartsWith(MailHeader)))
				{
					_mail.Headers[_field.Key.Substring(MailHeader.Length)] = Convert.ToString(_field.Value.Value);
				}
				if (Fields.Text("urn:schemas:httpmail:importance") != "")
				{
					_mail.Headers["Importance"] = Fields.Text("urn:schemas:httpmail:importance");
				}
				foreach (string _file in attachments)
				{
					_mail.Attachments.Add(new Attachment(_file));
				}
				if (DSNOptions == CdoDSNOptions.cdoDSNSuccess)
				{
					_mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnSuccess;
				}
				SmtpClient _client = new SmtpClient(_config.Text(Schema + "smtpserver"), Convert.ToInt32(_config.Text(Schema + "smtpserverport")));
				_client.EnableSsl = Convert.ToBoolean(_config[Schema + "smtpusessl"].Value);
				// 1 is basic authentication with the user and password of the configuration.
				if (_config.Text(Schema + "smtpauthenticate") == "1")
				{
					_client.Credentials = new System.Net.NetworkCredential(_config.Text(Schema + "sendusername"), _config.Text(Schema + "sendpassword"));
				}
				_client.Send(_mail);
			}
		}
	}
}
