/*
 * Starts the application with visual styles and shows the single-button schedule form.
 */
using System;
using System.Windows.Forms;

namespace dravalio.schoolmaster.hf_save_suhhang_weekplan
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
