// Stand-in for DevExpress.XtraEditors (DevExpress WinForms editors), on WinForms controls:
// BaseEdit keeps its settings in Properties (a repository item, of the type registered for its
// EditorTypeName) and validates on DoValidate; TextEdit types into an inner text box (MaskBox),
// whose text, key, mouse and focus events are the editor's; ComboBoxEdit picks its value from
// Properties.Items in a drop-down menu; TrackBarControl paints a track with labels from its view
// info and painter.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    [DesignerCategory("")]
    public class BaseEdit : Control
    {
        private RepositoryItem properties;

        public virtual string EditorTypeName => "BaseEdit";

        public RepositoryItem Properties
        {
            get
            {
                if (properties == null)
                {
                    var info = EditorRegistrationInfo.Default.Find(EditorTypeName);
                    properties = info != null ? (RepositoryItem)Activator.CreateInstance(info.PropertiesType) : CreateRepositoryItem();
                    properties.OwnerEdit = this;
                }
                return properties;
            }
        }

        public virtual object EditValue { get; set; }

        protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();

        /// <summary>Validates the editor (its Validating handlers, e.g. a DXValidationProvider rule); true when valid.</summary>
        public bool DoValidate()
        {
            var e = new CancelEventArgs();
            OnValidating(e);
            if (!e.Cancel) OnValidated(EventArgs.Empty);
            return !e.Cancel;
        }
    }

    [DesignerCategory("")]
    public class TextEdit : BaseEdit
    {
        public TextEdit()
        {
            MaskBox = new TextBox { Dock = DockStyle.Fill };
            Controls.Add(MaskBox);
            Size = new Size(100, 20);
            MaskBox.TextChanged += (s, e) => { OnTextChanged(e); EditValueChanged?.Invoke(this, e); };
            MaskBox.MouseEnter += (s, e) => OnMouseEnter(e);
            MaskBox.KeyPress += (s, e) => OnKeyPress(e);
            Properties.Appearance.Changed += (s, e) => Properties.Appearance.ApplyTo(MaskBox);
            MaskBox.KeyDown += (s, e) =>
            {
                OnKeyDown(e);
                if (e.KeyCode == Keys.Return && Properties.ValidateOnEnterKey) DoValidate();
            };
        }

        public override string EditorTypeName => "TextEdit";
        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;
        public event EventHandler EditValueChanged;

        /// <summary>The text box inside the editor, which holds the keyboard focus.</summary>
        public TextBox MaskBox { get; }

        public override string Text
        {
            get => MaskBox?.Text ?? "";
            set { if (MaskBox != null) MaskBox.Text = value; }
        }

        /// <summary>
        /// EditValue is always the text as a string here; an assigned number comes back as its
        /// string, unlike DevExpress, where the assigned object is kept.
        /// </summary>
        public override object EditValue
        {
            get => Text;
            set => Text = Convert.ToString(value);
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MaskBox.Focus();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            MaskBox.Font = Font;
            base.OnFontChanged(e);
        }
    }

    [DesignerCategory("")]
    public class ComboBoxEdit : TextEdit
    {
        public ComboBoxEdit()
        {
            MaskBox.MouseDown += (s, e) => ShowPopup();
        }

        public override string EditorTypeName => "ComboBoxEdit";
        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        /// <summary>Index of the value in Properties.Items, -1 when none; setting it picks that item.</summary>
        public int SelectedIndex
        {
            get => Properties.Items.IndexOf(Text);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();

        public void ShowPopup()
        {
            var menu = new ContextMenuStrip();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                menu.Items.Add(Convert.ToString(Properties.Items[i]), null, (s, e) => SelectedIndex = index);
            }
            menu.Closed += (s, e) => BeginInvoke(new Action(menu.Dispose));
            menu.Show(this, 0, Height);
        }
    }

    [DesignerCategory("")]
    public class TrackBarControl : BaseEdit
    {
        private int value;
        private TrackBarViewInfo viewInfo;
        private BaseEditPainter painter;

        public TrackBarControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Size = new Size(200, 60);
        }

        public override string EditorTypeName => "TrackBarControl";
        public new RepositoryItemTrackBar Properties => (RepositoryItemTrackBar)base.Properties;

        public int Value
        {
            get => value;
            // Setting the value only clamps and repaints: no change event is raised, unlike
            // DevExpress, and the thumb cannot be dragged with the mouse.
            set
            {
                int v = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value));
                if (this.value == v) return;
                this.value = v;
                Invalidate();
            }
        }

        public override object EditValue
        {
            get => Value;
            set => Value = Convert.ToInt32(value);
        }

        /// <summary>The layout for the current value and size, worked out anew on each use.</summary>
        public TrackBarViewInfo ViewInfo
        {
            get
            {
                if (viewInfo == null)
                {
                    var info = EditorRegistrationInfo.Default.Find(EditorTypeName);
                    viewInfo = info?.ViewInfoType != null ? (TrackBarViewInfo)Activator.CreateInstance(info.ViewInfoType, Properties) : new TrackBarViewInfo(Properties);
                    painter = info?.Painter ?? new TrackBarPainter();
                }
                viewInfo.EditValue = Value;
                viewInfo.Font = Font;
                viewInfo.CalcViewInfo(ClientRectangle);
                return viewInfo;
            }
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTrackBar();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var info = ViewInfo;
            painter.Draw(e.Graphics, info);
        }
    }
}
