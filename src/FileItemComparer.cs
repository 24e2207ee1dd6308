/*
 * Sorts FileItem objects by handing each pair to FileItem.CompareTo with the field held in
 * CompareOn; set CompareOn before sorting, since it defaults to FileName, the enum's zero.
 */
using System;
using System.Collections;

namespace IxveTix
{
	public class FileItemComparer : IComparer
	{
		public enum ComparisonType
		{
			FileName = 0,
			FileSize = 1,
			CreationTime = 2,
			LastWriteTime = 3,
			ImageWidth = 4
		};

		private ComparisonType compareOn;

		public int Compare(object lhs, object rhs)
		{
			FileItem lhsFi = (FileItem) lhs;
			FileItem rhsFi = (FileItem) rhs;

			return lhsFi.CompareTo(rhsFi, CompareOn);
		}

		public ComparisonType CompareOn
		{
			get 
			{
				return compareOn;
			}
			set
			{
				compareOn = value;
			}
		}
	}
}
