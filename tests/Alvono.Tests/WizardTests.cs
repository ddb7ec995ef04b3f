/*
 * Drives the LicenseWizard by finding its controls by name and clicking them. The tests check that
 * Next appears only once each page has what it needs and that Cancel closes with
 * DialogResult.Cancel. They also check that a saved don't-show setting skips the welcome page and
 * that an invalid key is not installed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Alvono.Inox.AdministrationApplication;
using UtilityLibrary.Wizards;
using Xunit;

namespace Alvono.Tests
{
	public class WizardTests
	{
		/// <summary>
		/// As a static constructor, this runs once before the class is first used, so every test
		/// here shares the same fresh folder.
		/// </summary>
		static WizardTests()
		{
			// Keeps the per-user settings that the wizard saves away from the user's own.
			Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() ) );
		}

		private static T Find<T>( Control parent, string name ) where T : Control
		{
			// Searches every descendant, not only direct children, and takes the first match. A
			// missing control throws from the index, and a control of the wrong type throws from
			// the cast.
			return (T) parent.Controls.Find( name, true )[ 0 ];
		}

		[Fact]
		public void NextIsOfferedOnceATaskIsChosenAndAFileNamedAndCancelCloses()
		{
			using( LicenseWizard wizard = new LicenseWizard() )
			{
				wizard.Show();
				WizardForm pages = Find<WizardForm>( wizard, "wizardForm" );
				Button next = Find<Button>( wizard, "nextButton" );
				Assert.Equal( 0, pages.PageIndex );
				next.PerformClick();
				Assert.Equal( 1, pages.PageIndex );
				Assert.False( next.Visible );

				Find<RadioButton>( wizard, "taskInstallKey" ).Checked = true;
				next.PerformClick();
				Assert.Equal( 2, pages.PageIndex );
				Assert.False( next.Visible );
				// Giving the file page the path that WriteKey returns is what brings Next back.
				Find<TextBox>( wizard, "fileName" ).Text = LicensingTests.WriteKey( false );
				Assert.True( next.Visible );

				Find<Button>( wizard, "cancelButton" ).PerformClick();
				Assert.Equal( DialogResult.Cancel, wizard.DialogResult );
				// Carriage returns are stripped from both sides, so the check holds whatever line
				// endings the file and the text box use.
				Assert.Equal( File.ReadAllText( Alvono.Inox.AdministrationApplication.Help.LicenseFileName ).Replace( "\r", "" ), Find<TextBox>( pages.Pages[ 3 ], "licenseAgreement" ).Text.Replace( "\r", "" ) );
			}
		}

		[Fact]
		public void SavedDontShowOpensTheWizardAtTaskSelection()
		{
			FormConfiguration configuration = new FormConfiguration( "LicenseWizard" );
			configuration.Set( "wizardWelcomePage.DontShow", true );
			configuration.Save();
			try
			{
				using( LicenseWizard wizard = new LicenseWizard() )
				{
					wizard.Show();
					Assert.Equal( 1, Find<WizardForm>( wizard, "wizardForm" ).PageIndex );
				}
			}
			finally
			{
				// Resets the setting even when the test fails, so other tests still open at the
				// welcome page.
				configuration.Set( "wizardWelcomePage.DontShow", false );
				configuration.Save();
			}
		}

		[Fact]
		public void KeyThatIsNotValidIsNotInstalled()
		{
			Assert.Throws<InvalidOperationException>( () => new ProductLicense( new HostName() ).Install( LicensingTests.WriteKey( true ) ) );
		}

		[Fact]
		public void PasswordBoxMasksItsText()
		{
			Assert.NotEqual( '\0', new PasswordBox().PasswordChar );
		}
	}
}
