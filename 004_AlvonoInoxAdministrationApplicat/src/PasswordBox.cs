using System.Windows.Forms;

namespace Alvono.Inox.AdministrationApplication
{
	/// <summary>
	/// Text box that masks its input by adding the Win32 password edit style when the native
	/// control is created.
	/// </summary>
	public class PasswordBox : System.Windows.Forms.TextBox
	{
		// text box with password styles

		private const int ES_PASSWORD = 0x20;

		public PasswordBox()
		{
			// Mono ignores the password style, so the system's mask character is asked for too.
			UseSystemPasswordChar = true;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams r = base.CreateParams;
				r.Style |= ES_PASSWORD;

				return r;
			}
		}
	}
}
