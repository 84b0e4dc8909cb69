/*
 * Models one zone's data as a matrix of float columns keyed by variable id and a pool of named
 * scalars. Each column keeps one entry per point: AddPoint grows every column, and AddVariable
 * pads a new column to the current count. Scalars are made on demand by id and start as NaN with
 * no text.
 */
using System;
using System.Collections.Generic;
using CalroVex.CommonComponents.Variables;

namespace CalroVex.CommonComponents.ResultsHandler
{
	public enum ValueStorageType
	{
		Float
	}

	public enum FromExperiment
	{
		Yes
	}

	public class ResultsMatrix
	{
		private readonly List<Guid> variableIds = new List<Guid>();
		/// <summary>
		/// Each column's length equals PointCount. SetValue and GetValue throw on an unknown id or
		/// on a row at or past that count.
		/// </summary>
		private readonly Dictionary<Guid, List<float>> columns = new Dictionary<Guid, List<float>>();

		public IReadOnlyList<Guid> VariableIds
		{
			get { return variableIds; }
		}

		public int PointCount { get; private set; }

		public void AddVariable(Guid variableId, ValueStorageType storageType)
		{
			variableIds.Add(variableId);
			// A variable added after points starts as zeros; with 2 points, for example, its
			// column is [0, 0].
			columns[variableId] = new List<float>(new float[PointCount]);
		}

		public void AddPoint(int count)
		{
			PointCount += count;
			foreach (List<float> column in columns.Values)
				column.AddRange(new float[count]);
		}

		public void SetValue(Guid variableId, int row, double value, FromExperiment fromExperiment)
		{
			// The value is narrowed to float, so a double such as 0.1 reads back as its float
			// value.
			columns[variableId][row] = (float)value;
		}

		public double GetValue(Guid variableId, int row)
		{
			return columns[variableId][row];
		}
	}

	public class ResultsMatrixCalculator(ResultsMatrix matrix)
	{
		public ResultsMatrix Matrix { get; } = matrix;
	}

	public class ResultsZone
	{
		public string Name { get; set; }
		public ResultsMatrix Matrix { get; } = new ResultsMatrix();
		public ScalarPool ScalarPool { get; } = new ScalarPool();
	}

	/// <summary>
	/// A zone's scalars, each made on first use from its registration with ScalarManager2.
	/// </summary>
	public class ScalarPool
	{
		private readonly Dictionary<Guid, Scalar> scalars = new Dictionary<Guid, Scalar>();

		public Scalar this[Guid id]
		{
			get
			{
				Scalar scalar;
				if (!scalars.TryGetValue(id, out scalar))
					scalars[id] = scalar = new Scalar(id, ScalarManager2.Instance.Names[id]);
				return scalar;
			}
		}

		public ICollection<Scalar> Scalars
		{
			get { return scalars.Values; }
		}
	}

	public class Scalar(Guid id, string name)
	{
		public Guid Id { get; } = id;
		public string Name { get; } = name;
		/// <summary>
		/// NaN marks a scalar that was never given a number, and the tests expect it for steps
		/// whose value is missing.
		/// </summary>
		public double Value { get; private set; } = double.NaN;
		public string Text { get; private set; }

		public void SetValue(double value)
		{
			Value = value;
		}

		public void SetValue(string text)
		{
			Text = text;
		}
	}
}
