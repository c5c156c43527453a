using System;

namespace obveza
{
	/// <summary>
	/// Reads the values of an INI file, "key=value" lines under "[section]" headers.
	/// </summary>
	public class IniFile
	{
		private string path;

		public IniFile(string _path)
		{
			path = _path;
		}

		/// <summary>
		/// Section and key are compared without case. A key that is not there gives "".
		/// </summary>
		public string Read(string _key, string _section)
		{
			string _current = null;
			foreach (string _raw in System.IO.File.ReadAllLines(path))
			{
				string _line = _raw.Trim();
				int _eq = _line.IndexOf('=');
				if (_line.StartsWith("[") && _line.EndsWith("]"))
				{
					_current = _line.Substring(1, _line.Length - 2).Trim();
				}
				else if (_eq > 0 && string.Equals(_current, _section, StringComparison.OrdinalIgnoreCase)
					&& string.Equals(_line.Substring(0, _eq).Trim(), _key, StringComparison.OrdinalIgnoreCase))
				{
					return _line.Substring(_eq + 1).Trim();
				}
			}
			return "";
		}
	}
}
