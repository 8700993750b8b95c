/*
 * Shows a borderless, 85%-opaque wait form with an animated image and a message while a
 * caller-supplied delegate runs off the UI thread. SetWorkAction must be called before the form is
 * shown, because the Shown handler starts a background thread that runs the delegate through a
 * Task. The thread records any exception in WorkException and sets WorkCompleted. Each animation
 * frame change invalidates the form, and the repaint draws the frame and closes the form once
 * WorkCompleted is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace lorbelor.Court.Client.Infrastructure.Notify
{
    public class FrmProcessing : Form
    {
        static FrmProcessing()
        {
        }


        /// <summary>
        /// Static, so all instances share one image, loaded from an embedded resource on the first
        /// Load.
        /// </summary>
        private static Image m_Image;
        private EventHandler evtHandler;
        private ParameterizedThreadStart workAction;
        private object workActionArg;
        private Thread workThread;
        /// <summary>
        /// Written by the worker thread and read in OnPaint on the UI thread.
        /// </summary>
        public bool WorkCompleted = false;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lbMessage;
        private Panel panImage;

        public string Message
        {
            get
            {
                return lbMessage.Text;
            }
            set
            {
                lbMessage.Text = value;
            }
        }
        public Exception WorkException { get; private set; }


        public void SetWorkAction(ParameterizedThreadStart workAction, object arg)
        {
            this.workAction = workAction;
            this.workActionArg = arg;
        }


        public FrmProcessing(string msg)
        {
            InitializeComponent();

            this.Message = msg;

            // The designer creates the label hidden, and this handler reveals it once the form is
            // first displayed.
            this.Shown += new EventHandler(FrmProcessing_Shown1);
        }

        void FrmProcessing_Shown1(object sender, EventArgs e)
        {
            lbMessage.Visible = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_Image != null)
            {
                UpdateImage();

                // Centres the frame horizontally and keeps its bottom 40 px above the panel's
                // bottom. For example, a 576-wide panel and a 32-wide image give dx = 272.
                int dx = (panImage.ClientRectangle.Width - m_Image.Width) / 2;
                int dy = panImage.ClientRectangle.Height - m_Image.Height - 40;

                panImage.CreateGraphics().DrawImage(m_Image, new Rectangle(dx, dy, m_Image.Width, m_Image.Height));
            }


            // Closing is driven by the repaints that the animation triggers, so the form closes on
            // the first paint after the work finishes.
            if (this.WorkCompleted) this.Close();
        }

        private void FrmProcessing_Load(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                this.StartPosition = FormStartPosition.Manual;
                // With an owner, the form exactly covers the owner's bounds.
                this.Location = new System.Drawing.Point(this.Owner.Left, this.Owner.Top);
                this.Width = this.Owner.Width;
                this.Height = this.Owner.Height;
            }
            else
            {
                Rectangle rc = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                // Centres using only the working area's size. For example, a 1920x1040 area and a
                // 582x318 form give (669, 361).
                this.Location = new System.Drawing.Point((rc.Width - this.Width) / 2, (rc.Height - this.Height) / 2);
            }


            this.evtHandler = new EventHandler(OnImageAnimate);
            if (m_Image == null)
            {
                m_Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("milefen.Court.Client.Infrastructure.Resources.loading.gif"));
            }
            this.BeginAnimate();
        }


        private void BeginAnimate()
        {
            if (m_Image != null)
                System.Drawing.ImageAnimator.Animate(m_Image, this.evtHandler);
        }


        private void OnImageAnimate(object sender, EventArgs e)
        {
            this.Invalidate();
        }


        private void UpdateImage()
        {
            System.Drawing.ImageAnimator.UpdateFrames(m_Image);
        }



        private void StopAnimate()
        {
            m_Image = null;
            System.Drawing.ImageAnimator.StopAnimate(m_Image, this.evtHandler);
        }

        private void FrmProcessing_Shown(object sender, EventArgs e)
        {
            if (this.workAction != null)
            {
                // A background thread, so an unfinished job does not keep the process alive after
                // the UI exits.
                this.workThread = new Thread(ExecWorkAction);
                this.workThread.IsBackground = true;
                this.workThread.Start();
            }
        }

        private void ExecWorkAction()
        {
            try
            {
                Action<object> fn = (object arg) =>
                {
                    workAction(arg);
                };

                Task task = new Task(fn, this.workActionArg);
                task.Start();
                // Blocks this worker thread, not the UI thread, until the delegate returns.
                Task.WaitAll(task);


            }catch(Exception ex)
            {
                // WaitAll wraps a failure from the delegate, so this stores an AggregateException.
                WorkException = ex;
            }
            finally
            {
                // Set in finally, so the form still closes when the delegate throws.
                this.WorkCompleted = true;
            }
        }

        /// <summary>
        /// Lets callers close the form directly instead of waiting for the work to finish.
        /// </summary>
        public void WindowClose()
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmProcessing));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panImage = new Panel();
            this.lbMessage = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = SystemColors.WindowFrame;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.panImage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbMessage, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ForeColor = Color.Transparent;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new Size(582, 318);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // panImage
            // 
            this.panImage.BackColor = Color.Transparent;
            this.panImage.Dock = DockStyle.Fill;
            this.panImage.Location = new System.Drawing.Point(3, 3);
            this.panImage.Name = "panImage";
            this.panImage.Size = new Size(576, 153);
            this.panImage.TabIndex = 2;
            // 
            // lbMessage
            // 
            this.lbMessage.Anchor = AnchorStyles.Top;
            this.lbMessage.BackColor = Color.Transparent;
            this.lbMessage.Font = new Font("微软雅黑", 16F);
            this.lbMessage.ForeColor = SystemColors.ButtonHighlight;
            this.lbMessage.Location = new System.Drawing.Point(3, 159);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Padding = new Padding(0, 0, 0, 30);
            this.lbMessage.Size = new Size(576, 159);
            this.lbMessage.TabIndex = 1;
            this.lbMessage.Text = "lbMessage\r\nadsfadsf";
            this.lbMessage.TextAlign = ContentAlignment.TopCenter;
            this.lbMessage.Visible = false;
            // 
            // FrmProcessing
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(582, 318);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Cursor = Cursors.WaitCursor;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "FrmProcessing";
            this.Opacity = 0.85D;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "FrmProcessing";
            this.Load += new EventHandler(this.FrmProcessing_Load);
            this.Shown += new EventHandler(this.FrmProcessing_Shown);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
