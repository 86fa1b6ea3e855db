/*
 * Lazily creates one shared Graphics drawn on a 1x1 bitmap; the Graphics getter builds it on first
 * use, so callers need not call Initialized first.
 */
using System.Drawing;

namespace Docs.Excel.Converting
{
	/// <summary>
	/// Gets Graphics object.
	/// </summary>
	internal class Canvas
	{
		private static Canvas canvas;
		private Graphics graphics;
		private static volatile bool  isInitialized = false;
		private static readonly object initializeLock = new object();

		private Canvas()
		{
            Bitmap bmp = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bmp);
		}

		public static void Initialized()
		{
			lock (initializeLock) {
				if (!isInitialized) {
					canvas = new Canvas();
					isInitialized = true;
				}
			}
		}

		public static System.Drawing.Graphics Graphics
		{
			get
			{
				// The volatile flag lets later reads skip the lock, and Initialized rechecks it
				// under the lock so racing first calls create only one Canvas.
				if (!isInitialized) {
					Canvas.Initialized();
				}
				return canvas.graphics;
			}
		}
	}
}
