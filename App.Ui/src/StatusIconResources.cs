using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Ui
{
	/// <summary>
	/// The level indicator's icons: the up and down arrows that tell which way to turn the level,
	/// and the gray, green and red squares of the meter. Their image files are not in the tree,
	/// so each is drawn once on first use.
	/// </summary>
	internal static class StatusIconResources
	{
		private static Bitmap arrowUp;
		private static Bitmap arrowDown;
		private static Bitmap graySquare;
		private static Bitmap greenSquare;
		private static Bitmap redSquare;

		internal static Bitmap ArrowUp
		{
			get { return arrowUp ?? (arrowUp = DrawArrow(true)); }
		}

		internal static Bitmap ArrowDown
		{
			get { return arrowDown ?? (arrowDown = DrawArrow(false)); }
		}

		internal static Bitmap GraySquare
		{
			get { return graySquare ?? (graySquare = DrawSquare(Color.Gray)); }
		}

		internal static Bitmap GreenSquare
		{
			get { return greenSquare ?? (greenSquare = DrawSquare(Color.LimeGreen)); }
		}

		internal static Bitmap RedSquare
		{
			get { return redSquare ?? (redSquare = DrawSquare(Color.Red)); }
		}

		private static Bitmap DrawArrow(bool up)
		{
			Bitmap bitmap = new Bitmap(64, 32);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				Point[] points = up
					? new[] { new Point(32, 1), new Point(62, 30), new Point(1, 30) }
					: new[] { new Point(1, 1), new Point(62, 1), new Point(32, 30) };
				graphics.FillPolygon(Brushes.Orange, points);
				graphics.DrawPolygon(Pens.Black, points);
			}
			return bitmap;
		}

		private static Bitmap DrawSquare(Color color)
		{
			Bitmap bitmap = new Bitmap(32, 32);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillRectangle(brush, 0, 0, 32, 32);
				graphics.DrawRectangle(Pens.Black, 0, 0, 31, 31);
			}
			return bitmap;
		}
	}
}
