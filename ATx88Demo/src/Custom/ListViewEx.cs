using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ATx88Demo.Custom
{
    public class ListViewEx : ListView
    {
        #region " Disable 3D Flat Effect In WindowsXP "

        /// <summary>
        /// Win32 uxtheme call; the "explorer" application name gives the list the Explorer visual
        /// style.
        /// </summary>
        [DllImport("uxtheme", CharSet = CharSet.Auto)]
        private extern static bool SetWindowTheme(IntPtr hWindow, string 
           subAppName, string subIDList);

        #endregion

        public ListViewEx() : base()
        {
            // Double-buffered painting in WM_PAINT cuts flicker, and ResizeRedraw repaints the
            // whole control after each resize.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The theme needs a real window handle, so it is applied only once the base has
            // created one; any failure, such as uxtheme being absent, is ignored so that the
            // control is still created.
            try
            {
                SetWindowTheme(this.Handle, "explorer", null);
            }
            catch (Exception)
            {
            }
        }
    }
}
