using System;
using System.IO;

namespace inicls
{
	public class IniControl
	{
		// The trimmed value of key in [section], or "" when the file, the section or the key is missing,
		// as GetPrivateProfileString gives it with an empty default.
		public static string getIni(string file, string section, string key)
		{
			if (!File.Exists(file))
			{
				return "";
			}
			bool inSection = false;
			foreach (string line in File.ReadAllLines(file))
			{
				string text = line.Trim();
				int equals = text.IndexOf('=');
				if (text.StartsWith("["))
				{
					inSection = string.Equals(text.Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase);
				}
				else if (inSection && equals > 0 && string.Equals(text.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
				{
					return text.Substring(equals + 1).Trim();
				}
			}
			return "";
		}
	}
}
