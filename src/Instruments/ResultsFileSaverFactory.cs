/*
 * Supplies a new ResultsFileFactory as the saver each time one is requested.
 */
using CalroVex.CommonComponents.ResultsHandler;

namespace CalroVex.Instruments
{
	public class ResultsFileSaverFactory : IResultsFileSaverFactory
	{
		#region Implementation of IResultsFileSaverFactory

		public IResultsFileSaver CreateResultsFileSaver()
		{
			return new ResultsFileFactory();
		}

		#endregion
	}
}
