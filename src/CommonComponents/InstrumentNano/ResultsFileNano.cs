/*
 * Turns a compressed Nano DSC experiment file into a results file and also carries that results
 * file through the binary fast-serialization format. Load reads the step list and builds one zone
 * per step. Each zone gets a float matrix of time, temperature, heat flow and cell pressure per
 * data point, a display name and step scalars. FastRead and FastWrite put a type id and version
 * header around the base class content, both under the shared Key lock.
 */
using System;
using System.IO;
using System.Linq;

using CSC.DSCRun3Data;

using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.General.FastSerialization;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.CommonComponents.Variables;
using MainApp = CalroVex.Utils.MainApp;

namespace CalroVex.CommonComponents.InstrumentNano
{
	/// <summary>
	/// ResultsFileNanoDSC is the id written into fast-serialized headers and matched by the factory
	/// when it recreates objects.
	/// </summary>
	public enum ObjectTypeIds : short
	{
		None = 0,
		ResultsFileNanoDSC = 12800
	}

	public class ResultsFileNano : ResultsFile
	{
		private short ObjectTypeId
		{
			get { return (short)ObjectTypeIds.ResultsFileNanoDSC; }
		}

		/// <summary>
		/// Written in the header and passed to the read helper; FastReadContent takes no branch on
		/// the version it reads back.
		/// </summary>
		private byte Version
		{
			get { return 1; }
		}


		#region Overrides of ResultsFile

		public override InstrumentRange InstrumentRange
		{
            get { return InstrumentRange.Nano; }
        }

		#endregion

		/// <summary>
		/// Touching the loader first makes sure the Nano scalar ids exist before any zone's
		/// ScalarPool is indexed with them.
		/// </summary>
		public ResultsFileNano(InstrumentType type)
		{
			NanoVariablesLoader.Instance.EnsureLoaded();
			InstrumentType = type;
		}

		/// <summary>
		/// Builds and returns a new Nano results file rather than filling this instance; any
		/// exception is logged against the filename and gives null.
		/// </summary>
		public ResultsFile Load(string filename, IFastSerializationLog log)
		{
			ResultsFile resultsFile = null;
			try
			{
				resultsFile = new ResultsFileNano(InstrumentType.Nano);
				ExperimentList2 experimentList = XMLFileIO.ReadCompressedFile(filename);
				int phase = 0;
				int iso = 0;

				// we're saving the temperature using the units of the application even though
				// we don't save out certain things like pressure, cell volume, etc. With 
				// the current DSCRun3(formally DSCRun2)Data api, temperature is the only value
				// we get from the instrument or the operator that has a temperature type...
				
				Variable temperature = VariablesManager.Instance.FindVariable(VariableConstants.Temperature);
				// Without a variables-aware application or a Temperature variable, names fall back
				// to raw Celsius values with a "C" suffix.
				IVariablePreferences varPref = MainApp.App is IVariablesApp variablesApp ? variablesApp.VariablesHandler.VariablePreferences : null;
				var tempUnits = temperature != null && varPref != null ? temperature.GetCurrentUnits(varPref) : "C";

				// Zones:
				foreach (StepData step in experimentList)
				{
					// One zone per step, created without default variables, so only the five
					// columns added below exist in its matrix.
					ResultsZone zone = resultsFile.AddZone(ProcedureType.DSC,
						ResultsFile.AddDefaultVariables.No, FromExperiment.Yes, false, false);
					zone.Matrix.AddVariable(VariableConstants.ExperimentTimeSeconds, ValueStorageType.Float);
					zone.Matrix.AddVariable(VariableConstants.Temperature, ValueStorageType.Float);
					zone.Matrix.AddVariable(VariableConstants.HeatFlow, ValueStorageType.Float);
					zone.Matrix.AddVariable(NanoVariableConstants.CellPressure, ValueStorageType.Float);
                    
                    zone.Matrix.AddVariable(VariableConstants.ZoneTimeSeconds, ValueStorageType.Float);


					// Add Points:
					int pointCount = step.Count;
					// A step with no points still gets a zone, with its name and scalars but no
					// rows.
					if (pointCount > 0)
					{
						zone.Matrix.AddPoint(pointCount);

						// Populate points:

						for (int i = 0; i < pointCount; i++)
						{
							DataPoint dp = step.DataPointAt(i);
							
							// Zone time and experiment time both take the point's raw time, so
							// each zone's time starts from whatever the instrument recorded.
							zone.Matrix.SetValue(VariableConstants.ZoneTimeSeconds, i, dp.Time, FromExperiment.Yes);
							zone.Matrix.SetValue(VariableConstants.ExperimentTimeSeconds, i, dp.Time, FromExperiment.Yes);
							zone.Matrix.SetValue(VariableConstants.Temperature, i, dp.Temp, FromExperiment.Yes);
							zone.Matrix.SetValue(VariableConstants.HeatFlow, i, dp.Heat, FromExperiment.Yes);
							zone.Matrix.SetValue(NanoVariableConstants.CellPressure, i, dp.Pressure, FromExperiment.Yes);
						}
					}

					// lower, upper temperature comes from the instrument with Celsius units only...
					// convert to the desired units...
					var lt = temperature != null && varPref != null ? temperature.Format(step.LowerTemp, varPref) : step.LowerTemp.ToString();
					var ut = temperature != null && varPref != null ? temperature.Format(step.UpperTemp, varPref) : step.UpperTemp.ToString();
					// Scan and isothermal steps keep separate counters. For example, scan 25→100,
					// iso at 100, then another scan gives "Scan 1 …", "Iso 1 at 100C" and "Scan 2
					// …" when preferences are missing.
					zone.Name = step.IsScan ? $"Scan {++phase} from {lt}{tempUnits} to {ut}{tempUnits}" : $"Iso {++iso} at {lt}{tempUnits}";
					// The cell volume text is scaled by 1e-6: "500" becomes 0.0005, empty text
					// becomes NaN.
					zone.ScalarPool[NanoScalarIds.CellVolume].SetValue(GetValueFromStepText(step.CellVolume, 1.0E-6));
					zone.ScalarPool[NanoScalarIds.LowerTemperature].SetValue(step.LowerTemp);
					zone.ScalarPool[NanoScalarIds.UpperTemperature].SetValue(step.UpperTemp);
					zone.ScalarPool[NanoScalarIds.PressureType].SetValue(step.PressureType);
					zone.ScalarPool[ScalarIds.HeatingRate].SetValue(step.Rate);
					zone.ScalarPool[ScalarIds.Operator].SetValue(step.UserName);
					zone.ScalarPool[ScalarIds.Notes].SetValue(step.Comments);

					// The PSV scalar is left unset unless the step says it is in use.
					if (step.UsePSV)
					{
						zone.ScalarPool[NanoScalarIds.PSV].SetValue(step.PSV);
					}
				}
			}
			catch (Exception ex)
			{
				log.Add(ex.Message, FastSerializationLogEventType.ReadError, filename);
				resultsFile = null;
			}


			return resultsFile;
		}

