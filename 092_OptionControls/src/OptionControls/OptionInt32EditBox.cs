/*
 * Edits an int option through the generic OptionTypeEditBox base. Every constructor chains to the
 * five-argument one, which defaults to the full Int32 range and sets a step of 1. Both
 * conversions, to and from the up-down value, pass through Clamp with the plus and minus
 * 100,000,000 constants.
 */
using System;
using System.Diagnostics.CodeAnalysis; //ExcludeFromCodeCoverage
using ControlExtensions;

namespace OptionControls
{
	public sealed class OptionInt32EditBox : OptionTypeEditBox<int>
	{
		private const int MaxMax = 100000000;
		private const int MinMin = -100000000;

		#region producer
		/// <summary>
		/// Re-exposes the base class's up-down step as a public property on this type.
		/// </summary>
		public int UpDownIncrement
		{
			get { return base.UpDownIncrement;	}
			set { base.UpDownIncrement = value;	}
		}
		#endregion

		public OptionInt32EditBox(Enum optId, OptionContext optContext)
			: this(optId, optContext, 0)
		{
		}
		
		public OptionInt32EditBox(Enum optId, OptionContext optContext, int defaultValue)
			: this(optId, optContext, defaultValue, Int32.MinValue, Int32.MaxValue)
		{
		}

		[ExcludeFromCodeCoverage]
		public OptionInt32EditBox(Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue, bool readOnly)
			: this(optId, optContext, defaultValue, minValue, maxValue)
		{
			ReadOnly = readOnly;
		}
		
		public OptionInt32EditBox(Enum optId, OptionContext optContext, int defaultValue, int minValue, int maxValue)
			: base(optId, optContext, defaultValue, minValue, maxValue)
		{
			SuspendLayout();
			UpDownIncrement = 1;
			// Passing false resumes layout without forcing an immediate layout pass.
			ResumeLayout(false);
		}

		protected override decimal ToNudValue(int intValue)
		{
			return intValue.Clamp(MinMin, MaxMax);
		}

		protected override int FromNudValue(decimal nudValue)
		{
			// Casting decimal to int truncates toward zero, so 2.7 becomes 2, and it throws
			// OverflowException beyond the Int32 range.
			return ((int)nudValue).Clamp(MinMin, MaxMax);
		}
	}
}
