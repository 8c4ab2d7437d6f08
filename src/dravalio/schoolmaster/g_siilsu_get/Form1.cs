using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Text;
using System.Windows.Forms;

namespace dravalio.schoolmaster.g_siilsu_get
{
	// The sibling program's form, used here as a helper: only the members that hf_save_suhhang_weekplan calls.
	public class Form1 : Form
	{
		public Form1(int muu)
		{
		}

		public string get_fromfile(string path)
		{
			return File.ReadAllText(path, Encoding.UTF8);
		}

		// The most lines that any one cell needs when each of its lines is wrapped to width points.
		public int get_boxlines_array(string[] cells, float width, Font font)
		{
			int most = 1;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				foreach (string cell in cells)
				{
					int count = 0;
					foreach (string line in cell.Split(new string[] { "\r\n" }, StringSplitOptions.None))
					{
						int characters;
						int lines;
						graphics.MeasureString(line, font, new SizeF(width, 100000f), StringFormat.GenericTypographic, out characters, out lines);
						count += Math.Max(lines, 1);
					}
					most = Math.Max(most, count);
				}
			}
			return most;
		}

		// The cell text as HWPML paragraphs, one per line.
		public string get_tag2(string paraShape, string charShape, string text)
		{
			StringBuilder tag = new StringBuilder();
			foreach (string line in text.Split(new string[] { "\r\n" }, StringSplitOptions.None))
			{
				tag.Append("<P ParaShape=\"" + paraShape + "\" Style=\"0\"><TEXT CharShape=\"" + charShape + "\"><CHAR>" + SecurityElement.Escape(line) + "</CHAR></TEXT></P>");
			}
			return tag.ToString();
		}
	}
}
