// Stand-in for the instrument software's data library (CSC.DSCRun3Data), which can't be had here:
// it reads a gzip-compressed XML experiment file (its shape is in README.md) with XmlSerializer.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace CSC.DSCRun3Data
{
	public static class XMLFileIO
	{
		public static ExperimentList2 ReadCompressedFile(string filename)
		{
			using (GZipStream stream = new GZipStream(File.OpenRead(filename), CompressionMode.Decompress))
				return (ExperimentList2)new XmlSerializer(typeof(ExperimentList2)).Deserialize(stream);
		}
	}

	[XmlRoot("Experiment")]
	public class ExperimentList2 : List<StepData>
	{
	}

	[XmlType("Step")]
	public class StepData
	{
		[XmlAttribute]
		public bool IsScan, UsePSV;
		[XmlAttribute]
		public double LowerTemp, UpperTemp, Rate, PSV;
		[XmlAttribute]
		public int PressureType;
		[XmlAttribute]
		public string CellVolume, UserName, Comments;
		[XmlElement("Point")]
		public List<DataPoint> Points = new List<DataPoint>();

		public int Count
		{
			get { return Points.Count; }
		}

		public DataPoint DataPointAt(int i)
		{
			return Points[i];
		}
	}

	public class DataPoint
	{
		[XmlAttribute]
		public double Time, Temp, Heat, Pressure;
	}
}
