/*
 * Lets the application load Nano results files and rebuild them from fast-serialized type ids. It
 * serves as the loader, the object factory and the saver behind the two small factory classes.
 */
using CalroVex.CommonComponents.General.FastSerialization;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.CommonComponents.Variables;
using CalroVex.Utils;

namespace CalroVex.Instruments
{
	public class ResultsFileFactory : IResultsFileLoader, IResultsFileFactory, IResultsFileSaver
	{
		#region Implementation of IResultsFileLoader

		/// <summary>
		/// Delegates to ResultsFileNano.Load, which returns null and logs the error if reading
		/// fails.
		/// </summary>
		public ResultsFile LoadResultsFile(string filename, IFastSerializationLog log)
		{
			var rf = new CalroVex.CommonComponents.InstrumentNano.ResultsFileNano(InstrumentType.Nano);
			return rf.Load(filename, log);
		}

		public event System.EventHandler<ProgressChangeEventArgs> LoadProgressChanged;

		#endregion

		#region Implementation of IResultsFileFactory

		/// <summary>
		/// Only the Nano DSC type id yields an object; any other id gives null and
		/// InstrumentType.None. Both out values stay as set here even on a match.
		/// </summary>
		public ResultsFile CreateResultsFile(short objectTypeId, out bool requiresInstrumentForResultsLoad, out InstrumentType instrumentType)
		{
			requiresInstrumentForResultsLoad = false;
			instrumentType = InstrumentType.None;
			ResultsFile resultsFile = null;

			if (objectTypeId == (short)CalroVex.CommonComponents.InstrumentNano.ObjectTypeIds.ResultsFileNanoDSC)
				resultsFile = new CalroVex.CommonComponents.InstrumentNano.ResultsFileNano(InstrumentType.Nano);

			return resultsFile;
		}

		#endregion

		#region Implementation of IResultsFileSaver

		public bool SaveResultsFile(IResultsDoc document, string filename, IFastSerializationLog log)
		{
			return false;
		}

		#endregion
	}
}
