/*
 * Builds a weekly performance-assessment schedule as HWP markup text and then opens the file.
 * save_suhang_weekplan_hml reads each term's weeks from one Access database and drops weeks with
 * no counted school days. It gathers each subject's assessment entries per week from another
 * database and sizes the rows so the table fills a fixed page height. Template fragments loaded
 * through a g_siilsu_get.Form1 instance go into one StringBuilder in a fixed order: preamble, then
 * for each term a table head, week rows and a total row, then the tail. The button calls it
 * without the 창체 column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using inicls;

namespace dravalio.schoolmaster.hf_save_suhhang_weekplan
{
	public class Form1 : Form
	{
		public Form1()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Takes an int that is not used and builds the same form as the parameterless constructor.
		/// </summary>
		public Form1(int muu)
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Shows the wait cursor and writes the schedule without the 창체 subject column.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
            Cursor.Current = Cursors.WaitCursor;
            this.save_suhang_weekplan_hml(false);
        }

        /// <summary>
        /// When changcheis is true, the 창체 subject stays in the subject list and the "c" template
        /// folders and their column layouts are used. Subjects, tag arrays, per-week cells and
        /// counts are all sized 11, so the grade's subject list must have at most 11 entries.
        /// </summary>
        public void save_suhang_weekplan_hml(bool changcheis)
		{
			// Helper instance whose get_fromfile, get_tag2 and get_boxlines_array calls supply
			// template text, cell markup and wrapped line counts.
			g_siilsu_get.Form1 form = new g_siilsu_get.Form1(1);
			using OleDbConnection oleDbConnection = new OleDbConnection(this.ConStr);
			oleDbConnection.Open();
			string cmdText = "Select stw From time_table where u1 = '2'";
			OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
			using OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
			oleDbDataReader.Read();
			// time_table must hold a row with u1 = '2' whose stw is an integer; only that first
			// row is read, and it becomes the second-term week offset.
			int weekOffset = int.Parse(oleDbDataReader[0].ToString());
			oleDbDataReader.Close();
			oleDbConnection.Close();
			// With st2week set to 1, second-term weeks are renumbered from 1. The offset is
			// reduced by one, so stw 20 gives offset 19, and plan week 20 prints as 1 and week 22
			// as 3.
			bool renumberSecondTerm = true;
			if (IniControl.getIni(".\\sett.ini", "set", "st2week") != "1")
			{
				renumberSecondTerm = false;
			}
			else
			{
				weekOffset--;
			}
			// 0 renders both terms, 1 only the first and 2 only the second; it is fixed at 0 here,
			// so both terms are produced on two pages.
			string termMode = "0";
			string title = "수행평가 일정표";
			List<string> months = new List<string>(30);
			List<string> weeks = new List<string>(30);
			List<string> periods = new List<string>(30);
			// The grade selects the template folder and the column geometry below. A grade outside
			// 1 to 6 leaves templateFolder empty and keeps the defaults 24, 9 and 165.
			string grade = IniControl.getIni(".\\usd.ini", "login", "ayear");
			string templateFolder = "";
			if (grade == "1" || grade == "2")
			{
				if (changcheis)
				{
					templateFolder = "12c";
				}
				else
				{
					templateFolder = "12";
				}
			}
			else if (grade == "3" || grade == "4")
			{
				if (changcheis)
				{
					templateFolder = "34c";
				}
				else
				{
					templateFolder = "34";
				}
			}
			else if (grade == "5" || grade == "6")
			{
				if (changcheis)
				{
					templateFolder = "56c";
				}
				else
				{
					templateFolder = "56";
				}
			}
			// The subject list normally has ",창체" removed; with changcheis it is reread whole.
			// Each name is also the name of a table in suh_s.mdb that is queried once per week.
			string subjectLine = IniControl.getIni(".\\orid.ini", "subjlong", grade).Replace(",창체", "");
			string[] subjects = subjectLine.Split(',');
			if (changcheis)
			{
				subjectLine = IniControl.getIni(".\\orid.ini", "subjlong", grade);
				subjects = subjectLine.Split(',');
			}
			// The head, week-cell and total-row tags for subject j share index j with subjects.
			string[] subjectTags = new string[]
			{
				"レ교과1",
				"レ교과2",
				"レ교과3",
				"レ교과4",
				"レ교과5",
				"レ교과6",
				"レ교과7",
				"レ교과8",
				"レ교과9",
				"レ교과a",
				"レ교과b"
			};
			string[] cellTags = new string[]
			{
				"レa1",
				"レa2",
				"レa3",
				"レa4",
				"レa5",
				"レa6",
				"レa7",
				"レa8",
				"レa9",
				"レaa",
				"レab"
			};
			string[] totalTags = new string[]
			{
				"レb",
				"レc",
				"レd",
				"レe",
				"レf",
				"レg",
				"レh",
				"レi",
				"レj",
				"レk",
				"レl"
			};
			int[] totalRowHeights = new int[]
			{
				1000,
				1000
			};
			// Each fragment file is this prefix plus a suffix such as 1pre, 2tablehead, 3row1,
			// 3row2, 3row3, cellmoon or 5tail.
			string templatePrefix = ".\\prt_db\\suh_weekplan\\" + templateFolder + "\\suh_w_pfdb_";
			// borderFill and endColumn go into the thick-border CELLZONE markup; cellWidth is the
			// column width passed to get_boxlines_array when measuring wrapped lines.
			int borderFill = 24;
			int endColumn = 9;
			float cellWidth = 165f;
			if (grade == "1" || grade == "2")
			{
				borderFill = 11;
				endColumn = 7;
				cellWidth = 127f;
				if (changcheis)
				{
					borderFill = 11;
					endColumn = 8;
					cellWidth = 102f;
				}
			}
			if (grade == "3" || grade == "4")
			{
				borderFill = 11;
				endColumn = 11;
				cellWidth = 70f;
				if (changcheis)
				{
					borderFill = 11;
					endColumn = 12;
					cellWidth = 64f;
				}
			}
			if (grade == "5" || grade == "6")
			{
				borderFill = 11;
				endColumn = 12;
				cellWidth = 64f;
				if (changcheis)
				{
					borderFill = 11;
					endColumn = 13;
					cellWidth = 57f;
				}
			}
			StringBuilder document = new StringBuilder(200000);
			StringBuilder buffer = new StringBuilder(15000);
			using OleDbConnection planConnection = new OleDbConnection(this.ConStr3);
			planConnection.Open();
			using OleDbConnection yearConnection = new OleDbConnection(this.ConStr);
			yearConnection.Open();
			using OleDbConnection scoreConnection = new OleDbConnection(this.ConStrS);
			scoreConnection.Open();
			string fontSetting = IniControl.getIni(".\\printhml.ini", "gyangsic", "gfont");
			// gfont must split on ロ into at least seven parts. Part 3 is both the measuring font
			// at 6 points and the レ폰트3 value, and parts 5 and 6 fill the background colours.
			string[] fontParts = fontSetting.Split('ロ');
			Font font = new Font(fontParts[3], 6f);
			string[] planTables = new string[]
			{
				"ypone",
				"yptwo"
			};
			// Non-empty sdan entries per subject, with one array per term, printed in each term's
			// total row.
			int[] firstTermCounts = new int[11];
			int[] secondTermCounts = new int[11];
			int[][] assessmentCounts = new int[][]
			{
				firstTermCounts,
				secondTermCounts
			};
			int firstTerm = 0;
			int lastTerm = 2;
			if (termMode == "1")
			{
				lastTerm = 1;
			}
			else if (termMode == "2")
			{
				firstTerm = 1;
			}
			for (int term = firstTerm; term < lastTerm; term++)
			{
				string termText = "1";
				if (term == 1)
				{
					// The second term clears the week lists so they hold only that term's rows.
					weeks.Clear();
					periods.Clear();
					months.Clear();
					termText = "2";
				}
				using OleDbConnection termConnection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj" + termText + ".mdb");
				termConnection.Open();
				// Each row gives the week number, the date range and the month; the row order here
				// is the table's row order, which the month spans rely on.
				string query = "Select pw, pd, pm From " + planTables[term] + " order by pw";
				OleDbCommand command = new OleDbCommand(query, planConnection);
				OleDbDataReader reader = command.ExecuteReader();
				while (reader.Read())
				{
					weeks.Add(reader[0].ToString());
					periods.Add(reader[1].ToString());
					months.Add(reader[2].ToString());
				}
				reader.Close();
				List<int> zoneSpans = new List<int>(12);
				List<int> monthSpans = new List<int>(30);
				List<string> subject1Cells = new List<string>(30);
				List<string> subject2Cells = new List<string>(30);
				List<string> subject3Cells = new List<string>(30);
				List<string> subject4Cells = new List<string>(30);
				List<string> subject5Cells = new List<string>(30);
				List<string> subject6Cells = new List<string>(30);
				List<string> subject7Cells = new List<string>(30);
				List<string> subject8Cells = new List<string>(30);
				List<string> subject9Cells = new List<string>(30);
				List<string> subject10Cells = new List<string>(30);
				List<string> subject11Cells = new List<string>(30);
				List<string>[] subjectCells = new List<string>[]
				{
					subject1Cells,
					subject2Cells,
					subject3Cells,
					subject4Cells,
					subject5Cells,
					subject6Cells,
					subject7Cells,
					subject8Cells,
					subject9Cells,
					subject10Cells,
					subject11Cells
				};
				List<int> rowHeights = new List<int>(30);
				List<int> rowLines = new List<int>(30);
				int totalHeight = 0;
				int removedCount = 0;
				for (int i = 0; i < weeks.Count; i++)
				{
					// weekCells holds this week's text per subject and is measured by
					// get_boxlines_array to get the row's line count.
					string[] weekCells = new string[]
					{
						"",
						"",
						"",
						"",
						"",
						"",
						"",
						"",
						"",
						"",
						""
					};
					int schoolDays = 0;
					// Weeks with no day whose ailsu is 1, 4 or 5 are removed from the table below.
					query = "Select count(ano) From year_table Where aweekt = ? and ailsu in ('1', '4', '5')";
					command = new OleDbCommand(query, yearConnection);
					command.Parameters.AddWithValue("@aweekt", weeks[i]);
					schoolDays = (int)command.ExecuteScalar();
					for (int j = 0; j < subjects.Length; j++)
					{
						string cellText = "";
						query = "Select sdan, summa, anae From " + subjects[j] + " where aweekt = ? and ahak = ? order by sgno, sno";
						command = new OleDbCommand(query, scoreConnection);
						command.Parameters.AddWithValue("@aweekt", int.Parse(weeks[i]));
						command.Parameters.AddWithValue("@ahak", termText);
						OleDbDataReader subjectReader = command.ExecuteReader();
						// Each entry becomes sdan plus a line starting with ☞ and summa, or anae
						// cut to 9 characters when summa is empty. The joined text is trimmed
						// before it is stored.
						while (subjectReader.Read())
						{
							string summary = subjectReader[1].ToString();
							if (summary == "" || summary == null)
							{
								string name = subjectReader[2].ToString();
								// With no summa, anae is shortened: over 9 characters keeps the
								// first 9.
								if (name.Length > 9)
								{
									summary = name.Substring(0, 9);
								}
								else
								{
									summary = name;
								}
							}
							cellText = cellText + subjectReader[0].ToString() + "\r\n☞" + summary + "\r\n";
							if (subjectReader[0].ToString() != "")
							{
								// Only entries with a non-empty sdan count toward the total row.
								assessmentCounts[term][j]++;
							}
						}
						subjectReader.Close();
						cellText = cellText.Trim();
						subjectCells[j].Add(cellText);
						weekCells[j] = cellText;
					}
					// One line gives a height of 700, and n lines give n*600+200, so 3 lines give
					// 2000. Only kept weeks get a height, so rowHeights lines up with the lists
					// after removal.
					if (schoolDays != 0)
					{
						int lines = form.get_boxlines_array(weekCells, cellWidth, font);
						rowLines.Add(lines);
						if (lines == 1)
						{
							rowHeights.Add(700);
							totalHeight += 700;
						}
						else
						{
							int height = lines * 600 + 200;
							rowHeights.Add(height);
							totalHeight += height;
						}
					}
					else
					{
						removedCount++;
						// Dropped weeks are marked with ヲ in every parallel list at the same
						// index; subject cell i was just added for week i, so the index matches.
						weeks[i] = "ヲ";
						periods[i] = "ヲ";
						months[i] = "ヲ";
						for (int subjectIndex = 0; subjectIndex < subjects.Length; subjectIndex++)
						{
							subjectCells[subjectIndex][i] = "ヲ";
						}
					}
				}
				// Each Remove deletes only the first ヲ, so it runs once per dropped week to keep
				// the lists aligned.
				for (int k = 0; k < removedCount; k++)
				{
					weeks.Remove("ヲ");
					periods.Remove("ヲ");
					months.Remove("ヲ");
					for (int subjectIndex = 0; subjectIndex < subjects.Length; subjectIndex++)
					{
						subjectCells[subjectIndex].Remove("ヲ");
					}
				}
				// Space left for week rows out of 66090 after the total row's fixed height.
				int remaining = 66090 - totalRowHeights[term] - totalHeight;
				// Rows are evened upward. At each level the lowest rows are raised to the next
				// distinct height while the budget lasts; when it cannot cover them, the rest is
				// split among those rows and growth stops. Raised rows match the next level, so
				// they rise again with it. For example, heights 700, 700 and 2000 with 3000 left:
				// both 700 rows become 2000 using 2600, leaving 400.
				List<int> distinctHeights = new List<int>();
				for (int row = 0; row < rowHeights.Count; row++)
				{
					if (!distinctHeights.Contains(rowHeights[row]))
					{
						distinctHeights.Add(rowHeights[row]);
					}
				}
				distinctHeights.Sort();
				bool canGrow = true;
				for (int level = 0; level < distinctHeights.Count - 1; level++)
				{
					int step = distinctHeights[level + 1] - distinctHeights[level];
					int sameCount = 0;
					for (int row = 0; row < rowHeights.Count; row++)
					{
						if (rowHeights[row] == distinctHeights[level])
						{
							sameCount++;
						}
					}
					if (sameCount * step <= remaining)
					{
						for (int row = 0; row < rowHeights.Count; row++)
						{
							if (rowHeights[row] == distinctHeights[level])
							{
								if (remaining - step <= -1)
								{
									canGrow = false;
									break;
								}
								rowHeights[row] += step;
								remaining -= step;
							}
						}
					}
					else
					{
						int share = remaining / sameCount;
						for (int row = 0; row < rowHeights.Count; row++)
						{
							if (rowHeights[row] == distinctHeights[level])
							{
								rowHeights[row] += share;
							}
						}
						remaining = 0;
						canGrow = false;
					}
					if (!canGrow)
					{
						break;
					}
				}
				// A leftover over 100 is spread evenly; in the example, 400 / 3 adds 133 to each
				// row.
				if (remaining > 100 && rowHeights.Count != 0)
				{
					int share = remaining / rowHeights.Count;
					for (int row = 0; row < rowHeights.Count; row++)
					{
						rowHeights[row] += share;
					}
				}
				// Walking backward, each month's first week gets the count of its consecutive
				// weeks and the others get 0, with レ meaning no month yet. Months 3, 3, 4 give
				// spans 2, 0, 1 after the reverse.
				int spanCount = 1;
				string currentMonth = "レ";
				for (int index = months.Count - 1; index >= 0; index--)
				{
					if (currentMonth != "レ")
					{
						if (months[index] == currentMonth)
						{
							monthSpans.Add(0);
							spanCount++;
						}
						else
						{
							monthSpans.Add(spanCount);
							spanCount = 1;
							currentMonth = months[index];
						}
					}
					else
					{
						currentMonth = months[index];
					}
				}
				if (currentMonth != "レ")
				{
					monthSpans.Add(spanCount);
				}
				monthSpans.Reverse();
				string tableHead = form.get_fromfile(templatePrefix + "2tablehead");
				string firstRow = form.get_fromfile(templatePrefix + "3row1");
				string nextRow = form.get_fromfile(templatePrefix + "3row2");
				string monthCell = form.get_fromfile(templatePrefix + "cellmoon");
				// The preamble and its font tags are added once, before the first table.
				if (term == 0 || termMode == "1" || termMode == "2")
				{
					document.Append(form.get_fromfile(templatePrefix + "1pre"));
					document.Replace("レ폰트1", fontParts[4]);
					document.Replace("レ폰트2", fontParts[0]);
					document.Replace("レ폰트3", fontParts[3]);
					document.Replace("レ폰트4", fontParts[1]);
					document.Replace("レ폰트5", fontParts[2]);
					document.Replace("レ배경색1", fontParts[5]);
					document.Replace("レ배경색2", fontParts[6]);
				}
				buffer.Append(tableHead);
				string[] userParts = IniControl.getIni(".\\usd.ini", "login", "user").Split('_');
				buffer.Replace("レ학교", userParts[0] + " " + userParts[1]);
				buffer.Replace("レ학년", IniControl.getIni(".\\inis.ini", "ayear", "ayear") + "학년도 " + termText + "학기");
				buffer.Replace("レ교과지도계획", title);
				for (int subjectIndex = 0; subjectIndex < subjects.Length; subjectIndex++)
				{
					buffer.Replace(subjectTags[subjectIndex], subjects[subjectIndex]);
				}
				// Each non-zero span becomes a thick-bordered zone. Data rows start at row 3, so
				// spans 2 and 1 give zones covering rows 3 to 4 and 5 to 5.
				int zoneCount = 0;
				zoneSpans.Clear();
				for (int index = 0; index < monthSpans.Count; index++)
				{
					if (monthSpans[index] != 0)
					{
						zoneSpans.Add(monthSpans[index]);
						zoneCount++;
					}
				}
				buffer.Replace("レ셀존카운트", zoneCount.ToString());
				string zoneHead = "<CELLZONE BorderFill=\"" + borderFill.ToString() + "\" EndColAddr=\"" + endColumn.ToString() + "\" EndRowAddr=\"";
				string zoneMiddle = "\" StartColAddr=\"0\" StartRowAddr=\"";
				string zoneTail = "\" />";
				int startRow = 3;
				int endRow = 2;
				string zones = "";
				for (int zone = 0; zone < zoneSpans.Count; zone++)
				{
					endRow += zoneSpans[zone];
					zones = zones + zoneHead + endRow.ToString() + zoneMiddle + startRow.ToString() + zoneTail;
					startRow += zoneSpans[zone];
				}
				buffer.Replace("レ셀존굵은선", zones);
				document.Append(buffer);
				buffer.Remove(0, buffer.Length);
				// Row addresses continue from 2, so the first week row is 3, matching the zone
				// starts.
				int rowNumber = 2;
				for (int week = 0; week < weeks.Count; week++)
				{
					rowNumber++;
					if (week == 0)
					{
						buffer.Append(firstRow);
					}
					else
					{
						buffer.Append(nextRow);
					}
					// For a continuing month, the week row drops the month cell markup, so only a
					// month's first week carries a cell spanning all its weeks. Any レ로스팬월 left
					// over becomes 1.
					if (monthSpans[week] == 0)
					{
						buffer.Replace(monthCell, "");
					}
					else
					{
						buffer.Replace("レ로스팬월", monthSpans[week].ToString());
					}
					buffer.Replace("レ로스팬월", "1");
					buffer.Replace("レ높", rowHeights[week].ToString());
					buffer.Replace("レ로에", rowNumber.ToString());
					buffer.Replace("월", months[week]);
					if (renumberSecondTerm && termText == "2")
					{
						int weekNumber = int.Parse(weeks[week]) - weekOffset;
						buffer.Replace("주", weekNumber.ToString());
					}
					else
					{
						buffer.Replace("주", weeks[week]);
					}
					// pd is split at ~ into start and end, and g1 and g2 take the part after the
					// first dot of each, so 3.4~3.8 gives 4 and 8.
					string[] dates = periods[week].Split('~');
					buffer.Replace("g1", dates[0].Split('.')[1]);
					buffer.Replace("g2", dates[1].Split('.')[1]);
					for (int subjectIndex = 0; subjectIndex < subjects.Length; subjectIndex++)
					{
						buffer.Replace(cellTags[subjectIndex], form.get_tag2("5", "8", subjectCells[subjectIndex][week]));
					}
					document.Append(buffer);
					buffer.Remove(0, buffer.Length);
				}
				// The total row takes the next address, the fixed 1000 height and this term's
				// counts, and its month cell reads 계.
				rowNumber++;
				buffer.Append(form.get_fromfile(templatePrefix + "3row3"));
				buffer.Replace("レ높", totalRowHeights[term].ToString());
				buffer.Replace("レ로에", rowNumber.ToString());
				if (term == 0)
				{
					for (int subjectIndex = 0; subjectIndex < subjects.Length; subjectIndex++)
					{
						buffer.Replace(totalTags[subjectIndex], assessmentCounts[0][subjectIndex].ToString());
					}
				}
				else
				{
					for (int subjectIndex = 0; subjectIndex < subjects.Length; subjectIndex++)
					{
						buffer.Replace(totalTags[subjectIndex], assessmentCounts[1][subjectIndex].ToString());
					}
				}
				buffer.Replace("월", "계");
				document.Append(buffer);
				buffer.Remove(0, buffer.Length);
				// The row-count and last-row tags are filled now, before the next term's head is
				// appended, so each table gets its own numbers.
				int rowCount = rowNumber + 1;
				document.Replace("レ로카운트", rowCount.ToString());
				document.Replace("レ엔드로", rowNumber.ToString());
				// When both terms are rendered, the first table is closed and a page break opens a
				// paragraph for the second.
				if (term == 0 && lastTerm == 2)
				{
					string pageBreak = "</TABLE><CHAR /></TEXT></P><P ColumnBreak=\"false\" PageBreak=\"true\" ParaShape=\"1\" Style=\"0\"><TEXT CharShape=\"2\">";
					document.Append(pageBreak);
				}
				termConnection.Close();
			}
			yearConnection.Close();
			scoreConnection.Close();
			planConnection.Close();
			// The tail closes the document. The text is written with StreamWriter's default UTF-8
			// encoding, and the file is then opened with its associated program.
			document.Append(form.get_fromfile(templatePrefix + "5tail"));
			font.Dispose();
			StreamWriter streamWriter = new StreamWriter(".\\hwp\\수행평가일정표.hwp");
			streamWriter.Write(document);
			streamWriter.Close();
			System.Diagnostics.Process.Start(".\\hwp\\수행평가일정표.hwp");
		}
		private void InitializeComponent()
		{
			this.button1 = new Button();
			base.SuspendLayout();
			this.button1.Location = new Point(126, 26);
			this.button1.Name = "button1";
			this.button1.Size = new Size(91, 25);
			this.button1.TabIndex = 0;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			base.AutoScaleDimensions = new SizeF(7f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(351, 208);
			base.Controls.Add(this.button1);
			base.Name = "Form1";
			this.Text = "수행평가-주별";
			base.ResumeLayout(false);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private IContainer components;
		private Button button1;
		/// <summary>
		/// These paths are relative to the working directory, like every ini and template path used
		/// above.
		/// </summary>
		private string ConStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb";
		private string ConStr3 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sm_md.mdb";
		private string ConStrS = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=suh_s.mdb";
	}
}
