/*
 * Guides the user through installing a license key file, or opens a purchase or trial web page in
 * the browser, across six pages kept by wizardForm in a fixed order. wizardForm_Next sets how many
 * pages each Next moves, based on the current page and the chosen task, and validates the key file
 * before the agreement page. wizardForm_PageShown first grants the full button set, then narrows
 * it per page through the Set...PageButtons helpers, which the checkbox, radio and text events
 * also call. Showing the final page installs the key from fileName and fills in the holder
 * summary. Load restores the welcome page's DontShow flag and the agreement text, and Finish saves
 * the flag.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using Alvono.Licensing.VMI;
using UtilityLibrary.Wizards;

namespace Alvono.Inox.AdministrationApplication
{
	/// <summary>
	/// License wizard form allows installation of product license key,
	/// of request for 30-day trial license key.
	// Implements custom license installer interface.
	/// </summary>
	public class LicenseWizard : System.Windows.Forms.Form, ILicenseInstaller
	{
		// index of pages in collection
		private const int TaskSelectionPageIndex = 1;
		/// <summary>
		/// These values must match both the Index given to each page in InitializeComponent and the
		/// order of Pages.AddRange; the welcome page is index 0.
		/// </summary>
		private const int FileSelectionPageIndex = 2;
		private const int LicenseAgreementPageIndex = 3;
		private const int WebPageIndex = 4;
		private const int FinishPageIndex = 5;

		// messages
		private const string SelectionMissingMessage = "Task must be selected to continue"; 
		/// <summary>
		/// {0} takes the host name and {1} the license holder name. The designer assigns this text
		/// unformatted, and it is formatted only after a key file passes validation in
		/// wizardForm_Next.
		/// </summary>
		private const string ConfirmationText =
			"Installation at computer {0} is done by or on behalf of license holder which is \"{1}\"";
		/// <summary>
		/// Formatted in InstallLicenseKey from the installed license details: name, product name,
		/// count and code, in that order.
		/// </summary>
		private const string LicenseHolderText =
			"License holder: {0}\nLicensed product: {1} (x{2})\nLicense code: {3}"; 
		// urls
		private const string PurchaseUrl = "http://www.software-vendor.example/inox/buy/";
		private const string TrialUrl = "http://www.software-vendor.example/inox/try/";


		// wizard pages
		private UtilityLibrary.Wizards.WizardForm wizardForm;
		private UtilityLibrary.Wizards.WizardWelcomePage wizardWelcomePage;
		private UtilityLibrary.Wizards.WizardPageBase wizardTaskSelectionPage;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private UtilityLibrary.Wizards.WizardPageBase wizardInstallKeyPage;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button browseButton;
		private UtilityLibrary.Wizards.WizardPageBase wizardAgreementPage;
		private System.Windows.Forms.Label label5;
		private UtilityLibrary.Wizards.WizardPageBase wizardWebPage;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		// controls
		private System.Windows.Forms.RadioButton taskPurchase;
		private System.Windows.Forms.RadioButton taskInstallKey;
		private System.Windows.Forms.RadioButton taskTry;
		private System.Windows.Forms.TextBox fileName;
		private System.Windows.Forms.OpenFileDialog openLicenseDialog;
		private System.Windows.Forms.CheckBox agreementAccepted;
		private System.Windows.Forms.CheckBox ownerConfirmed;
		private UtilityLibrary.Wizards.WizardFinalPage wizardFinalPage;
		private System.Windows.Forms.LinkLabel webPageLink;
		private System.Windows.Forms.TextBox licenseAgreement;
		private System.Windows.Forms.ImageList headerImage;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Shown in the confirmation text and passed to ProductLicense when the key is installed.
		/// </summary>
		private HostName hostName;


		/// <summary>
		/// Builds its own HostName, where the other constructor takes one from the caller.
		/// </summary>
		public LicenseWizard()
		{
			InitializeComponent();
			hostName = new HostName();
		}
		
		/// <summary>
		/// Set parameters of the wizard form
		/// </summary>
		/// <param name="hostName">information about the host</param>
		public LicenseWizard(HostName hostName)
		{
			InitializeComponent();
			this.hostName = hostName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseWizard));
			this.wizardForm = new UtilityLibrary.Wizards.WizardForm();
			this.wizardWelcomePage = new UtilityLibrary.Wizards.WizardWelcomePage();
			this.headerImage = new System.Windows.Forms.ImageList(this.components);
			this.wizardTaskSelectionPage = new UtilityLibrary.Wizards.WizardPageBase();
			this.label3 = new System.Windows.Forms.Label();
			this.taskPurchase = new System.Windows.Forms.RadioButton();
			this.label2 = new System.Windows.Forms.Label();
			this.taskInstallKey = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.taskTry = new System.Windows.Forms.RadioButton();
			this.wizardInstallKeyPage = new UtilityLibrary.Wizards.WizardPageBase();
			this.browseButton = new System.Windows.Forms.Button();
			this.fileName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.wizardAgreementPage = new UtilityLibrary.Wizards.WizardPageBase();
			this.licenseAgreement = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.ownerConfirmed = new System.Windows.Forms.CheckBox();
			this.agreementAccepted = new System.Windows.Forms.CheckBox();
			this.wizardWebPage = new UtilityLibrary.Wizards.WizardPageBase();
			this.webPageLink = new System.Windows.Forms.LinkLabel();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.wizardFinalPage = new UtilityLibrary.Wizards.WizardFinalPage();
			this.openLicenseDialog = new System.Windows.Forms.OpenFileDialog();
			this.wizardTaskSelectionPage.SuspendLayout();
			this.wizardInstallKeyPage.SuspendLayout();
			this.wizardAgreementPage.SuspendLayout();
			this.wizardWebPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// wizardForm
			// 
			this.wizardForm.CausesValidation = false;
			this.wizardForm.Location = new System.Drawing.Point(0, 0);
			this.wizardForm.Name = "wizardForm";
			this.wizardForm.PageIndex = 0;
			this.wizardForm.Pages.AddRange(new UtilityLibrary.Wizards.WizardPageBase[] {
																							this.wizardWelcomePage,
																							this.wizardTaskSelectionPage,
																							this.wizardInstallKeyPage,
																							this.wizardAgreementPage,
																							this.wizardWebPage,
																							this.wizardFinalPage});
			this.wizardForm.Size = new System.Drawing.Size(496, 372);
			this.wizardForm.TabIndex = 0;
			this.wizardForm.WizardButtons = ((((UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Next) 
				| UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel) 
				| UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help) 
				| UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon);
			this.wizardForm.WizardClosed += new System.EventHandler(this.wizardForm_WizardClosed);
			this.wizardForm.Finish += new UtilityLibrary.Wizards.WizardForm.WizardNextEventHandler(this.wizardForm_Finish);
			this.wizardForm.Back += new UtilityLibrary.Wizards.WizardForm.WizardNextEventHandler(this.wizardForm_Back);
			this.wizardForm.PageShown += new UtilityLibrary.Wizards.WizardForm.WizardNextEventHandler(this.wizardForm_PageShown);
			this.wizardForm.Next += new UtilityLibrary.Wizards.WizardForm.WizardNextEventHandler(this.wizardForm_Next);
			// 
			// wizardWelcomePage
			// 
			this.wizardWelcomePage.BackColor = System.Drawing.Color.White;
			this.wizardWelcomePage.Description = "This wizard will guide your through process of obtaining and installing license " +
				"key required for product activation.";
			this.wizardWelcomePage.Description2 = "";
			this.wizardWelcomePage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardWelcomePage.ImageIndex = 0;
			this.wizardWelcomePage.ImageList = this.headerImage;
			this.wizardWelcomePage.Index = 0;
			this.wizardWelcomePage.Location = new System.Drawing.Point(0, 0);
			this.wizardWelcomePage.Name = "wizardWelcomePage";
			this.wizardWelcomePage.Size = new System.Drawing.Size(496, 325);
			this.wizardWelcomePage.TabIndex = 0;
			this.wizardWelcomePage.Title = "Welcome to the License Wizard";
			this.wizardWelcomePage.WelcomePage = true;
			this.wizardWelcomePage.WizardPageParent = this.wizardForm;
			// 
			// headerImage
			// 
			this.headerImage.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("headerImage.ImageStream")));
			this.headerImage.TransparentColor = System.Drawing.Color.Transparent;
			this.headerImage.Images.SetKeyName(0, "61x61.png");
			// 
			// wizardTaskSelectionPage
			// 
			this.wizardTaskSelectionPage.Controls.Add(this.label3);
			this.wizardTaskSelectionPage.Controls.Add(this.taskPurchase);
			this.wizardTaskSelectionPage.Controls.Add(this.label2);
			this.wizardTaskSelectionPage.Controls.Add(this.taskInstallKey);
			this.wizardTaskSelectionPage.Controls.Add(this.label1);
			this.wizardTaskSelectionPage.Controls.Add(this.taskTry);
			this.wizardTaskSelectionPage.Description = "Select product activation task you want to achieve.";
			this.wizardTaskSelectionPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardTaskSelectionPage.Index = 1;
			this.wizardTaskSelectionPage.Location = new System.Drawing.Point(0, 0);
			this.wizardTaskSelectionPage.Name = "wizardTaskSelectionPage";
			this.wizardTaskSelectionPage.Size = new System.Drawing.Size(480, 261);
			this.wizardTaskSelectionPage.TabIndex = 0;
			this.wizardTaskSelectionPage.Title = "Choose Product Activation Task";
			this.wizardTaskSelectionPage.WizardPageParent = this.wizardForm;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(40, 104);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(400, 40);
			this.label3.TabIndex = 5;
			this.label3.Text = "Select this option if you want to purchase the software. After purchase you will " +
				"receive permanent license key which will alow you to use the software without an" +
				"y limitations.";
			// 
			// taskPurchase
			// 
			this.taskPurchase.Location = new System.Drawing.Point(24, 80);
			this.taskPurchase.Name = "taskPurchase";
			this.taskPurchase.Size = new System.Drawing.Size(432, 24);
			this.taskPurchase.TabIndex = 4;
			this.taskPurchase.Text = "Purchase permanent license key";
			this.taskPurchase.CheckedChanged += new System.EventHandler(this.task_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(40, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(400, 32);
			this.label2.TabIndex = 3;
			this.label2.Text = "Select this option if you already have your license key and want to activate pro" +
				"duct using it.";
			// 
			// taskInstallKey
			// 
			this.taskInstallKey.Location = new System.Drawing.Point(24, 16);
			this.taskInstallKey.Name = "taskInstallKey";
			this.taskInstallKey.Size = new System.Drawing.Size(432, 24);
			this.taskInstallKey.TabIndex = 2;
			this.taskInstallKey.Text = "Install my license key";
			this.taskInstallKey.CheckedChanged += new System.EventHandler(this.task_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(40, 184);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(400, 56);
			this.label1.TabIndex = 1;
			this.label1.Text = resources.GetString("label1.Text");
			// 
			// taskTry
			// 
			this.taskTry.Location = new System.Drawing.Point(24, 160);
			this.taskTry.Name = "taskTry";
			this.taskTry.Size = new System.Drawing.Size(432, 24);
			this.taskTry.TabIndex = 0;
			this.taskTry.Text = "Request free license key for 30-day trial version";
			this.taskTry.CheckedChanged += new System.EventHandler(this.task_CheckedChanged);
			// 
			// wizardInstallKeyPage
			// 
			this.wizardInstallKeyPage.Controls.Add(this.browseButton);
			this.wizardInstallKeyPage.Controls.Add(this.fileName);
			this.wizardInstallKeyPage.Controls.Add(this.label4);
			this.wizardInstallKeyPage.Description = "Enter the full path of license key file.";
			this.wizardInstallKeyPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardInstallKeyPage.Index = 2;
			this.wizardInstallKeyPage.Location = new System.Drawing.Point(0, 0);
			this.wizardInstallKeyPage.Name = "wizardInstallKeyPage";
			this.wizardInstallKeyPage.Size = new System.Drawing.Size(480, 261);
			this.wizardInstallKeyPage.TabIndex = 0;
			this.wizardInstallKeyPage.Title = "Select License Key File";
			this.wizardInstallKeyPage.WizardPageParent = this.wizardForm;
			// 
			// browseButton
			// 
			this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.browseButton.Location = new System.Drawing.Point(360, 64);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(80, 25);
			this.browseButton.TabIndex = 2;
			this.browseButton.Text = "&Browse...";
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// fileName
			// 
			this.fileName.Location = new System.Drawing.Point(40, 64);
			this.fileName.Name = "fileName";
			this.fileName.Size = new System.Drawing.Size(312, 20);
			this.fileName.TabIndex = 1;
			this.fileName.TextChanged += new System.EventHandler(this.fileName_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(432, 16);
			this.label4.TabIndex = 0;
			this.label4.Text = "&License key file location:";
			// 
			// wizardAgreementPage
			// 
			this.wizardAgreementPage.Controls.Add(this.licenseAgreement);
			this.wizardAgreementPage.Controls.Add(this.label5);
			this.wizardAgreementPage.Controls.Add(this.ownerConfirmed);
			this.wizardAgreementPage.Controls.Add(this.agreementAccepted);
			this.wizardAgreementPage.Description = "Read and accept End User License Agreement conditions";
			this.wizardAgreementPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardAgreementPage.Index = 3;
			this.wizardAgreementPage.Location = new System.Drawing.Point(0, 0);
			this.wizardAgreementPage.Name = "wizardAgreementPage";
			this.wizardAgreementPage.Size = new System.Drawing.Size(480, 261);
			this.wizardAgreementPage.TabIndex = 0;
			this.wizardAgreementPage.Title = "License Agreement";
			this.wizardAgreementPage.WizardPageParent = this.wizardForm;
			// 
			// licenseAgreement
			// 
			this.licenseAgreement.AcceptsReturn = true;
			this.licenseAgreement.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.licenseAgreement.Location = new System.Drawing.Point(40, 24);
			this.licenseAgreement.Multiline = true;
			this.licenseAgreement.Name = "licenseAgreement";
			this.licenseAgreement.ReadOnly = true;
			this.licenseAgreement.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.licenseAgreement.Size = new System.Drawing.Size(400, 168);
			this.licenseAgreement.TabIndex = 4;
			this.licenseAgreement.Text = "License Agreement text is not available. \r\nContact Alvono Software Technical Sup" +
				"port.";
			this.licenseAgreement.WordWrap = false;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(24, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(171, 13);
			this.label5.TabIndex = 3;
			this.label5.Text = "Software User License Agreement:";
			// 
			// ownerConfirmed
			// 
			this.ownerConfirmed.Location = new System.Drawing.Point(24, 216);
			this.ownerConfirmed.Name = "ownerConfirmed";
			this.ownerConfirmed.Size = new System.Drawing.Size(424, 32);
			this.ownerConfirmed.TabIndex = 1;
			this.ownerConfirmed.Text = ConfirmationText;
			this.ownerConfirmed.CheckedChanged += new System.EventHandler(this.agreement_CheckedChanged);
			// 
			// agreementAccepted
			// 
			this.agreementAccepted.Location = new System.Drawing.Point(24, 200);
			this.agreementAccepted.Name = "agreementAccepted";
			this.agreementAccepted.Size = new System.Drawing.Size(424, 16);
			this.agreementAccepted.TabIndex = 0;
			this.agreementAccepted.Text = "I accept End User License Agreement conditions";
			this.agreementAccepted.CheckedChanged += new System.EventHandler(this.agreement_CheckedChanged);
			// 
			// wizardWebPage
			// 
			this.wizardWebPage.Controls.Add(this.webPageLink);
			this.wizardWebPage.Controls.Add(this.label8);
			this.wizardWebPage.Controls.Add(this.label7);
			this.wizardWebPage.Controls.Add(this.label6);
			this.wizardWebPage.Description = "Complete action at opened web site page and return to License Wizard.";
			this.wizardWebPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardWebPage.Index = 4;
			this.wizardWebPage.Location = new System.Drawing.Point(0, 0);
			this.wizardWebPage.Name = "wizardWebPage";
			this.wizardWebPage.Size = new System.Drawing.Size(480, 261);
			this.wizardWebPage.TabIndex = 0;
			this.wizardWebPage.Title = "Web Site Opened";
			this.wizardWebPage.WizardPageParent = this.wizardForm;
			// 
			// webPageLink
			// 
			this.webPageLink.AutoSize = true;
			this.webPageLink.Location = new System.Drawing.Point(40, 128);
			this.webPageLink.Name = "webPageLink";
			this.webPageLink.Size = new System.Drawing.Size(55, 13);
			this.webPageLink.TabIndex = 3;
			this.webPageLink.TabStop = true;
			this.webPageLink.Text = "linkLabel1";
			this.webPageLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.webPageLink_LinkClicked);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(24, 112);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(110, 13);
			this.label8.TabIndex = 2;
			this.label8.Text = "Web page address is:";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(24, 72);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(424, 32);
			this.label7.TabIndex = 1;
			this.label7.Text = "When you receive your license key file: return to License Wizard, click Back, and" +
				" finish installation of the license key.";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(24, 32);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(424, 32);
			this.label6.TabIndex = 0;
			this.label6.Text = "License Wizard has opened separate window of your internet browser. It contains " +
				"web site page which allows you to obtain license key file.";
			// 
			// wizardFinalPage
			// 
			this.wizardFinalPage.BackColor = System.Drawing.Color.White;
			this.wizardFinalPage.Description = "License Wizard successfully installed license key.";
			this.wizardFinalPage.Description2 = "";
			this.wizardFinalPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wizardFinalPage.FinishPage = true;
			this.wizardFinalPage.ImageIndex = 0;
			this.wizardFinalPage.ImageList = this.headerImage;
			this.wizardFinalPage.Index = 5;
			this.wizardFinalPage.Location = new System.Drawing.Point(0, 0);
			this.wizardFinalPage.Name = "wizardFinalPage";
			this.wizardFinalPage.Size = new System.Drawing.Size(496, 325);
			this.wizardFinalPage.TabIndex = 0;
			this.wizardFinalPage.Title = "License Key Installed";
			this.wizardFinalPage.WelcomePage = true;
			this.wizardFinalPage.WizardPageParent = this.wizardForm;
			// 
			// openLicenseDialog
			// 
			this.openLicenseDialog.DefaultExt = "vmi";
			this.openLicenseDialog.Filter = "License files (*.vmi)|*.vmi|All files (*.*)|*.*";
			this.openLicenseDialog.Title = "Select License File";
			// 
			// LicenseWizard
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(494, 370);
			this.Controls.Add(this.wizardForm);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseWizard";
			this.ShowInTaskbar = false;
			this.Text = "License Wizard";
			this.Load += new System.EventHandler(this.LicenseWizard_Load);
			this.wizardTaskSelectionPage.ResumeLayout(false);
			this.wizardInstallKeyPage.ResumeLayout(false);
			this.wizardInstallKeyPage.PerformLayout();
			this.wizardAgreementPage.ResumeLayout(false);
			this.wizardAgreementPage.PerformLayout();
			this.wizardWebPage.ResumeLayout(false);
			this.wizardWebPage.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Finish sets OK in wizardForm_Finish, so only this path and Finish decide the dialog
		/// result.
		/// </summary>
		private void wizardForm_WizardClosed(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Open specified url and place it into label of web page panel.
		/// </summary>
		/// <param name="url">url of web page</param>
		private void OpenWebPage(string url)
		{
			// The browser is started before the link text is set, so a failed start leaves the
			// previous link text in place. Mono on Linux does not hand a URL on to xdg-open
			// itself, so xdg-open is started directly there.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
				System.Diagnostics.Process.Start("xdg-open", url);
			else
				System.Diagnostics.Process.Start(url);
			webPageLink.Text = url;
		}

		/// <summary>
		/// e.Step is the number of pages to move forward from the current index, and 0 keeps the
		/// user on the page. From task selection (1), install key moves 1 to the file page (2),
		/// while purchase or trial moves 3 to the web page (4). From the file page a valid key
		/// moves 1 to the agreement (3), and the agreement moves 2 to the finish page (5), skipping
		/// the web page.
		/// </summary>
		private void wizardForm_Next(object sender,
			UtilityLibrary.Wizards.WizardForm.EventNextArgs e)
		{
			switch (wizardForm.PageIndex)
			{
				// if installing license key, go to file name page
				// if purchasing key, open corresonding url in web page window, and got to web page
				// if requesting a key, open try url in web page window, and got to web page
				case TaskSelectionPageIndex:
					// The three radio buttons share one page, so in normal use at most one of
					// these branches runs.
					if ( taskInstallKey.Checked )					
						e.Step = 1;
					if ( taskPurchase.Checked )
					{
						OpenWebPage(PurchaseUrl);
						e.Step = 3;
					}
					if ( taskTry.Checked )
					{
						OpenWebPage(TrialUrl);
						e.Step = 3;
					}
					break;
				// file name page
				// make sure file name is valid
				// show user information
				// go to agreement page
				case FileSelectionPageIndex:
					// Set before validation so each failure can reset it to 0 and return, leaving
					// the user on the file page.
					e.Step = 1;
					if (!File.Exists(fileName.Text)) 
					{
						MessageBox.Show(this,
							String.Format("Specified license key file {0} do not exist.", fileName.Text),
							"File not found",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						e.Step = 0;
						return;
					}
					Alvono.Licensing.VMI.License newLicense = new Alvono.Licensing.VMI.License(fileName.Text);
					// Rejects a key that the library reports as invalid or that belongs to a
					// product other than ProductLicense.ProductId.
					if ((newLicense == null) || !newLicense.IsValid ||
						(newLicense.ProductId != ProductLicense.ProductId)) 
					{
						MessageBox.Show(this,
							String.Format("License key file {0} is not valid.", fileName.Text),
							"Invalid key file",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						e.Step = 0;
						return;
					}
					// Puts this computer and the holder named in the file into the checkbox the
					// user must tick on the agreement page.
					ownerConfirmed.Text = String.Format(ConfirmationText, hostName, newLicense.Name);
					break;
				// agreement page
				// go to final page, which installs license key and shows license holder's information
				case LicenseAgreementPageIndex:
					e.Step = 2;
					break;
				// web page
				case WebPageIndex:
					// No step is set here, and PageShown gives this page no Next button.
					break;
			}
		}

		private void browseButton_Click(object sender, System.EventArgs e)
		{
			// Seeds the dialog with the typed path. A cancelled dialog leaves the text unchanged.
			openLicenseDialog.FileName = fileName.Text;
			if (openLicenseDialog.ShowDialog(this) == DialogResult.OK) 
			{
				// Setting Text raises fileName_TextChanged, which re-evaluates the Next button.
				fileName.Text = openLicenseDialog.FileName;
			}
		}

		private void fileName_TextChanged(object sender, System.EventArgs e)
		{
			SetFileSelectionPageButtons();
		}

		private void wizardForm_Finish(object sender,
			UtilityLibrary.Wizards.WizardForm.EventNextArgs e)
		{
			// Stored under the form's Name, the same key LicenseWizard_Load reads, so skipping the
			// welcome page persists across runs.
			FormConfiguration configuration = new FormConfiguration(Name);
			configuration.Set("wizardWelcomePage.DontShow", wizardWelcomePage.DontShow);
			configuration.Save();

			DialogResult = DialogResult.OK;
		}

		/// <summary>
		// enable NEXT button only if user selected one of the tasks
		/// </summary>
		private void SetTaskSelectionPageButtons()
		{
			// Next is withheld until a task is picked.
			if (!taskInstallKey.Checked && !taskPurchase.Checked && !taskTry.Checked)
				wizardForm.WizardButtons = 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon;
			else
				wizardForm.WizardButtons = 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Next |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon;
		}

		/// <summary>
		/// enable Next button only after both conditions were accepted
		/// </summary>
		private void SetAgreementPageButtons()
		{
			// Both checkboxes must be ticked; unticking either removes Next again.
			if (!agreementAccepted.Checked || !ownerConfirmed.Checked)
				wizardForm.WizardButtons =
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help;			
			else
				wizardForm.WizardButtons = 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Next |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help;
		}

		/// <summary>
		/// enable Next button only if user specified a license file
		/// </summary>
		private void SetFileSelectionPageButtons()
		{
			// Only emptiness is checked here; whether the file exists is checked when Next is
			// pressed.
			if (fileName.Text.Length == 0)
				wizardForm.WizardButtons = 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon;
			else
				wizardForm.WizardButtons = 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Next |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help |
					UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon;
		}

		private void wizardForm_PageShown(object sender,
			UtilityLibrary.Wizards.WizardForm.EventNextArgs e)
		{
			// This default set stays in effect for the welcome page and for any index not listed
			// below.
			wizardForm.WizardButtons = 
				UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
				UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Next |
				UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
				UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help | 
				UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon;

			switch ( e.CurrentPage.Index )
			{
				case TaskSelectionPageIndex:
					SetTaskSelectionPageButtons();
					break;
				case FileSelectionPageIndex:
					SetFileSelectionPageButtons();
					break;
				case LicenseAgreementPageIndex:
					SetAgreementPageButtons();
					break;
				case WebPageIndex:
					wizardForm.WizardButtons = 
						UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Back | 
						UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Cancel |
						UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Help|
						UtilityLibrary.Wizards.WizardForm.TWizardsButtons.HelpIcon;
					break;
				case FinishPageIndex:
					// install license key
					InstallLicenseKey();
					wizardForm.WizardButtons = 
						UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Next |
						UtilityLibrary.Wizards.WizardForm.TWizardsButtons.Finish;
					break;
			}
		}

		/// <summary>
		/// Installs licesne key and shows customer information.
		/// </summary>
		private void InstallLicenseKey()
		{
			// The key is installed from the path still in the file text box, and the summary is
			// read back from the installed license's details.
			ProductLicense license = new ProductLicense(hostName);
			license.Install(fileName.Text);

			wizardFinalPage.Description2 = String.Format(LicenseHolderText,
				license.Details.Name, license.Details.ProductName,
				license.Details.Count, XmlConvert.ToString(license.Details.Code));
		}

		private void task_CheckedChanged(object sender, System.EventArgs e)
		{
			SetTaskSelectionPageButtons();
		}

		private void wizardForm_Back(object sender,
			UtilityLibrary.Wizards.WizardForm.EventNextArgs e)
		{
			// From the web page (4), Back moves 4 - 1 = 3 pages to task selection, skipping the
			// agreement and file pages. Every other page uses the library's default step.
			int pageIndex = wizardForm.PageIndex;
			if ( pageIndex == WebPageIndex )
				e.Step = WebPageIndex - TaskSelectionPageIndex;
		}

		private void agreement_CheckedChanged(object sender, System.EventArgs e)
		{
			SetAgreementPageButtons();
		}

		private void webPageLink_LinkClicked(object sender,
			LinkLabelLinkClickedEventArgs e)
		{
			// Reopens the last address that OpenWebPage placed in the link.
			OpenWebPage(webPageLink.Text);
		}

		private void LicenseWizard_Load(object sender, System.EventArgs e)
		{
			FormConfiguration configuration = new FormConfiguration(Name);
			wizardWelcomePage.DontShow = configuration.GetBool("wizardWelcomePage.DontShow", false);
			// When DontShow is true, the wizard starts on task selection (1) instead of the
			// welcome page (0).
			wizardForm.PageIndex = wizardWelcomePage.DontShow ? 1 : 0;

			try 
			{
				// If reading fails, an error box is shown and the placeholder text from
				// InitializeComponent stays in place; the wizard still opens.
				StreamReader reader = new StreamReader(Help.LicenseFileName);
				licenseAgreement.Text = reader.ReadToEnd();
				reader.Close();
			} 
			catch (Exception exception)
			{
				MessageBox.Show(this,
					String.Format("License Agreement text file {0} can not be loaded. {1}", Help.LicenseFileName, exception.Message),
					"Problem", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}	
		}
		/// <summary>
		/// The path is prefilled and the install task preselected, so the first Next on task
		/// selection goes to the file page with that path. The wizard is then shown modally.
		/// </summary>
		public void InstallLicenseKey(string fileName) 
		{
			this.fileName.Text = fileName;
			taskInstallKey.Checked = true;
			ShowDialog();
		}
	} //LicenseWizard
}
