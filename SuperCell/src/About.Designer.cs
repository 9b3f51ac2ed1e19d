using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SuperCell
{
    public partial class About
    {
    	private IContainer components;
    	private System.Windows.Forms.Button btClose;
    	private System.Windows.Forms.LinkLabel llWebsite;
    	private System.Windows.Forms.LinkLabel llEmail;
    	private System.Windows.Forms.Label lbAppDescription;
    	private System.Windows.Forms.Label lbCopyright;
    	private System.Windows.Forms.Label lbVersion;
    	private System.Windows.Forms.Label lbAppName;
    	
    	/// <summary>
    	/// Disposes resources used by the form.
    	/// </summary>
    	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    	protected override void Dispose(bool disposing)
    	{
    		if (disposing) {
    			if (components != null) {
    				components.Dispose();
    			}
    		}
    		base.Dispose(disposing);
    	}
    	
    	/// <summary>
    	/// This method is required for Windows Forms designer support.
    	/// Do not change the method contents inside the source code editor. The Forms designer might
    	/// not be able to load this method if it was changed manually.
    	/// </summary>
    	private void InitializeComponent()
    	{
    		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
    		this.btClose = new System.Windows.Forms.Button();
    		this.llWebsite = new System.Windows.Forms.LinkLabel();
    		this.llEmail = new System.Windows.Forms.LinkLabel();
    		this.lbAppDescription = new System.Windows.Forms.Label();
    		this.lbCopyright = new System.Windows.Forms.Label();
    		this.lbVersion = new System.Windows.Forms.Label();
    		this.lbAppName = new System.Windows.Forms.Label();
    		this.SuspendLayout();
    		// 
    		// btClose
    		// 
    		this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
    		this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
    		this.btClose.Location = new System.Drawing.Point(365, 163);
    		this.btClose.Name = "btClose";
    		this.btClose.Size = new System.Drawing.Size(75, 23);
    		this.btClose.TabIndex = 0;
    		this.btClose.Text = "Close";
    		this.btClose.UseVisualStyleBackColor = true;
    		// 
    		// llWebsite
    		// 
    		this.llWebsite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
    		this.llWebsite.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
    		this.llWebsite.Location = new System.Drawing.Point(247, 124);
    		this.llWebsite.Name = "llWebsite";
    		this.llWebsite.Size = new System.Drawing.Size(128, 13);
    		this.llWebsite.TabIndex = 1;
    		this.llWebsite.TabStop = true;
    		this.llWebsite.Text = "www.vendor.example";
    		this.llWebsite.TextAlign = System.Drawing.ContentAlignment.TopRight;
    		this.llWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LlWebsiteLinkClicked);
    		// 
    		// llEmail
    		// 
    		this.llEmail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
    		this.llEmail.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
    		this.llEmail.Location = new System.Drawing.Point(433, 124);
    		this.llEmail.Name = "llEmail";
    		this.llEmail.Size = new System.Drawing.Size(124, 13);
    		this.llEmail.TabIndex = 2;
    		this.llEmail.TabStop = true;
    		this.llEmail.Text = "info@vendor.example";
    		this.llEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LlEmailLinkClicked);
    		// 
    		// lbAppDescription
    		// 
    		this.lbAppDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    					| System.Windows.Forms.AnchorStyles.Right)));
    		this.lbAppDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    		this.lbAppDescription.Location = new System.Drawing.Point(12, 34);
    		this.lbAppDescription.Name = "lbAppDescription";
    		this.lbAppDescription.Size = new System.Drawing.Size(781, 43);
    		this.lbAppDescription.TabIndex = 3;
    		this.lbAppDescription.Text = "Description";
    		this.lbAppDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    		// 
    		// lbCopyright
    		// 
    		this.lbCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
    		this.lbCopyright.Location = new System.Drawing.Point(433, 94);
    		this.lbCopyright.Name = "lbCopyright";
    		this.lbCopyright.Size = new System.Drawing.Size(124, 13);
    		this.lbCopyright.TabIndex = 4;
    		this.lbCopyright.Text = "Copyright {0:yyyy}";
    		// 
    		// lbVersion
    		// 
    		this.lbVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
    		this.lbVersion.Location = new System.Drawing.Point(247, 94);
    		this.lbVersion.Name = "lbVersion";
    		this.lbVersion.Size = new System.Drawing.Size(128, 13);
    		this.lbVersion.TabIndex = 5;
    		this.lbVersion.Text = "Version {0}";
    		this.lbVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
    		// 
    		// lbAppName
    		// 
    		this.lbAppName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
    					| System.Windows.Forms.AnchorStyles.Right)));
    		this.lbAppName.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    		this.lbAppName.Location = new System.Drawing.Point(12, 9);
    		this.lbAppName.Name = "lbAppName";
    		this.lbAppName.Size = new System.Drawing.Size(781, 25);
    		this.lbAppName.TabIndex = 6;
    		this.lbAppName.Text = "Name";
    		this.lbAppName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
    		// 
    		// About
    		// 
    		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    		this.ClientSize = new System.Drawing.Size(805, 207);
    		this.Controls.Add(this.lbAppName);
    		this.Controls.Add(this.lbVersion);
    		this.Controls.Add(this.lbCopyright);
    		this.Controls.Add(this.lbAppDescription);
    		this.Controls.Add(this.llEmail);
    		this.Controls.Add(this.llWebsite);
    		this.Controls.Add(this.btClose);
    		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
    		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
    		this.MaximizeBox = false;
    		this.MinimizeBox = false;
    		this.Name = "About";
    		this.Text = "About";
    		this.ResumeLayout(false);
    	}
    }
}
