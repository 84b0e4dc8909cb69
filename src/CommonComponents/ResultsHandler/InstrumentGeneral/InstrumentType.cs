/*
 * Names the instrument types, with None alongside Nano, and the instrument ranges.
 */
namespace CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral
{
	public enum InstrumentType
	{
		None,
		Nano
	}

	public enum InstrumentRange
	{
		Nano
	}
}
