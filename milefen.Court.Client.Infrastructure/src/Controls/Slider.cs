/*
 * Adds click-to-jump behaviour to a DevExpress track bar, so clicking a tick label sets the value
 * to that label's value. The view info builds the label layout and stores the list on the
 * repository item. The control's click handler reads that list back and tests the cursor against
 * each label's bounds. Slider's static constructor registers the editor before any instance
 * exists, which ties the control, repository item, view info and painter together under one editor
 * name.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace milefen.Court.Client.Infrastructure.Controls
{
    /// <summary>
    /// 参考:https://www.devexpress.com/Support/Center/Example/Details/E4093
    /// </summary>
    [DesignerCategory(""), UserRepositoryItem("Register")]
    public class RepositoryItemSlider : RepositoryItemTrackBar
    {
        /// <summary>
        /// Holds the label layout from the most recent CreateLabelsInfo call. It stays null until
        /// the view info has laid out labels, so clicks made before that are ignored.
        /// </summary>
        List<TrackBarLabelInfo> labelInfos;
        static RepositoryItemSlider()
        {
        }

        public RepositoryItemSlider()
        {
        }

        internal const string EditorName = "Slider";
        /// <summary>
        /// Adds the editor to the default registry, so the framework pairs this item with
        /// SliderViewInfo and SliderPainter. Slider's static constructor calls it.
        /// </summary>
        public static void Register()
        {
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(EditorName, typeof(Slider), typeof(RepositoryItemSlider),
                typeof(SliderViewInfo), new SliderPainter(), true, null));
        }
        public override string EditorTypeName
        {
            get { return EditorName; }
        }
        void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        internal List<TrackBarLabelInfo> GetLabelInfos()
        {
            return labelInfos;
        }
        internal void SetLabelInfos(List<TrackBarLabelInfo> infos)
        {
            this.labelInfos = infos;
        }
    }

    /// <summary>
    /// 参考:https://www.devexpress.com/Support/Center/Example/Details/E4093
    /// </summary>
    [DesignerCategory("")]
    public class Slider : TrackBarControl
    {
        static Slider()
        {
            RepositoryItemSlider.Register();
        }
        public Slider()
        {
            this.MouseClick += (s, e) =>
            {
                // Takes the current cursor position and converts it to control coordinates,
                // instead of using the location in the event arguments.
                Point location = PointToClient(Cursor.Position);
                List<TrackBarLabelInfo> labelInfos = this.Properties.GetLabelInfos();
                if (labelInfos == null)
                {
                    return;
                }
                foreach (var labelInfo in labelInfos)
                {
                    // The first label whose bounds contain the point wins. A click outside every
                    // label leaves Value unchanged. For example, a click on the label for 5 sets
                    // Value to 5.
                    if (labelInfo.Bounds.Contains(location))
                    {
                        Value = labelInfo.Label.Value;
                        break;
                    }
                }
            };
        }
        public override string EditorTypeName
        {
            get
            {
                return RepositoryItemSlider.EditorName;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSlider Properties
        {
            get { return base.Properties as RepositoryItemSlider; }
        }
    }

    /// <summary>
    /// 参考:https://www.devexpress.com/Support/Center/Example/Details/E4093
    /// </summary>
    public class SliderPainter : TrackBarPainter
    {
        public SliderPainter() : base()
        {
        }
    }

    /// <summary>
    /// 参考:https://www.devexpress.com/Support/Center/Example/Details/E4093
    /// </summary>
    public class SliderViewInfo : TrackBarViewInfo
    {
        public SliderViewInfo(RepositoryItem item)
            : base(item)
        {
        }
        protected override List<TrackBarLabelInfo> CreateLabelsInfo()
        {
            // Lets the base build the layout, then shares that same list with the item, so clicks
            // are tested against the bounds of the latest layout.
            List<TrackBarLabelInfo> infos = base.CreateLabelsInfo();
            Item.SetLabelInfos(infos);
            return infos;
        }
        public new RepositoryItemSlider Item
        {
            get { return base.Item as RepositoryItemSlider; }
        }
    }
}