		/// <summary>
		/// Returns NaN for null or empty text. Text that fails to parse leaves TryParse's 0, so the
		/// result is 0 × factor = 0.
		/// </summary>
		private double GetValueFromStepText(string text, double factor)
		{
			double result;
			if (String.IsNullOrEmpty(text))
				result = Double.NaN;
			else
			{
				Double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);
				result = result * factor;
			}
			return result;
		}

		public override ResultsMatrixCalculator CreateCalculator(ResultsMatrix matrix)
		{
			// Key is the shared lock that also guards FastRead and FastWrite.
			lock (Key)
			{
				CheckParameter.ForNull(matrix);
				return new ResultsMatrixCalculator(matrix);
			}
		}

		/// <summary>
		/// a fast read
		/// </summary>
		public override bool FastRead(BinaryReader reader, IFastSerializationLog log, object o)
		{
			lock (Key)
			{
				// PreRead checks the header against ObjectTypeId and Version and returns the
				// stored version and byte count.
				FastSerializationReadHelper2 helper = new FastSerializationReadHelper2(ObjectTypeId, Version, reader, log, this);

				byte objectVersion;
				int objectByteCount;
				bool result = helper.PreRead(out objectVersion, out objectByteCount);
				// Content is read, and PostRead called, only when the header was accepted;
				// otherwise false goes back without touching the body.
				if (result)
				{
					result = FastReadContent(reader, log, objectVersion, objectByteCount, o);
					helper.PostRead();
				}
				helper = null;
				return result;
			}
		}

		/// <summary>
		/// a fast write
		/// </summary>
		public override void FastWrite(BinaryWriter writer, object o)
		{
			lock (Key)
			{
				FastSerializationWriteHelper2 helper = new FastSerializationWriteHelper2(ObjectTypeId, Version, writer);

				helper.PreWrite();
				FastWriteContent(writer, o);
				helper.PostWrite();
			}
		}

		private bool FastReadContent(BinaryReader reader, IFastSerializationLog log, byte thisVersion, int thisByteCount, object o)
		{
			// The version and byte count are ignored; all content comes from the base results
			// file.
			return base.FastRead(reader, log, o);
		}

		private void FastWriteContent(BinaryWriter writer, object o)
		{
			base.FastWrite(writer, o);
		}
	}
}
