/*
 * Gives the barcode control a design-time view. Initialize keeps the component as a
 * RenlaLiaControl and turns on custom painting, and OnPaint relies on that stored control for its
 * size and drawing. ActionLists adds a RenlaLiaDesignerActionList after the base action lists.
 */
using RenlaLia.Web;
using DesignerSupport;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web.UI.Design;
using System.Windows.Forms;

namespace RenlaLiaDesign;

/// <summary>
/// Design-time view of RenlaLiaControl: paints the barcode into an off-screen bitmap, then copies it
/// onto the design surface.
/// </summary>
internal class RenlaLiaControlDesigner : ControlDesigner
{
	private RenlaLiaControl control;

	private DesignerActionListCollection actionLists;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Initialize(IComponent component)
	{
		base.Initialize(component);
		control = (RenlaLiaControl)component;
		// Turns on custom painting so the designer draws the view through OnPaint.
		SetViewFlags(ViewFlags.CustomPaint, true);
	}

	public override DesignerActionListCollection ActionLists
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// A new collection is built on every get, so the field only ever holds the most recent
			// one.
			actionLists = new DesignerActionListCollection();
			actionLists.AddRange(base.ActionLists);
			actionLists.Add(new RenlaLiaDesignerActionList(this));
			return actionLists;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		float width;
		float height;
		if (control.IsBarcodeValid)
		{
			// These floats are cast to int for the bitmap, so a width of 192.7 becomes 192.
			width = (float)control.Width.Value;
			height = (float)control.Height.Value;
		}
		else
		{
			// An invalid barcode still gets a fixed 192 by 96 bitmap to draw on.
			width = 192f;
			height = 96f;
		}
		Bitmap bitmap = new Bitmap((int)width, (int)height);
		try
		{
			Graphics graphics = Graphics.FromImage(bitmap);
			try
			{
				control.DrawOnGraphics(graphics);
				// The bitmap is copied onto the design surface at its top-left corner.
				e.Graphics.DrawImage(bitmap, 0, 0);
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
				}
			}
		}
		finally
		{
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
	}
}
