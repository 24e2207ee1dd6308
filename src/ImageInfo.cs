using System.Drawing;

namespace IxveTix
{
	/// <summary>
	/// Width and Height throw until LoadImage has been called.
	/// </summary>
	public class ImageInfo
	{
		private Bitmap image;

		public void LoadImage(string sPath)
		{
			// The bitmap stays open and keeps the file locked until it is collected or disposed.
			image = new Bitmap(sPath, false);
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
