/*
 * Exercises the results plug-in end to end. A three-step gzip XML experiment is written to a temp
 * file, imported, checked zone by zone, saved with FastWrite and reopened through the factory. The
 * class is both the log and the unit preferences, so read errors collect in entries and the units
 * field drives temperature names. The helpers form one path: LoadExperiment writes the file, Load
 * runs the loader, and Reopen picks the type from the first Int16 and rewinds for FastRead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using CalroVex.CommonComponents.General.FastSerialization;
using CalroVex.CommonComponents.InstrumentNano;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.CommonComponents.Variables;
using CalroVex.Instruments;
using CalroVex.Utils;
using Xunit;

namespace CalroVex.Tests
{
	// One class, so that setting MainApp.App races no other test.
	public class NanoPluginTests : IFastSerializationLog, IVariablesApp, IVariablePreferences
	{
		/// <summary>
		/// Step one is a full scan with two points. Step two has no scan flag, no UpperTemp and an
		/// empty CellVolume, and it imports as an isothermal zone. Step three has no points and a
		/// CellVolume that is not a number.
		/// </summary>
		private const string Experiment = @"<Experiment>
<Step IsScan='true' LowerTemp='10' UpperTemp='90' Rate='1.5' CellVolume='300' PressureType='2' UsePSV='true' PSV='0.73' UserName='Ann' Comments='Lysozyme'>
<Point Time='0' Temp='10' Heat='1.5' Pressure='3' /><Point Time='60' Temp='11' Heat='2.5' Pressure='3.5' /></Step>
<Step LowerTemp='90' CellVolume='' PSV='0.5'><Point Time='0' Temp='90' Heat='1' Pressure='3' /></Step>
<Step IsScan='true' LowerTemp='90' UpperTemp='20' CellVolume='abc' />
</Experiment>";

		/// <summary>
		/// Only the event type and source are kept, so tests compare them with file paths or count
		/// them.
		/// </summary>
		private readonly List<(FastSerializationLogEventType, string)> entries = new List<(FastSerializationLogEventType, string)>();
		private string units;

		void IFastSerializationLog.Add(string message, FastSerializationLogEventType eventType, string source)
		{
			entries.Add((eventType, source));
		}

		public VariablesHandler VariablesHandler
		{
			// A fresh handler is returned each time, each one pointing back at this instance for
			// units.
			get { return new VariablesHandler { VariablePreferences = this }; }
		}

		string IVariablePreferences.GetUnits(Guid variableId)
		{
			return variableId == VariableConstants.Temperature ? units : null;
		}

		private ResultsFile Load(string filename)
		{
			return new ResultsFileLoaderFactory().CreateResultsFileLoader().LoadResultsFile(filename, this);
		}

		private ResultsFile LoadExperiment()
		{
			string filename = Path.GetTempFileName();
			// The experiment must be gzip-compressed XML, the form that
			// XMLFileIO.ReadCompressedFile deserializes.
			using (StreamWriter writer = new StreamWriter(new GZipStream(File.Create(filename), CompressionLevel.Fastest)))
				writer.Write(Experiment);
			return Load(filename);
		}

		private ResultsFile Reopen(Stream stream)
		{
			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			ResultsFile file = new ResultsFileFactory().CreateResultsFile(reader.ReadInt16(), out _, out _);
			// The peek is undone, because FastRead starts from the header, type id included.
			stream.Position = 0;
			Assert.True(file.FastRead(reader, this, null));
			return file;
		}

		private static string Describe(ResultsFile file)
		{
			// Flattens every zone name, scalar and matrix value into one string, so that two files
			// can be compared with a single Equal.
			return string.Join("|", file.Zones.Select(zone => zone.Name
				+ string.Concat(zone.ScalarPool.Scalars.Select(scalar => $";{scalar.Id}={scalar.Value}/{scalar.Text}"))
				+ string.Concat(zone.Matrix.VariableIds.SelectMany(id => Enumerable.Range(0, zone.Matrix.PointCount).Select(i => $";{id}={zone.Matrix.GetValue(id, i)}")))));
		}

		[Fact]
		public void ImportGivesAZoneForEachStepWithItsPointsAndScalars()
		{
			ResultsFile file = LoadExperiment();

			Assert.Equal(new[] { "Scan 1 from 10C to 90C", "Iso 1 at 90C", "Scan 2 from 90C to 20C" }, file.Zones.Select(zone => zone.Name));
			Assert.Equal(new[] { 2, 1, 0 }, file.Zones.Select(zone => zone.Matrix.PointCount));
			ResultsMatrix matrix = file.Zones[0].Matrix;
			Assert.Equal(new[] { VariableConstants.ExperimentTimeSeconds, VariableConstants.Temperature, VariableConstants.HeatFlow, NanoVariableConstants.CellPressure, VariableConstants.ZoneTimeSeconds }, matrix.VariableIds);
			// These are row 1 of the first scan, matching the second Point of step one, with zone
			// time also 60.
			Assert.Equal(new double[] { 60, 11, 2.5, 3.5, 60 }, matrix.VariableIds.Select(id => matrix.GetValue(id, 1)));

			ScalarPool scan = file.Zones[0].ScalarPool;
			// The CellVolume of 300 is expected back as 0.0003, checked to 12 places.
			Assert.Equal(0.0003, scan[NanoScalarIds.CellVolume].Value, 12);
			Assert.Equal(new[] { 10, 90, 2, 0.73, 1.5 }, new[] { NanoScalarIds.LowerTemperature, NanoScalarIds.UpperTemperature, NanoScalarIds.PressureType, NanoScalarIds.PSV, ScalarIds.HeatingRate }.Select(id => scan[id].Value));
			Assert.Equal("Ann Lysozyme", scan[ScalarIds.Operator].Text + " " + scan[ScalarIds.Notes].Text);
			// Step two has an empty CellVolume, and a PSV given without UsePSV; both stay NaN.
			// Step three's "abc" gives 0.
			Assert.Equal(double.NaN, file.Zones[1].ScalarPool[NanoScalarIds.CellVolume].Value);
			Assert.Equal(double.NaN, file.Zones[1].ScalarPool[NanoScalarIds.PSV].Value);
			Assert.Equal(0, file.Zones[2].ScalarPool[NanoScalarIds.CellVolume].Value);
		}

		[Fact]
		public void AMissingOrForeignFileGivesNullAndAReadErrorNamingIt()
		{
			// One path does not exist, and the other is an empty temp file that is not gzip. Each
			// must give null and one ReadError whose source is that path.
			string missing = Path.GetTempFileName() + ".gz";
			string foreign = Path.GetTempFileName();

			Assert.Null(Load(missing));
			Assert.Null(Load(foreign));
			Assert.Equal(new[] { (FastSerializationLogEventType.ReadError, missing), (FastSerializationLogEventType.ReadError, foreign) }, entries);
		}

		/// <summary>
		/// With F, 10 and 90 become 50 and 194. R has no conversion, so Celsius remains.
		/// </summary>
		[Theory]
		[InlineData("F", "Scan 1 from 50F to 194F")]
		[InlineData("R", "Scan 1 from 10C to 90C")]
		public void ZoneNamesShowTemperaturesInTheChosenUnitsWhereTheyConvert(string chosen, string name)
		{
			// Units and MainApp.App are both set, and App is cleared in finally so that later
			// tests do not see it.
			units = chosen;
			MainApp.App = this;
			try
			{
				Assert.Equal(name, LoadExperiment().Zones[0].Name);
			}
			finally
			{
				MainApp.App = null;
			}
		}

		[Fact]
		public void SavedResultsReopenThroughTheFactoryUnchanged()
		{
			ResultsFile loaded = LoadExperiment();
			MemoryStream stream = new MemoryStream();
			loaded.FastWrite(new BinaryWriter(stream), null);

			Assert.Equal(Describe(loaded), Describe(Reopen(stream)));
			// A round trip that goes cleanly must log nothing.
			Assert.Empty(entries);
		}

		[Fact]
		public void ReopeningRefusesAnotherTypeOrANewerVersionAndLogsABadTrailer()
		{
			// Type id 1 is not one the factory knows, so it returns null.
			Assert.Null(new ResultsFileFactory().CreateResultsFile(1, out _, out _));
			// A header with id 1, and one with the right id but the newer version 2, must each be
			// refused, and each refusal is logged.
			foreach ((short id, byte version) in new (short, byte)[] { (1, 1), ((short)ObjectTypeIds.ResultsFileNanoDSC, 2) })
			{
				MemoryStream other = new MemoryStream();
				FastSerializationWriteHelper2 helper = new FastSerializationWriteHelper2(id, version, new BinaryWriter(other));
				helper.PreWrite();
				helper.PostWrite();
				other.Position = 0;
				Assert.False(new ResultsFileNano(InstrumentType.Nano).FastRead(new BinaryReader(other), this, null));
			}

			MemoryStream saved = new MemoryStream();
			LoadExperiment().FastWrite(new BinaryWriter(saved), null);
			// Zeroing the final byte corrupts the trailer, so reopening adds a third log entry
			// after the two refusals.
			saved.Position = saved.Length - 1;
			saved.WriteByte(0);
			Reopen(saved);
			Assert.Equal(3, entries.Count);
		}

		[Fact]
		public void TheSaverDeclinesAndACalculatorNeedsAMatrix()
		{
			// The saver is expected to decline with false even when given a file name.
			Assert.False(new ResultsFileSaverFactory().CreateResultsFileSaver().SaveResultsFile(null, "saved.results", this));
			ResultsFile file = LoadExperiment();
			Assert.Throws<ArgumentNullException>(() => file.CreateCalculator(null));
		}
	}
}
