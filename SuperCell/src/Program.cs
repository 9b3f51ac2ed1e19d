using System;
using System.Configuration;
using System.Windows.Forms;

namespace SuperCell
{
	static class Program
	{
		/// <summary>
		/// Folder of the quantitation host; CreateMhBatch starts its bin\QuantConsole.exe. Read from
		/// the appSettings key "MassHunterPath" of SuperCell.exe.config.
		/// </summary>
		public static string MassHunterPath
		{
			get { return ConfigurationManager.AppSettings["MassHunterPath"] ?? ""; }
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm(args));
		}
	}
}
