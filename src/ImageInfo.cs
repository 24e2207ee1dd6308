using System.Drawing;

namespace IxveTix
{
	/// <summary>
	/// Width and Height are 0 until LoadImage has been called.
	/// </summary>
	public class ImageInfo
	{
		private Size image;

		public void LoadImage(string sPath)
		{
			// Only the size is kept: the bitmap is disposed at once, so the file is not left locked.
			using (Bitmap bitmap = new Bitmap(sPath, false)) image = bitmap.Size;
		}

		public int Height
		{
			get { return image.Height; }
		}
		public int Width
		{
			get { return image.Width; }
		}
	}
}
