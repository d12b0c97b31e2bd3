using System;
using System.Drawing;
using System.Windows.Forms;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// The desktop-area selection: a dimmed borderless form maximized over the mirrored display,
    /// on which a rectangle is dragged with the left mouse button. The rectangle, in that
    /// display's coordinates, becomes the NSSScreenMirror's mirror area. Esc leaves without a
    /// new area. Either way the panel that opened the form (InstanceRef) is shown again.
    /// </summary>
    public class Form1 : Form
    {
        public System.Windows.Window InstanceRef;

        private NSSScreenMirror m_ScreenMirror;
        private Point m_ptStart;
        private Rectangle m_rcArea = Rectangle.Empty;
        private bool m_bDragging = false;

        public Form1(NSSScreenMirror screenMirror)
        {
            m_ScreenMirror = screenMirror;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            KeyPreview = true;
            DoubleBuffered = true;
            BackColor = Color.Black;
            Opacity = 0.4;
            Cursor = Cursors.Cross;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            m_bDragging = true;
            m_ptStart = e.Location;
            m_rcArea = Rectangle.Empty;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!m_bDragging)
                return;
            m_rcArea = Rectangle.FromLTRB(Math.Min(m_ptStart.X, e.X), Math.Min(m_ptStart.Y, e.Y),
                                          Math.Max(m_ptStart.X, e.X), Math.Max(m_ptStart.Y, e.Y));
            Invalidate();
        }

        /// <summary>
        /// Releasing the button ends the selection; a click without a drag (no area) starts over.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!m_bDragging || e.Button != MouseButtons.Left)
                return;
            OnMouseMove(e);
            m_bDragging = false;
            if (m_rcArea.Width <= 0 || m_rcArea.Height <= 0)
                return;
            m_ScreenMirror.ChangeMirrorArea(m_rcArea.Left, m_rcArea.Top, m_rcArea.Width, m_rcArea.Height);
            Close();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
                Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_rcArea.Width > 0 && m_rcArea.Height > 0)
            {
                using (Pen pen = new Pen(Color.Red, 3))
                    e.Graphics.DrawRectangle(pen, m_rcArea);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (InstanceRef != null)
                InstanceRef.Show();
        }
    }
}
