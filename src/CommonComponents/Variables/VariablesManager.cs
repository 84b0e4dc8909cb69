/*
 * Loads variable and scalar definitions from XML resources embedded next to these types and
 * answers lookups by GUID. VariablesManager keeps each variable with its default units and its
 * named linear unit conversions. Variable uses the host's chosen unit only when that unit has a
 * conversion, and formats values through it. ScalarManager2 keeps only each scalar's name. Both
 * are single instances made by static field initializers, and each reads its resource in its
 * constructor, so a missing or malformed resource fails type initialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace CalroVex.CommonComponents.Variables
{
	public sealed class VariablesManager
	{
		private readonly Dictionary<Guid, Variable> variables = new Dictionary<Guid, Variable>();

		private VariablesManager()
		{
			// The resource is looked up through GetType's namespace, so Variables.xml must sit in
			// the same namespace as this class.
			LoadVariables("Variables.xml", "General", Assembly.GetExecutingAssembly(), GetType());
		}

		private static readonly VariablesManager LocalInstance = new VariablesManager();
		public static VariablesManager Instance
		{
			get { return LocalInstance; }
		}

		public void LoadVariables(string resourceName, string category, Assembly assembly, Type type)
		{
			using (Stream stream = assembly.GetManifestResourceStream(type, resourceName))
			{
				foreach (XElement element in XDocument.Load(stream).Root.Elements())
				{
					Variable variable = new Variable(element);
					// A repeated id replaces the earlier entry, so the last one in the file wins.
					variables[variable.Id] = variable;
				}
			}
		}

		public Variable FindVariable(Guid id)
		{
			Variable variable;
			// An unknown id gives null instead of an exception.
			variables.TryGetValue(id, out variable);
			return variable;
		}
	}

	public class Variable
	{
		private readonly Dictionary<string, (double Factor, double Offset)> conversions = new Dictionary<string, (double Factor, double Offset)>();

		public Variable(XElement element)
		{
			Id = (Guid)element.Attribute("Id");
			Units = (string)element.Attribute("Units");
			foreach (XElement unit in element.Elements("Unit"))
				conversions[(string)unit.Attribute("Name")] = ((double)unit.Attribute("Factor"), (double)unit.Attribute("Offset"));
		}

		public Guid Id { get; }
		public string Units { get; }

		public string GetCurrentUnits(IVariablePreferences preferences)
		{
			string units = preferences.GetUnits(Id);
			// A chosen unit with no conversion falls back to the default; a choice of R with no R
			// entry, for example, gives Units.
			return units != null && conversions.ContainsKey(units) ? units : Units;
		}

		public string Format(double value, IVariablePreferences preferences)
		{
			(double Factor, double Offset) conversion;
			if (conversions.TryGetValue(GetCurrentUnits(preferences), out conversion))
				value = value * conversion.Factor + conversion.Offset;
			return value.ToString("0.##");
		}
	}

	public sealed class ScalarManager2
	{
		private readonly Dictionary<Guid, string> names = new Dictionary<Guid, string>();

		private ScalarManager2()
		{
			LoadFromResources(Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "Scalars.xml"));
		}

		private static readonly ScalarManager2 LocalInstance = new ScalarManager2();
		public static ScalarManager2 Instance
		{
			get { return LocalInstance; }
		}

		/// <summary>
		/// The registered scalars: id to name.
		/// </summary>
		public IReadOnlyDictionary<Guid, string> Names
		{
			get { return names; }
		}

		public void LoadFromResources(Stream stream)
		{
			// The stream is disposed here, even though the caller opened it.
			using (stream)
			{
				foreach (XElement element in XDocument.Load(stream).Root.Elements())
					names[(Guid)element.Attribute("Id")] = (string)element.Attribute("Name");
			}
		}
	}

	/// <summary>
	/// The units chosen for a variable, or null; the host program hands it in.
	/// </summary>
	public interface IVariablePreferences
	{
		string GetUnits(Guid variableId);
	}

	public class VariablesHandler
	{
		public IVariablePreferences VariablePreferences { get; set; }
	}

	public interface IVariablesApp
	{
		VariablesHandler VariablesHandler { get; }
	}
}
