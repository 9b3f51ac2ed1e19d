using System.Drawing;
using System.Windows.Forms;

namespace SuperCell;

/// <summary>
/// Licence check of the instruments whose data files are used. No instrument is licensed in this
/// program: every check tells the user so and blocks the usage of that instrument's files.
/// </summary>
public class LicenseForm : Form
{
    /// <summary>
    /// Set by every check; FindFiles skips every data file of a serial number whose check set it.
    /// </summary>
    public static bool BlockUsage;

    public static void CheckSerialNumber(string serialNumber, bool psModelOld)
    {
        BlockUsage = true;
        using var form = new LicenseForm(serialNumber);
        form.ShowDialog();
    }

    private LicenseForm(string serialNumber)
    {
        var lbMessage = new Label
        {
            Dock = DockStyle.Fill,
            Padding = new Padding(12),
            Text = "The instrument with serial number '" + serialNumber + "' is not licensed.\r\n" +
                   "Its data files cannot be used.",
        };
        var btOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        Controls.Add(lbMessage);
        Controls.Add(btOK);
        AcceptButton = CancelButton = btOK;
        ClientSize = new Size(380, 110);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "License";
    }
}
