/*
 * Supplies the shared ResultsFileFactory as the loader, with a new instance for each call.
 */
using CalroVex.CommonComponents.ResultsHandler;

namespace CalroVex.Instruments
{
	public class ResultsFileLoaderFactory : IResultsFileLoaderFactory
	{
		#region Implementation of IResultsFileLoaderFactory

		public IResultsFileLoader CreateResultsFileLoader()
		{
			return new ResultsFileFactory();
		}

		#endregion
	}
}
