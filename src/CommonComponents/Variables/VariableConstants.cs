/*
 * Holds the GUIDs that identify matrix variables and scalars across zones and saved files. The
 * protected constructors stop either class from being created except through a subclass.
 */
using System;

namespace CalroVex.CommonComponents.Variables
{
	public class VariableConstants
	{
		protected VariableConstants()
		{
		}
		public static Guid ExperimentTimeSeconds = new Guid("24fc61fc-c727-44f5-989f-0780e3f90b10");
		public static Guid ZoneTimeSeconds = new Guid("df255b6e-bfa5-41d7-bc2d-67b34aabee6a");
		public static Guid Temperature = new Guid("77668518-6832-44e5-b1ec-a7b8493a90a8");
		public static Guid HeatFlow = new Guid("31bc0ebb-e9ae-4998-b1ea-31a2e50ac82e");
	}

	public class ScalarIds
	{
		protected ScalarIds()
		{
		}
		public static Guid HeatingRate = new Guid("d995127c-0f7f-48ad-9094-04401e1d6c62");
		public static Guid Operator = new Guid("b8c1f72b-1e9e-47ac-a489-2b947f108ba9");
		public static Guid Notes = new Guid("c5cb37f3-7c34-492a-ad5e-de119ac90737");
	}
}
