/*
 * Keeps a modified flag in the application settings and saves those settings to disk each time the
 * flag is set.
 */
namespace AddInUI.Dao
{
    public class DataStatusDao
    {
        public static bool IsModifyed
        {
            get { return Properties.Settings.Default.IsModifyed; }
            set
            {
                Properties.Settings.Default.IsModifyed = value;
                Properties.Settings.Default.Save();
            }
        }
    }
}
