/*
 * Declares the contracts for loading a results file by name, creating an empty file from a stored
 * type id, and saving a document, plus the factories that hand out loaders and savers.
 * CreateResultsFile also reports whether an instrument is needed to load the results and which
 * instrument type applies.
 */
using System;
using CalroVex.CommonComponents.General.FastSerialization;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.Utils;

namespace CalroVex.CommonComponents.ResultsHandler
{
	public interface IResultsDoc
	{
	}

	public interface IResultsFileLoader
	{
		ResultsFile LoadResultsFile(string filename, IFastSerializationLog log);
		event EventHandler<ProgressChangeEventArgs> LoadProgressChanged;
	}

	public interface IResultsFileFactory
	{
		ResultsFile CreateResultsFile(short objectTypeId, out bool requiresInstrumentForResultsLoad, out InstrumentType instrumentType);
	}

	public interface IResultsFileSaver
	{
		bool SaveResultsFile(IResultsDoc document, string filename, IFastSerializationLog log);
	}

	public interface IResultsFileLoaderFactory
	{
		IResultsFileLoader CreateResultsFileLoader();
	}

	public interface IResultsFileSaverFactory
	{
		IResultsFileSaver CreateResultsFileSaver();
	}
}
