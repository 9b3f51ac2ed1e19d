/*
 * Shows an About dialog filled from the application's product metadata and assembly description.
 * The static constructor reads these once per process, and each instance writes them into the
 * designer's placeholder texts. The two link labels open their own text through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SuperCell
{
    public partial class About : Form
    {
    	
    	public static string AppName, Version, Description;
    	
    	static About()
    	{
    		Version = Application.ProductVersion;
    		var m = System.Text.RegularExpressions.Regex.Match(Version, @"(\d+\.\d+)");
    		if (m.Groups.Count > 0)
    			Version = m.Groups[1].Value;
    		AppName = Application.ProductName;
    		Description = "";
    		var atype = typeof(System.Reflection.AssemblyDescriptionAttribute);
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			if (System.Attribute.IsDefined(assembly, atype)) {
			    Description = ((System.Reflection.AssemblyDescriptionAttribute)System.Attribute.GetCustomAttribute(assembly, atype)).Description;
			}
    	}    	
    	
    	public About()
    	{
    		InitializeComponent();
    		lbVersion.Text = string.Format(lbVersion.Text, Version);
    		lbAppName.Text = AppName;
    		lbAppDescription.Text = Description;
            // The designer text holds "{0:yyyy}", so only the current year is shown.
            lbCopyright.Text = string.Format(lbCopyright.Text, DateTime.Now);
    	}

        private void LlEmailLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        	var procStartInfo = new ProcessStartInfo { UseShellExecute = true, Verb = "open", FileName = "mailto:" + llEmail.Text };
        	Process.Start(procStartInfo);
    	}

        private void LlWebsiteLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
        	var procStartInfo = new ProcessStartInfo { UseShellExecute = true, Verb = "open", FileName = "http://" + llWebsite.Text };
        	Process.Start(procStartInfo);
        }
    }
}
