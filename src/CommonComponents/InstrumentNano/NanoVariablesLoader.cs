/*
 * Registers the Nano scalar and variable definitions once per process, from XML resources embedded
 * in this assembly, and holds the GUID keys that results code uses to reach them. The singleton's
 * constructor does the loading, so any caller only has to touch the singleton before using these
 * keys.
 */
using System;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.Variables;

namespace CalroVex.CommonComponents.InstrumentNano
{

	public sealed class NanoVariablesLoader
	{
		/// <summary>
		/// Scalars load first from NanoScalars.xml, looked up under this type's namespace, and then
		/// NanoVariables.xml is handed to the variables manager under the "InstrumentNano" group.
		/// </summary>
		private NanoVariablesLoader()
		{
			var assembly = System.Reflection.Assembly.GetExecutingAssembly();
			var scalars = assembly.GetManifestResourceStream(GetType(), "NanoScalars.xml");
			ScalarManager2.Instance.LoadFromResources(scalars);

			VariablesManager.Instance.LoadVariables("NanoVariables.xml", "InstrumentNano", assembly, GetType());
		}

		/// <summary>
		/// Built by the static initializer, so the constructor's loading runs at most once, before
		/// the first read of Instance.
		/// </summary>
		private static readonly NanoVariablesLoader LocalInstance = new NanoVariablesLoader();
		public static NanoVariablesLoader Instance
		{
			get { return LocalInstance; }
		}

		/// <summary>
		/// Has no body; calling it through Instance forces the static field, and therefore the
		/// resource loading, to be initialized first.
		/// </summary>
		public void EnsureLoaded()
		{
		}
	}

	public class NanoScalarIds
	{
		protected NanoScalarIds()
		{
		}
		/// <summary>
		/// Keys into a zone's scalar pool for values copied from each experiment step.
		/// </summary>
		public static Guid CellVolume = new Guid("{0470E68F-09C7-4A70-A107-9065CCB85629}");
		public static Guid LowerTemperature = new Guid("{E6A8B41F-D140-4D3B-9B48-3F2B851B5C56}");
		public static Guid UpperTemperature = new Guid("{EA4B161B-9F24-4EB9-9C36-C2880D37AD3B}");
		public static Guid PressureType = new Guid("{D08636E7-C821-40CC-8C31-5D3D12E253E0}");
		public static Guid PSV = new Guid("{7DA4F700-2304-43D8-91DF-675537477156}");
	}

	public class NanoVariableConstants
	{
		protected NanoVariableConstants()
		{
		}
		/// <summary>
		/// The last five keys equal those in NanoScalarIds, since Guid parsing ignores case and
		/// braces; only CellPressure is new here, and it serves as a matrix column.
		/// </summary>
		public static Guid CellPressure = new Guid("1603701d-6d1b-48f3-9ea0-4127a8ded242");
		public static Guid CellVolume = new Guid("0470e68f-09c7-4a70-a107-9065ccb85629");
		public static Guid LowerTemperature = new Guid("e6a8b41f-d140-4d3b-9b48-3f2b851b5c56");
		public static Guid UpperTemperature = new Guid("ea4b161b-9f24-4eb9-9c36-c2880d37ad3b");
		public static Guid PressureType = new Guid("d08636e7-c821-40cc-8c31-5d3d12e253e0");
		public static Guid PSV = new Guid("7da4f700-2304-43d8-91df-675537477156");
	}
}
