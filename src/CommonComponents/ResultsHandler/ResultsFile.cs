/*
 * Holds a results file as an ordered list of zones and writes them to, or rebuilds them from, a
 * flat binary layout. FastWrite and FastRead walk the same order in each zone: the name, then each
 * scalar as id, value and optional text, then the matrix as variable count, point count and one
 * float column per variable. FastRead appends zones through AddZone, so reading into a file that
 * already has zones keeps those zones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalroVex.CommonComponents.General.FastSerialization;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;

namespace CalroVex.CommonComponents.ResultsHandler
{
	public enum ProcedureType
	{
		DSC
	}

	public abstract class ResultsFile
	{
		public enum AddDefaultVariables
		{
			No
		}

		protected readonly object Key = new object();

		public abstract InstrumentRange InstrumentRange { get; }

		public abstract ResultsMatrixCalculator CreateCalculator(ResultsMatrix matrix);

		public InstrumentType InstrumentType { get; protected set; }

		public List<ResultsZone> Zones { get; } = new List<ResultsZone>();

		public ResultsZone AddZone(ProcedureType procedureType, AddDefaultVariables addDefaultVariables, FromExperiment fromExperiment, bool option1, bool option2)
		{
			ResultsZone zone = new ResultsZone();
			Zones.Add(zone);
			return zone;
		}

		public virtual void FastWrite(BinaryWriter writer, object o)
		{
			writer.Write(Zones.Count);
			foreach (ResultsZone zone in Zones)
			{
				writer.Write(zone.Name);
				writer.Write(zone.ScalarPool.Scalars.Count);
				foreach (Scalar scalar in zone.ScalarPool.Scalars)
				{
					writer.Write(scalar.Id.ToByteArray());
					writer.Write(scalar.Value);
					// A flag byte comes before the text, so a null Text comes back as null and not
					// as an empty string.
					writer.Write(scalar.Text != null);
					if (scalar.Text != null)
						writer.Write(scalar.Text);
				}
				ResultsMatrix matrix = zone.Matrix;
				writer.Write(matrix.VariableIds.Count);
				writer.Write(matrix.PointCount);
				foreach (Guid variableId in matrix.VariableIds)
				{
					writer.Write(variableId.ToByteArray());
					for (int i = 0; i < matrix.PointCount; i++)
						writer.Write((float)matrix.GetValue(variableId, i));
				}
			}
		}

		public virtual bool FastRead(BinaryReader reader, IFastSerializationLog log, object o)
		{
			for (int zoneCount = reader.ReadInt32(); zoneCount > 0; zoneCount--)
			{
				ResultsZone zone = AddZone(ProcedureType.DSC, AddDefaultVariables.No, FromExperiment.Yes, false, false);
				zone.Name = reader.ReadString();
				for (int scalarCount = reader.ReadInt32(); scalarCount > 0; scalarCount--)
				{
					// The indexer creates the scalar on first use, so every id read here must be
					// registered with ScalarManager2, or the lookup throws.
					Scalar scalar = zone.ScalarPool[new Guid(reader.ReadBytes(16))];
					scalar.SetValue(reader.ReadDouble());
					if (reader.ReadBoolean())
						scalar.SetValue(reader.ReadString());
				}
				ResultsMatrix matrix = zone.Matrix;
				int variableCount = reader.ReadInt32();
				// Points are added before any variable, so each AddVariable sizes its new column
				// to the full point count.
				matrix.AddPoint(reader.ReadInt32());
				for (; variableCount > 0; variableCount--)
				{
					Guid variableId = new Guid(reader.ReadBytes(16));
					matrix.AddVariable(variableId, ValueStorageType.Float);
					for (int i = 0; i < matrix.PointCount; i++)
						matrix.SetValue(variableId, i, reader.ReadSingle(), FromExperiment.Yes);
				}
			}
			return true;
		}
	}
}
