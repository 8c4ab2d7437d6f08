/*
 * Runs the weekly-plan save end to end in a fresh temporary copy of the built data files and
 * checks the document it writes, parsed as XML. The tests check table shape, header and cell
 * texts, month row spans, row heights, the changche column and another grade band. They also check
 * that a save failing partway leaves no file in the working folder open. Every test goes through
 * SaveTables and then reads cells by row and column index.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mono.Data.Sqlite;
using dravalio.schoolmaster.hf_save_suhhang_weekplan;
using Xunit;

// libgdiplus measures text with pango, which is not safe across threads, and the save uses the current directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	public class SaveTests
	{
		// Saves in a copy of the built working folder whose usd.ini names the grade, and reads the document.
		private static XElement[] SaveTables(bool changcheis, string grade)
		{
			// The separator is trimmed so that Substring(bin.Length + 1) below cuts exactly the
			// path relative to bin.
			string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
			string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			foreach (string pattern in new string[] { "*.ini", "*.mdb", "suh_w_pfdb_*" })
			{
				foreach (string file in Directory.GetFiles(bin, pattern, SearchOption.AllDirectories))
				{
					// Keeping the relative path puts files from subfolders at the same place under
					// work.
					string target = Path.Combine(work, file.Substring(bin.Length + 1));
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(file, target);
				}
			}
			Directory.CreateDirectory(Path.Combine(work, "hwp"));
			Environment.CurrentDirectory = work;
			// Only a literal "ayear=5" is replaced, so the copied usd.ini must hold it in that
			// exact form; for grade "5" the file stays unchanged.
			File.WriteAllText("usd.ini", File.ReadAllText("usd.ini").Replace("ayear=5", "ayear=" + grade));
			try
			{
				new Form1(1).save_suhang_weekplan_hml(changcheis);
			}
			catch (Win32Exception)
			{
				// Mono 6.8 cannot open the written document with its registered program.
			}
			// Descendants gives the TABLE elements in document order, which is the order the tests
			// index them in.
			return XDocument.Load(Path.Combine("hwp", "수행평가일정표.hwp")).Descendants("TABLE").ToArray();
		}

		private static XElement[] Rows(XElement table)
		{
			return table.Elements("ROW").ToArray();
		}

		private static string[] Texts(XElement row)
		{
			// The CHAR texts of a cell are joined with "\n", matching get_tag2's one paragraph per
			// line, so a two-line cell reads "x\ny".
			return row.Elements("CELL").Select(cell => string.Join("\n", cell.Descendants("CHAR").Select(text => text.Value))).ToArray();
		}

		[Fact]
		public void ButtonSavesBothTermsOfTheClass()
		{
			XElement[] tables = SaveTables(false, "5");
			Assert.Equal(2, tables.Length);
			Assert.Equal(new string[] { "월", "주", "기간", "국어", "도덕", "사회", "수학", "과학", "실과", "체육", "음악", "미술", "영어" }, Texts(Rows(tables[0])[2]));
			Assert.Equal("한빛초등학교 5학년 2반 2026학년도 2학기", Texts(Rows(tables[1])[1])[0]);
			// Take(4) compares only month, week, period and the first subject cell.
			Assert.Equal(new string[] { "3", "1", "2~6", "1. 시와 노래\n☞시 낭송" }, Texts(Rows(tables[0])[3]).Take(4));
			Assert.Equal("2. 분수의 덧셈\n☞분수 덧셈 계산하", Texts(Rows(tables[0])[4])[5]);
			Assert.Equal("Lesson 1\n☞Q&A 말하기", Texts(Rows(tables[0])[5])[12]);
			XElement[] secondTerm = Rows(tables[1]);
			Assert.Equal(6, secondTerm.Length);
			// The declared RowCount must agree with the ROW elements actually written.
			Assert.Equal("6", tables[1].Attribute("RowCount").Value);
			Assert.Equal(new string[] { "8", "1" }, Texts(secondTerm[3]).Take(2));
			Assert.Equal(new string[] { "9", "3" }, Texts(secondTerm[4]).Take(2));
			Assert.Equal("☞관찰 기록", Texts(secondTerm[4])[7]);
			Assert.Equal(new string[] { "계", "1", "0", "0", "0", "0" }, Texts(secondTerm[5]).Take(6));
		}

		[Fact]
		public void SaveThatFailsMidwayClosesTheDatabases()
		{
			// Each change names a database file, a statement and its one positional parameter, and
			// it alters data that the save then reads, so the save throws partway.
			foreach (string[] change in new string[][] { new string[] { "year_table.mdb", "delete from time_table where u1 = ?", "2" }, new string[] { "sm_md.mdb", "update ypone set pd = ?", "3.2" } })
			{
				// A fresh save first builds a new working folder and makes it current, so the
				// change applies to that copy.
				SaveTables(false, "5");
				using (SqliteConnection connection = new SqliteConnection("Data Source=" + change[0]))
				using (SqliteCommand command = new SqliteCommand(change[1], connection))
				{
					connection.Open();
					command.Parameters.Add(new SqliteParameter { Value = change[2] });
					command.ExecuteNonQuery();
				}
				// It stops on the changed data, not at the open of the written document.
				Assert.IsNotType<Win32Exception>(Assert.ThrowsAny<Exception>(() => new Form1(1).save_suhang_weekplan_hml(false)));
				// The files that this process holds open, as Linux lists them.
				Process ls = Process.Start(new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true });
				// Any target under the working folder in the fd listing means the failed save
				// still held one of its files open.
				Assert.DoesNotContain(Environment.CurrentDirectory, ls.StandardOutput.ReadToEnd());
			}
		}

		[Fact]
		public void PublicCallKeepsChangche()
		{
			XElement[] tables = SaveTables(true, "5");
			// With changcheis true the table has fourteen columns, one more than the thirteen
			// header cells of the plain save.
			Assert.Equal("14", tables[0].Attribute("ColCount").Value);
			Assert.Equal("창체", Texts(Rows(tables[0])[2])[13]);
			Assert.Equal("자율활동\n☞진로 발표", Texts(Rows(tables[0])[5])[13]);
		}

		[Fact]
		public void MonthRunsSpanAndRowsFillThePage()
		{
			XElement[] tables = SaveTables(false, "5");
			XElement[] rows = Rows(tables[0]);
			// The first month cell spans two rows, so the next row begins with its week number
			// instead of a month.
			Assert.Equal("2", rows[3].Elements("CELL").First().Attribute("RowSpan").Value);
			Assert.Equal(new string[] { "2", "9~13" }, Texts(rows[4]).Take(2));
			Assert.Equal(new string[] { "4", "3" }, Texts(rows[5]).Take(2));
			foreach (XElement table in tables)
			{
				// Skip(3) leaves out the three rows before the week rows, and each height is read
				// from the row's last cell.
				int[] heights = Rows(table).Skip(3).Select(row => int.Parse(row.Elements("CELL").Last().Attribute("Height").Value)).ToArray();
				Assert.Equal(1000, heights.Last());
				Assert.All(heights.Take(heights.Length - 1), height => Assert.Equal(heights[0], height));
				// Apart from the last row of 1000, the body rows share one height, and together
				// they fall short of 66090 by at most heights.Length − 2 units.
				Assert.InRange(66090 - heights.Sum(), 0, heights.Length - 2);
			}
		}

		[Fact]
		public void OtherGradeBandUsesItsFolder()
		{
			// Grade 3 yields twelve columns: the grade 5 header without 실과.
			XElement[] tables = SaveTables(false, "3");
			Assert.Equal("12", tables[0].Attribute("ColCount").Value);
			Assert.Equal(new string[] { "월", "주", "기간", "국어", "도덕", "사회", "수학", "과학", "체육", "음악", "미술", "영어" }, Texts(Rows(tables[0])[2]));
		}
	}
}
