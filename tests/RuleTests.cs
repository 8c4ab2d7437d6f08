/*
 * Checks two helpers: getIni matches section and key names without regard to case and gives "" for
 * a key under another section, a missing section or a missing file, while get_boxlines_array
 * counts each CRLF-separated line at least once and wraps long text.
 */
using System.Drawing;
using System.IO;
using inicls;
using Xunit;

namespace tests
{
	public class RuleTests
	{
		[Fact]
		public void GetIniGivesEmptyForWhatIsMissing()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "[login]\nayear = 5\n[other]\nuser=x_y\n");
			Assert.Equal("5", IniControl.getIni(file, "LOGIN", "AYear"));
			// user sits under [other], so the search inside [login] finds nothing and gives "".
			Assert.Equal("", IniControl.getIni(file, "login", "user"));
			Assert.Equal("", IniControl.getIni(file, "set", "ayear"));
			Assert.Equal("", IniControl.getIni(file + "x", "login", "ayear"));
		}

		[Fact]
		public void BoxLinesCountsBreaksAndWrapping()
		{
			dravalio.schoolmaster.g_siilsu_get.Form1 form = new dravalio.schoolmaster.g_siilsu_get.Form1(1);
			using (Font font = new Font("굴림체", 6f))
			{
				Assert.Equal(1, form.get_boxlines_array(new string[] { "", "ok" }, 64f, font));
				// The cell "b\r\nc\r\nd" splits into three short lines, so the highest count is 3.
				Assert.Equal(3, form.get_boxlines_array(new string[] { "a", "b\r\nc\r\nd" }, 64f, font));
				Assert.True(form.get_boxlines_array(new string[] { "one two three four five six seven eight nine ten" }, 64f, font) > 1);
			}
		}
	}
}
