/*
 * Loads a DataSet file named by the first command-line argument once the startup timer first
 * ticks. It lists every relation's name, parent table, parent columns, child table and child
 * columns, indented, in the read-only Relations text box. It then adds one tab per table, each
 * holding a read-only grid bound to that table.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace DatasetViewer
{
	public partial class MainForm : Form
	{
		readonly string[] args;

		public MainForm(string[] args) 
		{
			this.args = args;
			InitializeComponent();
		}

		private DataSet ds;

		void TimerStartupTick(object sender, EventArgs e)
		{
			var tabPad = new string(' ', 2);
			// Stopping the timer first makes the load run only once; with no arguments the form
			// keeps only the empty Relations tab.
			timerStartup.Stop();

			if (args == null || args.Length == 0)
				return;

			ds = MyDataSet.ReadFromFile(args[0]);

			var sb = new StringBuilder();
			foreach (DataRelation r in ds.Relations)
			{
				sb.AppendLine(r.RelationName);
				sb.AppendLine(tabPad + r.ParentTable.TableName);
				sb.Append(tabPad);
				foreach (DataColumn pc in r.ParentColumns)
				{
					sb.Append(tabPad + pc.ColumnName);
				}
				sb.AppendLine();

				sb.AppendLine(tabPad + r.ChildTable.TableName);
				sb.Append(tabPad);
				foreach (DataColumn cc in r.ChildColumns)
				{
					sb.Append(tabPad + cc.ColumnName);
				}
				sb.AppendLine();
			}
			tbRelations.Text = sb.ToString();

			foreach (DataTable dt in ds.Tables)
			{
				var dgv = new DataGridView();
				var tb = new TabPage(dt.TableName);
				tabs.TabPages.Add(tb);
				dgv.Parent = tb;
				dgv.Dock = DockStyle.Fill;
				dgv.DataSource = dt;
				dgv.ReadOnly = true;
			}
		}
	}
}
