/*
 * Within the selection's bounding box, copies one column's pixel colour sideways over a short run
 * of neighbouring pixels on each row, using one column and run for rows down to a horizontal split
 * and another for the rows below it. OnCreatePropertyCollection defines the settings and their
 * ranges, and OnCreateConfigUI gives them labels. OnSetRenderInfo copies the chosen values into
 * fields, and OnRender then passes each rectangle to Render, which reads those fields.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using PaintDotNet;
using PaintDotNet.PropertySystem;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PolyGlitch.Effects;


namespace PolyGlitch
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Step Slice")]
	public class PolyGlitchStepSlicePlugin : PropertyBasedEffect
	{

		#region Variables

		/// <summary>
		/// No icon is supplied, so the base constructor receives null.
		/// </summary>
		public static Image StaticIcon { get { return null; } }
		public static string StaticName { get { return "Step Slice"; } }
		public static string SubmenuName { get { return "PolyGlitch"; } }
		/// <summary>
		/// These starting values are overwritten from the token in OnSetRenderInfo, so the property
		/// defaults are what take effect.
		/// </summary>
		private double TopLinePercent = 40;
		private double BottomLinePercent = 60;
		private double MidPointPercent = 50;

		/// <summary>
		/// Run lengths in pixels; a value of n replaces n-1 pixels, so 0 and 1 leave every row
		/// unchanged.
		/// </summary>
		private int TopDistance = 5;
		private int BottomDistance = 5;

		/// <summary>
		/// Says on which side of the chosen column the copied run lies.
		/// </summary>
		private enum DragDirection
		{
			Left,
			Right
		}


		private DragDirection TopDirection = DragDirection.Left;
		private DragDirection BottomDirection = DragDirection.Left;

		/// <summary>
		/// These keys link the property collection, the UI labels and OnSetRenderInfo, so a name
		/// must stay the same in all three.
		/// </summary>
		public enum PropertyNames
		{
			TopPos,
			BottomPos,
			MidPoint,
			TopDistance,
			BottomDistance,
			TopDirection,
			BottomDirection,
		}

		#endregion



		public PolyGlitchStepSlicePlugin() : base(StaticName, StaticIcon, SubmenuName, unchecked((EffectFlags)(-4611686018427387903L)))
		{
		}

		#region Configs and renders


		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{


			ControlInfo ci = CreateDefaultConfigUI(props);

			ci.SetPropertyControlValue(PropertyNames.TopDistance, ControlInfoPropertyNames.DisplayName, "Top Distance");
			ci.SetPropertyControlValue(PropertyNames.BottomDistance, ControlInfoPropertyNames.DisplayName, "Bottom Distance");
			ci.SetPropertyControlValue(PropertyNames.TopPos, ControlInfoPropertyNames.DisplayName, "Top Position");
			ci.SetPropertyControlValue(PropertyNames.BottomPos, ControlInfoPropertyNames.DisplayName, "Bottom Position");
			ci.SetPropertyControlValue(PropertyNames.MidPoint, ControlInfoPropertyNames.DisplayName, "Midpoint");
			ci.SetPropertyControlValue(PropertyNames.TopDirection, ControlInfoPropertyNames.DisplayName, "Top Direction");
			ci.SetPropertyControlValue(PropertyNames.BottomDirection, ControlInfoPropertyNames.DisplayName, "Bottom Direction");

			return ci;
		}

		/// <summary>
		/// Distances range from 0 to 200 pixels and positions from 0 to 100 percent; the top
		/// direction starts at index 1 (Right) and the bottom at index 0 (Left).
		/// </summary>
		protected override PropertyCollection OnCreatePropertyCollection()
		{

			List<Property> props = new List<Property>
			{


				new Int32Property(PropertyNames.TopDistance, 10, 0, 200),
				new Int32Property(PropertyNames.BottomDistance, 10, 0, 200),

				new DoubleProperty(PropertyNames.TopPos, 40.0, 0.0, 100.0),
				new DoubleProperty(PropertyNames.BottomPos, 60.0, 0.0, 100.0),
				new DoubleProperty(PropertyNames.MidPoint, 50.0, 0.0, 100.0),
				new StaticListChoiceProperty(PropertyNames.TopDirection, new object[] { DragDirection.Left, DragDirection.Right }, 1),
				new StaticListChoiceProperty(PropertyNames.BottomDirection, new object[] { DragDirection.Left, DragDirection.Right }, 0),


			};


			return new PropertyCollection(props);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = "Step Slice";

			base.OnCustomizeConfigUIWindowProperties(props);
		}

		/// <summary>
		/// Renders each rectangle of the given slice in turn.
		/// </summary>
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			if (length == 0) return;

			for (int i = startIndex; i < startIndex + length; ++i)
			{
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

	



		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,
		RenderArgs dstArgs, RenderArgs srcArgs)



			{



			TopDistance
				= ((Int32Property)newToken.GetProperty(PropertyNames.TopDistance)).Value;
			BottomDistance
				= ((Int32Property)newToken.GetProperty(PropertyNames.BottomDistance)).Value;


			TopLinePercent
				= ((DoubleProperty)newToken.GetProperty(PropertyNames.TopPos)).Value;
			BottomLinePercent = ((DoubleProperty)newToken.GetProperty(PropertyNames.BottomPos)).Value;
			MidPointPercent = ((DoubleProperty)newToken.GetProperty(PropertyNames.MidPoint)).Value;
			// The cast works because the choice values are the DragDirection members themselves.
			TopDirection = (DragDirection)((PaintDotNet.PropertySystem.StaticListChoiceProperty)newToken.GetProperty(PropertyNames.TopDirection)).Value;
			BottomDirection = (DragDirection)((PaintDotNet.PropertySystem.StaticListChoiceProperty)newToken.GetProperty(PropertyNames.BottomDirection)).Value;






			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);



		}





		private void Render(Surface dst, Surface src, Rectangle rect)
		{
			// Positions are measured against the selection's bounding rectangle, so a
			// non-rectangular selection uses its enclosing box.
			Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

			// For a selection 200 high at Top 10 and 50%, midPoint is 100 and becomes row 110
			// after the offset below; the clamps keep each index inside the selection.
			int midPoint = (int)(selection.Height * (MidPointPercent / 100));
			int topLine = (int)(selection.Width * (TopLinePercent / 100));
			int bottomLine = (int)(selection.Width * (BottomLinePercent / 100));

			midPoint = (midPoint < 0) ? 0 : midPoint;
			midPoint = (midPoint > selection.Height - 1) ? selection.Height - 1 : midPoint;

			topLine = (topLine < 0) ? 0 : topLine;
			topLine = (topLine > selection.Width - 1) ? selection.Width - 1 : topLine;

			bottomLine = (bottomLine < 0) ? 0 : bottomLine;
			bottomLine = (bottomLine > selection.Width - 1) ? selection.Width - 1 : bottomLine;

			// Turns the selection-relative offsets into image coordinates.
			midPoint += selection.Top;
			topLine += selection.Left;
			bottomLine += selection.Left;


			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				// Cancellation is checked once per row.
				if (IsCancelRequested) return;
				for (int x = rect.Left; x < rect.Right; x++)
				{
					// The split row itself uses the top settings.
					if (y <= midPoint)
					{
						// With topLine 100 and TopDistance 10, Left fills x 91 to 99 and Right
						// fills x 101 to 109 with column 100's colour, while column 100 keeps its
						// own pixel.
						if (TopDirection == DragDirection.Left && (x > (topLine - TopDistance)) && (x < topLine))
							dst[x, y] = src[topLine, y]; // Drag Left	
						else if (TopDirection == DragDirection.Right && (x > topLine) && (x < (topLine + TopDistance)))
							dst[x, y] = src[topLine, y]; // Drag Right		
						else
							dst[x, y] = src[x, y]; // Render All
					}
					else
					{
						// Same rule as the top half, using the bottom column, distance and
						// direction.
						if (BottomDirection == DragDirection.Left && (x > (bottomLine - BottomDistance)) && (x < bottomLine))
							dst[x, y] = src[bottomLine, y]; // Drag Left
						else if (BottomDirection == DragDirection.Right && (x > bottomLine) && (x < (bottomLine + BottomDistance)))
							dst[x, y] = src[bottomLine, y]; // Drag Right	
						else
							dst[x, y] = src[x, y]; // Render All
					}
				}
			}
		}

		#endregion

	}
}
