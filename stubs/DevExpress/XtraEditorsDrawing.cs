// Stand-in for DevExpress.XtraEditors.Drawing (DevExpress WinForms editors): painters that draw an
// editor from its view info. The track bar painter draws the track, a tick and text per label,
// and the thumb.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter
    {
        public virtual void Draw(Graphics g, BaseEditViewInfo viewInfo) { }
    }

    public class TrackBarPainter : BaseEditPainter
    {
        public override void Draw(Graphics g, BaseEditViewInfo viewInfo)
        {
            var info = (TrackBarViewInfo)viewInfo;
            g.FillRectangle(Brushes.Silver, info.TrackBounds);
            foreach (var label in info.LabelsInfo)
            {
                int x = info.PointFromValue(label.Label.Value);
                g.DrawLine(Pens.Gray, x, info.TrackBounds.Bottom + 2, x, info.ThumbBounds.Bottom);
                TextRenderer.DrawText(g, label.Label.Label, info.Font, label.Bounds, SystemColors.ControlText);
            }
            g.FillRectangle(Brushes.RoyalBlue, info.ThumbBounds);
        }
    }
}
