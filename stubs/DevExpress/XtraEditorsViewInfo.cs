// Stand-in for DevExpress.XtraEditors.ViewInfo (DevExpress WinForms editors): the layout of an
// editor, worked out from its properties and bounds before each paint. A track bar lays out its
// track, thumb and the labels under their values (bounds in the control's client coordinates).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(RepositoryItem item) { Item = item; }
        public RepositoryItem Item { get; }
        public Rectangle Bounds { get; private set; }
        public Font Font { get; set; } = Control.DefaultFont;
        public object EditValue { get; set; }

        public virtual void CalcViewInfo(Rectangle bounds) { Bounds = bounds; }
    }

    public class TrackBarLabelInfo
    {
        public TrackBarLabelInfo(TrackBarLabel label, Rectangle bounds) { Label = label; Bounds = bounds; }
        public TrackBarLabel Label { get; }
        public Rectangle Bounds { get; }
    }

    public class TrackBarViewInfo : BaseEditViewInfo
    {
        /// <summary>
        /// These sizes are fixed in this stub; DevExpress takes track and thumb sizes from the
        /// current skin and painter.
        /// </summary>
        private const int Margin = 12, ThumbWidth = 10, ThumbHeight = 20;

        public TrackBarViewInfo(RepositoryItem item) : base(item) { }

        public new RepositoryItemTrackBar Item => (RepositoryItemTrackBar)base.Item;
        public Rectangle TrackBounds { get; private set; }
        public Rectangle ThumbBounds { get; private set; }
        public List<TrackBarLabelInfo> LabelsInfo { get; private set; } = new List<TrackBarLabelInfo>();

        public override void CalcViewInfo(Rectangle bounds)
        {
            base.CalcViewInfo(bounds);
            TrackBounds = new Rectangle(bounds.X + Margin, bounds.Y + Margin + ThumbHeight / 2 - 2, bounds.Width - 2 * Margin, 4);
            int x = PointFromValue(EditValue is int value ? value : Item.Minimum);
            ThumbBounds = new Rectangle(x - ThumbWidth / 2, bounds.Y + Margin, ThumbWidth, ThumbHeight);
            LabelsInfo = Item.ShowLabels ? CreateLabelsInfo() : new List<TrackBarLabelInfo>();
        }

        /// <summary>x of a value on the track.</summary>
        public int PointFromValue(int value)
        {
            int range = Item.Maximum - Item.Minimum;
            return TrackBounds.X + (range <= 0 ? 0 : (int)((long)(value - Item.Minimum) * TrackBounds.Width / range));
        }

        protected virtual List<TrackBarLabelInfo> CreateLabelsInfo()
        {
            var infos = new List<TrackBarLabelInfo>();
            foreach (var label in Item.Labels)
            {
                Size size = TextRenderer.MeasureText(label.Label ?? "", Font);
                int x = PointFromValue(label.Value);
                infos.Add(new TrackBarLabelInfo(label, new Rectangle(x - size.Width / 2, ThumbBounds.Bottom + 4, size.Width, size.Height)));
            }
            return infos;
        }
    }
}
