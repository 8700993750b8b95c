/*
 * Ribbon group whose caption button opens the Word clipboard pane through the selection manager.
 * It starts disabled and is enabled exactly while a WordControl is assigned.
 */
using DevExpress.XtraBars.Ribbon;
using System.ComponentModel;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public class ClipboardRibbonPageGroup : RibbonPageGroup
    {
        WordControl wordControl;

        public ClipboardRibbonPageGroup()
        { 
            this.Enabled = false;

            // The handler reads the field at click time, so it uses whichever WordControl is
            // assigned later.
            this.CaptionButtonClick += (s, e) =>
            {   
                this.wordControl.WordSelectionManager.ShowClipBoard();
            };
           
        }

        public WordControl WordControl
        {
            get
            {
                return wordControl;
            }
            set
            {
                // Enabled is re-evaluated only on a real change of control.
                if (wordControl != value)
                {
                    wordControl = value;
                    this.OnControlPropertyChanged();
                }
            }
        }

        protected void OnControlPropertyChanged()
        {
            if (wordControl == null)
                this.Enabled = false;
            else
                this.Enabled = true;
        }
      
    }
}
