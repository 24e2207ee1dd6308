/*
 * Holds one file's name, size, timestamps and image dimensions, and orders these records by name
 * through IComparable or by a field chosen with FileItemComparer.ComparisonType, which
 * FileItemComparer passes in from its CompareOn setting. FormatFileSize turns a byte count given
 * as text into a short readable size.
 */
using System;

namespace IxveTix
{
	public class FileItem : IComparable
	{
		private string fileName="";
		private long fileSize;
		private DateTime creationTime;
		private DateTime lastWriteTime;
		private int imageWidth;
		private int imageHeight;

		public int CompareTo(object obj)
		{
			// Throws InvalidCastException if obj is not a FileItem; this overload orders by name
			// only, so sorting without a comparer sorts by file name.
			FileItem rhsFi = (FileItem) obj;
			return fileName.CompareTo(rhsFi.fileName);
		}

		public int CompareTo(object obj, FileItemComparer.ComparisonType compareWith)
		{
			FileItem rhsFi = (FileItem) obj;
			switch (compareWith)
			{
				case FileItemComparer.ComparisonType.FileName:
					return fileName.CompareTo(rhsFi.fileName);
				case FileItemComparer.ComparisonType.FileSize:
					return fileSize.CompareTo(rhsFi.fileSize);
				case FileItemComparer.ComparisonType.CreationTime:
					return creationTime.CompareTo(rhsFi.creationTime);
				case FileItemComparer.ComparisonType.LastWriteTime:
					return lastWriteTime.CompareTo(rhsFi.lastWriteTime);
				case FileItemComparer.ComparisonType.ImageWidth:
					return imageWidth.CompareTo(rhsFi.ImageWidth);
				// Any value outside the five named cases, such as a cast integer, makes the two
				// items equal; image height has no case.
				default:
					return 0;
			}
		}

		public static FileItemComparer GetComparer() 
		{
			return new FileItemComparer();
		}

		#region Properties Delegate for Collection.aspx

		/// <summary>
		/// Returns an empty string when the text is not an integer that fits in Int32. Below 1024
		/// the input text is echoed with " bytes"; below 1048576 the count is divided by 1024 in
		/// integer arithmetic, so 1536 gives "1 KB"; otherwise it is divided by 1048576 and rounded
		/// to two places, so 1572864 gives "1.5 MB".
		/// </summary>
		public string FormatFileSize(string sBytes)
		{
			int nBytes=0;
			try { nBytes = Int32.Parse(sBytes); }
			catch { return ""; }
			try
			{
				if ( nBytes < 1024 )
				{
					return sBytes + " bytes";
				}
				else
				{
					if ( nBytes < 1048576 )	
						return System.String.Format("{0:#,###}", Convert.ToString((float)(nBytes / 1024)) ) + " KB";	
					else 
						return System.String.Format("{0:#.##}", Math.Round(nBytes / 1024f / 1024f, 2).ToString()) + " MB";
				}
			}
			catch { return ""; }
		}	
	
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}
		public long FileSize
		{
			get { return fileSize; }
			set { fileSize = value; }
		}
		public int ImageWidth
		{
			get { return imageWidth; }
			set { imageWidth = value; }
		}
		public int ImageHeight
		{
			get { return imageHeight; }
			set { imageHeight = value; }
		}
		public System.DateTime LastWriteTime
		{
			get { return lastWriteTime; }
			set { lastWriteTime = value; }
		}
		public System.DateTime CreationTime
		{
			get { return creationTime; }
			set { creationTime = value; }
		}
		#endregion
	}
}
