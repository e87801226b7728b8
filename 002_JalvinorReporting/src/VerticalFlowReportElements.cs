/*
 * Provides the concrete flow elements: a section header, a header that also shows a pass or fail
 * mark, the base for elements resized to share spare page space, and a page-break marker. The
 * section header measures its text in the given font. When drawing, it fills a background strip
 * according to FillMode, draws a faint drop shadow and the black text 3 pixels in from the left,
 * then outlines the strip. With empty text it draws only a line and records zero height. The
 * pass/fail header renders the base header first, then uses the recorded height to centre its
 * symbol vertically at the right edge.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;


namespace Jalvinor.Reporting
{
	#region SectionHeaderFlowElement

	public class SectionHeaderFlowElement : FixedVerticalFlowElement
	{
		private Font BigFont;

		private BackgroundFillMode mFillMode;
		private Color mColor1;
		private Color mColor2;

		private string msHeaderText = string.Empty;
		private int mnDropShadowDist = 2;

		/// <summary>
		/// Default contructor
		/// </summary>
		private SectionHeaderFlowElement()
			: base()
		{
			// Both default colours use alpha 45 so the fill stays faint behind the text.
			mColor1 = Color.FromArgb(45, Color.Silver);
			mColor2 = Color.FromArgb(45, Constants.JalvinorBlue);
		}

		/// <summary>
		/// Section header parent object
		/// </summary>
		public SectionHeaderFlowElement(string headerText, Font font)
			: this()
		{
			msHeaderText = headerText;
			BigFont = font;
		}

		public Color Color1
		{
			get { return mColor1; }
			set { mColor1 = value; }
		}

		public Color Color2
		{
			get { return mColor2; }
			set { mColor2 = value; }
		}

		public BackgroundFillMode FillMode
		{
			get { return mFillMode; }
			set { mFillMode = value;}
		}

		public int DropShadowDistance
		{
			get { return mnDropShadowDist; }
			set { mnDropShadowDist = value; }
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
		{
			mnRenderedHeight = 0;

			int currentHeight = location.Y;
			// Empty text draws a separator line instead, and RenderedHeight stays zero, so the
			// line takes no space beyond padding.
			if (msHeaderText != string.Empty)
			{
				SizeF sizeOfHeaderText = gfx.MeasureString(msHeaderText, BigFont);

				// Fill the background rect (fill one pixel in from left edge to not cover black line) 
				if (!preRender && mFillMode != BackgroundFillMode.NoFill)
				{
					FillBackground(location, MaxWidth, gfx, sizeOfHeaderText);
				}

				// Point is a struct, so this shift changes only the local copy. The text sits 3
				// pixels in, and X is moved back before the outline is drawn.
				location.X += 3;
				// Drop Shadow
				if (mnDropShadowDist > 0 && !preRender)
				{
					DrawDropShadow(location, gfx, preRender);
				}

				// Add the actuall text in black
				if (!preRender)
				{
					gfx.DrawString(msHeaderText, BigFont, Brushes.Black, location.X, location.Y);
					location.X -= 3;
					gfx.DrawRectangle(Pens.Black, location.X, location.Y, MaxWidth, sizeOfHeaderText.Height);
				}

				// Rounded up so the strip is never overlapped by the next element. For example, a
				// height of 18.2 becomes 19.
				mnRenderedHeight += (int)Math.Ceiling(sizeOfHeaderText.Height);
			}
			else
			{
				Point start = new Point(location.X, currentHeight);
				Point end = new Point(location.X + MaxWidth, currentHeight);

				// No header text, so just draw a separator line
				if (!preRender)
				{
					gfx.DrawLine(Pens.Black, start, end);
				}
			}
			return true;
		}

		private void DrawDropShadow(Point location, XGraphics gfx, bool preRender)
		{
			// The shadow is black at alpha 45, offset right and down by the shadow distance.
			Brush dropBrush = new SolidBrush(Color.FromArgb(45, Color.Black));
			if (!preRender)
			{
				gfx.DrawString(msHeaderText, BigFont, dropBrush, location.X + mnDropShadowDist, location.Y + mnDropShadowDist);
			}
			dropBrush.Dispose();
		}

		private void FillBackground(Point location, float MaxWidth, XGraphics gfx, SizeF headerHeight)
		{
			// Any mode other than SingleColor or DualColorGradient keeps the white brush.
			Brush background = Brushes.White;

			if (mFillMode == BackgroundFillMode.SingleColor)
			{
				background = new SolidBrush(Color1);
			}
			else if (mFillMode == BackgroundFillMode.DualColorGradient)
			{
				// The gradient runs top to bottom, from mColor1 to mColor2, across the header's
				// height.
				background = new LinearGradientBrush(new RectangleF(location.X + 1, location.Y, MaxWidth, headerHeight.Height - 1), mColor1, mColor2, LinearGradientMode.Vertical);
			}

			gfx.DrawRectangle(background, location.X, location.Y, MaxWidth, headerHeight.Height);	

			background.Dispose();
		}
	}

	#endregion

	#region PassFailSectionHeaderElement

	public class PassFailSectionHeaderElement : SectionHeaderFlowElement
	{
		private const string PASS_SYMBOL = "þ";
		private const string FAIL_SYMBOL = "ý";

		/// <summary>
		/// Symbol font in which the pass and fail constants are drawn.
		/// </summary>
		private readonly Font WingDings = new Font("Wingdings", 24);

		private bool mbPassing;

		public PassFailSectionHeaderElement(string headerText, Font font, bool bPassing)
			: base (headerText, font)
		{
			mbPassing = bPassing;
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
		{
			// The base call runs first so RenderedHeight is set before it is used to centre the
			// symbol.
			base.Render(location, MaxWidth, MaxHeight, gfx, preRender);

			if (!preRender)
			{
				string passSymbol = FAIL_SYMBOL;
				Brush passColor = Brushes.Red;
				if (mbPassing)
				{
					passSymbol = PASS_SYMBOL;
					passColor = Brushes.Green;
				}

				SizeF sizeOfPassSymbol = gfx.MeasureString(passSymbol, WingDings);
				// Right-aligned by subtracting the symbol's width. Centred by subtracting half the
				// font height from the header's midpoint: a header 20 high with a font 36 high
				// puts the symbol 8 pixels above the header's top.
				gfx.DrawString(passSymbol, WingDings, passColor, location.X + MaxWidth - sizeOfPassSymbol.Width, location.Y + (float)RenderedHeight / 2 - (float)WingDings.Height / 2);
			}

			return true;
		}
	}

	#endregion

	#region DynamicVerticalFlowElement

	/// <summary>
	/// The report sizes these elements with Resize from leftover page space, then pre-renders them
	/// again. Their own height is left out of the fixed-height sum.
	/// </summary>
	public abstract class DynamicVerticalFlowElement : VerticalFlowElement
	{
		public abstract int MinimumHeight
		{
			get;
		}

		public abstract int MaximumHeight
		{
			get;
		}

		public abstract void Resize(int NewHeight);

		protected DynamicVerticalFlowElement()
			: base()
		{
		}
	}
	#endregion

	#region PageBreakVerticalFlowElement

	/// <summary>
	/// The report recognises this type and ends the current page when it reaches it. It draws
	/// nothing and has zero height.
	/// </summary>
	public sealed class PageBreakVerticalFlowElement : FixedVerticalFlowElement
	{
		public PageBreakVerticalFlowElement()
			: base()
		{
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, XGraphics gfx, bool preRender)
		{
			// Simply do nothing when rendering, this element exists to simply 
			// move on to the next page.

			return true;
		}
	}
	#endregion
}
