/*
 * Reads and writes a point list as a two-column CSV file, remembering in FileName the path it was
 * last loaded from or saved to.
 */
namespace Lanteno.MeasurementCalculationPlugin
{
	using Lanteno.Internal;
	using Lanteno.Core;
	using Lanteno.Dsp2;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.Serialization;
	
	[CollectionDataContractAttribute()]
	public class CsvPointCollection : PointCollection
	{
		[DataMemberAttribute(Name="FileName")]
		private string _fileName;

		private CsvPointCollection()
		{
		}
		
		private CsvPointCollection(System.Collections.Generic.IEnumerable<Point> points) : 
				base(points)
		{
		}
		
		static CsvPointCollection()
		{
			global::Lanteno.Security.SignatureVerification.VerifyCaller();
		}
		
		public string FileName
		{
			get
			{
				return _fileName;
			}
		}
		
		public static CsvPointCollection Load(string path)
		{
			System.IO.FileStream stream = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			try
			{
				CsvTable table = CsvTable.Load(stream);
				System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>(table.RowCount);
				for (int row = 0; (row < table.RowCount); row = (row + 1))
				{
					// Column 0 becomes X and column 1 becomes Y. Both are parsed with double.Parse
					// in the current culture, so a non-numeric cell throws a FormatException and
					// no collection is returned.
					points.Add(new Point(double.Parse(table[row, 0]), double.Parse(table[row, 1])));
				}
				CsvPointCollection collection = new CsvPointCollection(points);
				collection._fileName = path;
				return collection;
			}
			finally
			{
				// The finally block releases the file even when reading or parsing throws.
				if ((stream != null))
				{
					stream.Dispose();
				}
			}
		}
		
		public void Save(string path)
		{
			System.IO.FileStream stream = System.IO.File.Create(path);
			System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
			for (int index = 0; (index < this.Count); index = (index + 1))
			{
				writer.WriteLine(((this[index].X.ToString(StringTable.ReadPackedString(361)) + StringTable.ReadPackedString(368)) 
								+ this[index].Y.ToString(StringTable.ReadPackedString(361))));
			}
			writer.Close();
			stream.Close();
			// FileName changes only after every line has been written and both the writer and the
			// stream have been closed.
			_fileName = path;
		}
	}
}
