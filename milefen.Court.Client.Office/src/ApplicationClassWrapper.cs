/*
 * Holds a Word application object, either created here or passed in, and quits it in Dispose. The
 * parameterless constructor also starts a second Word instance, then at once quits it and releases
 * its COM reference, ignoring any error.
 */
using System.Runtime.InteropServices;
using WordClass = Microsoft.Office.Interop.Word.ApplicationClass;

namespace milefen.Court.Client.Office
{
    public partial class ApplicationClassWrapper
    {
        public ApplicationClassWrapper()
        {
            ApplicationClass = new WordClass();
            var killtask = new WordClass();
            try
            {
                object False = false;
                object Missing = System.Type.Missing;
                killtask.Quit(ref False, ref Missing, ref Missing);
                Marshal.FinalReleaseComObject(killtask);
            }
            catch
            {
            }
        }
        public ApplicationClassWrapper(WordClass applicationClass)
        {
            this.ApplicationClass = applicationClass;
        }
        public void Dispose()
        {
            try
            {
                object x = null;
                // Skipped when no application is held; any failure from Quit is swallowed.
                ApplicationClass?.Quit(ref x, ref x, ref x);
            }
            catch
            {
            }
        }
    }
}
