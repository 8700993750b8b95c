/*
 * Shows a custom modal dialog chosen by the requested button set and returns the button the user
 * picked.
 */
using System.Windows.Forms;

namespace milefen.Court.Client.Infrastructure.Notify
{
	public class MessageBoxService
	{
		public static DialogResult ShowMessage(string messageText, MessageBoxButtons button)
		{
			return button switch
			{
				MessageBoxButtons.YesNo => new OkOrNotMessageBox(messageText).ShowDialog(), 
				MessageBoxButtons.OKCancel => new OkCancelMessageBox(messageText).ShowDialog(), 
				MessageBoxButtons.YesNoCancel => new YesNoCancelMessageBox(messageText).ShowDialog(), 
				_ => DialogResult.None, 
			};
		}
	}
}
