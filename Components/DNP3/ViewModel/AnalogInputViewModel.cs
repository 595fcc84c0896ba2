/*
 * Wraps an analog input point for grid editing, forwarding Deadband and Scale to the underlying
 * AnalogInputPoint and exposing the fixed limits that the grid columns bind to. IsValid checks
 * both values against those limits, and the grid's validation reads it row by row.
 */
using Components.DNP3.Model;
using Components.DNP3.Util;
using System;

namespace Components.DNP3.ViewModel
{
	public class AnalogInputViewModel : PointViewModel
	{
		public static int DeadbandMaximum
		{
			get
			{
				// The deadband range is 0 to 65535, the full range of an unsigned 16-bit value.
				return ushort.MaxValue;
			}
		}

		public static int DeadbandMinimum
		{
			get
			{
				return 0;
			}
		}

		public static int ScalePrecision
		{
			get
			{
				return 3;
			}
		}

		/// <summary>
		/// Scale is accepted from 0.001 to 1000 inclusive, so a scale of 0 fails IsValid.
		/// </summary>
		public static double ScaleMaximum
		{
			get
			{
				return 1000;
			}
		}

		public static double ScaleMinimum
		{
			get
			{
				return 0.001;
			}
		}

		public int Deadband {
			get
			{
				return Point.Deadband;
			}
			set
			{
				Point.Deadband = value;
			}
		}

		public override bool IsValid
		{
			get
			{
				return 
					Deadband >= DeadbandMinimum && Deadband <= DeadbandMaximum &&
					Scale >= ScaleMinimum && Scale <= ScaleMaximum;
			}
		}

		public double Scale {
			get
			{
				return Point.Scale;
			}
			set
			{
				Point.Scale = value;
			}
		}

		public new DNP3Configuration.AnalogInputPoint Point
		{
			get
			{
				return base.Point as DNP3Configuration.AnalogInputPoint;
			}
			set
			{
				base.Point = value;
			}
		}

		public AnalogInputViewModel(DataPointObject dataPoint) : base(DNP3ObjectType.AnalogInput, dataPoint)
		{
		}

		public override bool Equals(object obj)
		{
			var viewModel = obj as AnalogInputViewModel;
			// The base check returns false for null or non-matching Text first, so the deadband
			// and scale comparisons only run on a real view model; the hash stays on Text alone.
			return base.Equals(viewModel) && viewModel.Deadband == Deadband && viewModel.Scale == Scale;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override DNP3Configuration.Point PointConstructor(DNP3ObjectType type, DataPointObject dataPoint)
		{
			// Runs from the base constructor, before this class's constructor body; the type
			// argument is not used, and an analog point is built from DAText.
			return new DNP3Configuration.AnalogInputPoint(dataPoint.DAText);
		}
	}
}
