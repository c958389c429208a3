// Stand-in for ZALNERO.Common.UI.ProgressIndicator (the maker's WinForms control library): a spinner
// of dots in ForeColor that turns while Active is true.
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.Common.UI
{
    public class ProgressIndicator : Control
    {
        private const int Dots = 8;
        private readonly Timer timer = new Timer { Interval = 100 };
        private int position;

        public ProgressIndicator()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            timer.Tick += (s, e) => { position = (position + 1) % Dots; Invalidate(); };
        }

        public bool Active
        {
            get { return timer.Enabled; }
            set { timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Active)
                return;
            float size = System.Math.Min(Width, Height);
            float dot = size / 5, radius = (size - dot) / 2;
            for (int i = 0; i < Dots; i++)
            {
                double angle = 2 * System.Math.PI * i / Dots;
                int alpha = 255 * (1 + (i - position + Dots) % Dots) / Dots;
                using (Brush brush = new SolidBrush(Color.FromArgb(alpha, ForeColor)))
                    e.Graphics.FillEllipse(brush, radius + radius * (float)System.Math.Cos(angle), radius + radius * (float)System.Math.Sin(angle), dot, dot);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
