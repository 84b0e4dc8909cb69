// The host program's part, and no more: the running application with its temperature units, the
// log, the import, the save and reopen in the program's own format, and the saver's answer.
using System;
using System.IO;
using CalroVex.CommonComponents.General.FastSerialization;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.Variables;
using CalroVex.Instruments;
using CalroVex.Utils;

namespace CalroVex.Example
{
	/// <summary>
	/// Serves as the application object, the unit preferences and the serialization log at once, so
	/// this one instance is handed to each of those roles.
	/// </summary>
	public class Program : IVariablesApp, IVariablePreferences, IFastSerializationLog
	{
		/// <summary>
		/// Units chosen for temperature, taken from the second argument. Null leaves every variable
		/// in its default units.
		/// </summary>
		private string units;

		public VariablesHandler VariablesHandler { get; } = new VariablesHandler();

		public string GetUnits(Guid variableId)
		{
			// Only temperature takes chosen units; every other variable answers null.
			return variableId == VariableConstants.Temperature ? units : null;
		}

		public void Add(string message, FastSerializationLogEventType eventType, string source)
		{
			Console.WriteLine($"{eventType} in {source}: {message}");
		}

		public static int Main(string[] args)
		{
			Program app = new Program { units = args.Length > 1 ? args[1] : null };
			// Both are set before loading; the tests show zone names taking the chosen units only
			// while MainApp.App is set.
			app.VariablesHandler.VariablePreferences = app;
			MainApp.App = app;

			// args[0] is the experiment file. A null result means it could not be read, and the
			// program then exits with 1.
			ResultsFile file = new ResultsFileLoaderFactory().CreateResultsFileLoader().LoadResultsFile(args[0], app);
			if (file == null)
				return 1;
			// The save goes next to the input; run.gz, for example, becomes run.gz.results.
			string saved = args[0] + ".results";
			using (BinaryWriter writer = new BinaryWriter(File.Create(saved)))
				file.FastWrite(writer, null);

			using (BinaryReader reader = new BinaryReader(File.OpenRead(saved)))
			{
				file = new ResultsFileFactory().CreateResultsFile(reader.ReadInt16(), out _, out _);
				// The stream is rewound because FastRead reads the header itself, type id
				// included.
				reader.BaseStream.Position = 0;
				file.FastRead(reader, app, null);
			}
			foreach (ResultsZone zone in file.Zones)
			{
				Console.WriteLine($"{zone.Name}: {zone.Matrix.PointCount} points");
				foreach (Scalar scalar in zone.ScalarPool.Scalars)
					Console.WriteLine($"  {scalar.Name}: {scalar.Text ?? scalar.Value.ToString()}");
			}
			// Prints the saver's bool answer, which the tests expect to be false.
			Console.WriteLine("Saver: " + new ResultsFileSaverFactory().CreateResultsFileSaver().SaveResultsFile(null, saved, app));
			return 0;
		}
	}
}
