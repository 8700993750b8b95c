/*
 * Ribbon group whose caption button opens Word's paragraph dialog and then calls Activate on the
 * host control. It starts disabled and is enabled exactly while a WordControl is assigned.
 */
using DevExpress.XtraBars.Ribbon;
using System.ComponentModel;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public class ParagraphRibbonPagegroup : RibbonPageGroup
    {
        WordControl wordControl;

        public ParagraphRibbonPagegroup()
        {
            this.Enabled = false;
            // The field is read when the caption button is clicked, so a WordControl assigned
            // after construction is the one used.
            this.CaptionButtonClick += (s, e) =>
            {
                wordControl.DialogManager.Paragraph();
                wordControl.Activate();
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
