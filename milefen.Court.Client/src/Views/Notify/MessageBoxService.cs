/*
 * Maps a standard MessageBoxButtons value to one of three custom dialog forms, shows it modally
 * with the given text and returns the button the user chose.
 */
using System.Windows.Forms;

namespace milefen.Court.Client.Views.Notify
{
    public class MessageBoxService
    {
        public static DialogResult ShowMessage(string messageText, MessageBoxButtons button)
        {
            switch (button)
            {
                case MessageBoxButtons.YesNo:
                    return new OkOrNotMessageBox(messageText).ShowDialog();
                case MessageBoxButtons.OKCancel:
                    return new OkCancelMessageBox(messageText).ShowDialog();
                case MessageBoxButtons.YesNoCancel:
                    return new YesNoCancelMessageBox(messageText).ShowDialog();
                // Any other button set, such as OK alone, shows no dialog at all.
                default:
                    return DialogResult.None;
            }
        }
    }
}
