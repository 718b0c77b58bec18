/*
 * Draws an image, animated or still, centred over whatever lies behind the panel, leaving out
 * every pixel of the mask colour. Assigning Image registers it with ImageAnimator, whose
 * frame-change callback invalidates the panel. Each paint then advances the frame and draws the
 * image with the mask colour keyed out. Because the background is never painted, the parent's
 * pixels show through elsewhere.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ATx88Demo.Custom
{
    public class TransparentPanel : Panel
    {
        private Image m_Image;
        public Image Image
        {
            get { return m_Image; }
            set
            {
                // The old image is unsubscribed first so its frames stop invalidating this panel;
                // a new delegate to the same method on this instance compares equal, so removal
                // matches.
                if (m_Image != null) ImageAnimator.StopAnimate(m_Image, new EventHandler(this.OnFrameChanged));
                m_Image = value;
                if (m_Image != null)
                {
                    ImageAnimator.Animate(m_Image, new EventHandler(this.OnFrameChanged));
                }
            }   
            
        }

        private Color m_MaskColor;
        public Color MaskColor
        {
            get { return m_MaskColor; }
            set { m_MaskColor = value; }
        }


        public TransparentPanel()
            : base()
        {
            m_Image = null;
            m_MaskColor = Color.White;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // 0x20 is WS_EX_TRANSPARENT, so windows beneath paint first.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        /// <summary>
        /// Left empty so the parent's drawing stays visible.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_Image != null)
            {
                ImageAnimator.UpdateFrames();

                // Transparent pixels of the image become the mask colour here and are removed by
                // the colour key.
                Bitmap mask = new Bitmap(m_Image.Width, m_Image.Height);
                Graphics maskGraphic = Graphics.FromImage(mask);
                maskGraphic.Clear(m_MaskColor);
                maskGraphic.DrawImage(m_Image, new Point(0, 0));

                System.Drawing.Imaging.ImageAttributes mattr = new System.Drawing.Imaging.ImageAttributes();
                // Example: a 200x100 client and a 50x40 image give x=75 and y=30. An image larger
                // than the client gives negative offsets and is clipped.
                int x = this.ClientSize.Width / 2 - m_Image.Width / 2;
                int y = this.ClientSize.Height / 2 - m_Image.Height / 2;
                Rectangle r = new Rectangle(x, y, m_Image.Width, m_Image.Height);
                // With the low and high keys equal, only exact matches drop out, including image
                // pixels that happen to be that colour.
                mattr.SetColorKey(m_MaskColor, m_MaskColor);

                e.Graphics.DrawImage(mask, r, 0, 0, m_Image.Width, m_Image.Height, GraphicsUnit.Pixel, mattr);
                mattr.Dispose();
                maskGraphic.Dispose();
                mask.Dispose();
            }
        }

        protected override void OnResize(System.EventArgs eventargs)
        {
            base.OnResize(eventargs);
            if (this.Parent == null) return;

            Rectangle rc = new Rectangle(this.Location, this.Size);
            // Repaints the parent's area under the panel, children included, so stale pixels
            // behind it are refreshed.
            this.Parent.Invalidate(rc, true);
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // Setting Image to null through the property stops the animation callbacks before the
            // panel goes away.
            if (disposing) Image = null;
            base.Dispose(disposing);
        }

    }
}
