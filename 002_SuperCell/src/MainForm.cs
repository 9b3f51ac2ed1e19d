using System;
using System.IO;
using System.Windows.Forms;

namespace SuperCell
{
	/// <summary>
	/// The main window: the SuperGrid of the chosen sample, the quick compound bar beside it and
	/// the status of the super batch.
	/// </summary>
	public partial class MainForm : Form
	{
		/// <summary>
		/// The open main window.
		/// </summary>
		public static MainForm Mainform;

		/// <summary>
		/// XML file of the inspection-method map (InspectionMethodDataSet), in the user's
		/// application data unless set otherwise.
		/// </summary>
		public static string InspectionMethodMapFile = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			typeof(MainForm).Assembly.GetName().Name, "InspectionMethodMap.xml");

		public static readonly string UserName = Environment.UserName;
		public static readonly string DomainAndUsername = Environment.UserDomainName + "\\" + Environment.UserName;

		public SuperGrid SuperGrid;

		public MainForm(string[] args)
		{
			Mainform = this;
			InitializeComponent();
			Text = Application.ProductName;
			SuperGrid = new SuperGrid(pnGrid);
		}

		/// <summary>
		/// Makes the quick bar row of that compound the current one; a name not in the bar changes
		/// nothing.
		/// </summary>
		public void SelectQuickCompound(string compoundName)
		{
			foreach (DataGridViewRow row in dgvQuickBar.Rows)
			{
				if (string.Equals(row.Cells["QuickBarCompound"].Value as string, compoundName))
				{
					dgvQuickBar.CurrentCell = row.Cells["QuickBarCompound"];
					return;
				}
			}
		}

		/// <summary>
		/// Refills the quick compound bar from the grid, so amounts follow review changes.
		/// </summary>
		public void UpdateQuickJumpBar()
		{
			SuperGrid.FillQuickCompoundBar(dgvQuickBar);
		}

		/// <summary>
		/// Shows the focused cell's data in the quantitation host; done by the DDE link.
		/// </summary>
		public void NavigateToMassHunterData()
		{
		}
	}
}
