// Stand-in for the wizard control of the third-party UtilityLibrary, which no package registry
// serves. It holds only what Alvono's LicenseWizard calls: one page shown at a time, a header with
// the title and description on inner pages, welcome and final pages with an image and their
// texts, and the buttons that WizardButtons names.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace UtilityLibrary.Wizards
{
	public class WizardForm : UserControl
	{
		/// <summary>
		/// The buttons a page offers; the stand-in draws no help icon.
		/// </summary>
		[Flags]
		public enum TWizardsButtons
		{
			None = 0,
			Back = 1,
			Next = 2,
			Cancel = 4,
			Help = 8,
			HelpIcon = 16,
			Finish = 32
		}

		public class EventNextArgs : EventArgs
		{
			public EventNextArgs(WizardPageBase currentPage)
			{
				CurrentPage = currentPage;
				Step = 1;
			}

			/// <summary>
			/// How many pages Next or Back moves; 0 stays on the page.
			/// </summary>
			public int Step { get; set; }

			public WizardPageBase CurrentPage { get; private set; }
		}

		public delegate void WizardNextEventHandler(object sender, EventNextArgs e);

		public event WizardNextEventHandler Next;
		public event WizardNextEventHandler Back;
		public event WizardNextEventHandler Finish;
		public event WizardNextEventHandler PageShown;
		/// <summary>
		/// Raised by Cancel.
		/// </summary>
		public event EventHandler WizardClosed;

		private readonly List<WizardPageBase> pages = new List<WizardPageBase>();
		private readonly Panel content = new Panel { Dock = DockStyle.Fill };
		private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = Color.White };
		private readonly Label title = new Label { Location = new Point(16, 8), AutoSize = true };
		private readonly Label description = new Label { Location = new Point(32, 30), Size = new Size(440, 30) };
		private readonly FlowLayoutPanel buttonBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 47, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8, 10, 8, 0) };
		private readonly Button backButton;
		private readonly Button nextButton;
		private readonly Button finishButton;
		private readonly Button cancelButton;
		private readonly Button helpButton;
		private TWizardsButtons wizardButtons;
		private int pageIndex = -1;

		public WizardForm()
		{
			title.Font = new Font(Font, FontStyle.Bold);
			header.Controls.Add(title);
			header.Controls.Add(description);
			helpButton = AddButton("helpButton", "&Help", null);
			cancelButton = AddButton("cancelButton", "Cancel", delegate { if (WizardClosed != null) WizardClosed(this, EventArgs.Empty); });
			finishButton = AddButton("finishButton", "&Finish", delegate { Raise(Finish); });
			nextButton = AddButton("nextButton", "&Next >", delegate { MovePage(Next, 1); });
			backButton = AddButton("backButton", "< &Back", delegate { MovePage(Back, -1); });
			// Docking takes the last added first: the button bar, then the header, then the page.
			Controls.Add(content);
			Controls.Add(header);
			Controls.Add(buttonBar);
		}

		public List<WizardPageBase> Pages
		{
			get { return pages; }
		}

		/// <summary>
		/// Shows the page at this index and raises PageShown; an index outside the pages is ignored.
		/// </summary>
		public int PageIndex
		{
			get { return pageIndex; }
			set
			{
				if (value < 0 || value >= pages.Count)
					return;
				pageIndex = value;
				WizardPageBase page = pages[value];
				content.Controls.Clear();
				content.Controls.Add(page);
				header.Visible = !(page is WizardWelcomePage);
				title.Text = page.Title;
				description.Text = page.Description;
				Raise(PageShown);
			}
		}

		public TWizardsButtons WizardButtons
		{
			get { return wizardButtons; }
			set
			{
				wizardButtons = value;
				backButton.Visible = (value & TWizardsButtons.Back) != 0;
				nextButton.Visible = (value & TWizardsButtons.Next) != 0;
				finishButton.Visible = (value & TWizardsButtons.Finish) != 0;
				cancelButton.Visible = (value & TWizardsButtons.Cancel) != 0;
				helpButton.Visible = (value & TWizardsButtons.Help) != 0;
			}
		}

		private Button AddButton(string name, string text, EventHandler click)
		{
			Button button = new Button { Name = name, Text = text, Size = new Size(75, 23) };
			if (click != null)
				button.Click += click;
			buttonBar.Controls.Add(button);
			return button;
		}

		private EventNextArgs Raise(WizardNextEventHandler handler)
		{
			EventNextArgs e = new EventNextArgs(pages[pageIndex]);
			if (handler != null)
				handler(this, e);
			return e;
		}

		/// <summary>
		/// Moves by the step that the handler leaves, forward or back.
		/// </summary>
		private void MovePage(WizardNextEventHandler handler, int direction)
		{
			EventNextArgs e = Raise(handler);
			if (e.Step != 0)
				PageIndex = pageIndex + direction * e.Step;
		}
	}

	public class WizardPageBase : UserControl
	{
		public string Title { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// The page's position among the wizard's pages.
		/// </summary>
		public int Index { get; set; }

		public WizardForm WizardPageParent { get; set; }
	}

	/// <summary>
	/// A page without header: the image, the title and both descriptions, and the check box that
	/// asks not to show the page again.
	/// </summary>
	public class WizardWelcomePage : WizardPageBase
	{
		private readonly PictureBox picture = new PictureBox { Location = new Point(16, 16), Size = new Size(61, 61) };
		private readonly Label title = new Label { Location = new Point(96, 16), Size = new Size(384, 48) };
		private readonly Label description = new Label { Location = new Point(96, 72), Size = new Size(384, 64) };
		private readonly Label description2 = new Label { Location = new Point(96, 144), Size = new Size(384, 120) };
		protected readonly CheckBox dontShow = new CheckBox { Name = "dontShow", Text = "Don't show this page again", Location = new Point(96, 280), Size = new Size(384, 24) };

		public WizardWelcomePage()
		{
			title.Font = new Font(Font.FontFamily, 12, FontStyle.Bold);
			Controls.AddRange(new Control[] { picture, title, description, description2, dontShow });
		}

		public string Description2
		{
			get { return description2.Text; }
			set { description2.Text = value; }
		}

		public ImageList ImageList { get; set; }

		public int ImageIndex { get; set; }

		public bool WelcomePage { get; set; }

		public bool DontShow
		{
			get { return dontShow.Checked; }
			set { dontShow.Checked = value; }
		}

		/// <summary>
		/// The texts and the image are taken when the wizard shows the page.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			title.Text = Title;
			description.Text = Description;
			if (ImageList != null && ImageIndex < ImageList.Images.Count)
				picture.Image = ImageList.Images[ImageIndex];
		}
	}

	public class WizardFinalPage : WizardWelcomePage
	{
		public WizardFinalPage()
		{
			dontShow.Visible = false;
		}

		public bool FinishPage { get; set; }
	}
}
