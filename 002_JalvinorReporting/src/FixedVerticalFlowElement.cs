/*
 * Concrete fixed-height elements: a group that stacks child elements, a section header with
 * optional background fill and drop shadow, a header with a pass or fail symbol, and single and
 * two-part text blocks. Each Render resets mnRenderedHeight and measures with gfx. It draws only
 * when preRender is false, then sets the height from the measured text. A measuring pass therefore
 * gives the same height that drawing will use, as long as both Graphics measure text alike.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Jalvinor.Reporting
{
    /// <summary>
    /// Adds no members; it is the type that VerticalGroupElement accepts as children.
    /// </summary>
    public abstract class FixedVerticalFlowElement : VerticalFlowElement
    {
    }

    public class VerticalGroupElement : FixedVerticalFlowElement
	{
		private FixedVerticalFlowElement[] mElements;
		
		public VerticalGroupElement(params FixedVerticalFlowElement[] elements)
		{
			mElements = elements;
		}
		
		public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			// Point is a struct, so moving pt down does not change the caller's location.
			Point pt = location;
			mnRenderedHeight = 0;
			foreach (FixedVerticalFlowElement element in mElements)
            {
				element.Render(pt, MaxWidth, MaxHeight, gfx, preRender);
				// Children are stacked with no padding between them. With heights 20 and 15, the
				// second child starts at Y+20 and the group's height is 35.
				pt.Y += element.RenderedHeight;
				mnRenderedHeight += element.RenderedHeight;
			}
			return false;
		}

	}

	public class SectionHeaderFlowElement : FixedVerticalFlowElement
	{
		private string msHeaderText = string.Empty ;
		private Font BigFont ;
		private int mnDropShadowDist = 2;
		private BackgroundFillMode mFillMode;
		private Color mColor1;
		private Color mColor2;

		/// <summary>
		/// Sets the default translucent colours (alpha 45) used by the fill modes; the public
		/// constructor chains here.
		/// </summary>
		private SectionHeaderFlowElement()
		{
			mColor1 = Color.FromArgb(45 , Color.Silver);
			mColor2 = Color.FromArgb(45 , Constants.JalvinorBlue);
		}
		
		public SectionHeaderFlowElement(string headerText, Font font) : this()
		{
			msHeaderText = headerText ;
			BigFont = font ;
		}

		public Color Color1
		{
			get
			{
				return mColor1 ;
			}set{
				mColor1 = value ;
			}
		}
		
		public Color Color2
		{
			get
			{
				return mColor2 ;
			}
			set{
				mColor2 = value ;
			}
		}

		public BackgroundFillMode FillMode
		{
			get
			{
				return mFillMode ;
			}
			set{
				mFillMode = value ;
			}
		}

		public int DropShadowDistance
		{
			get{
				return mnDropShadowDist;
			}
			set{
				mnDropShadowDist = value;
			}
		}

		public override bool Render(Point location, 
			int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			mnRenderedHeight = 0;
			int start = location.Y;

			// With empty header text, only a horizontal rule across MaxWidth is drawn and
			// RenderedHeight stays 0.
			if (msHeaderText != string.Empty)
			{
				SizeF headersize = gfx.MeasureString(msHeaderText, BigFont);

				// The background is filled before any text, so the text lies on top of it.
				if(!preRender && FillMode != BackgroundFillMode.None)
					FillBackground(location, MaxWidth, gfx, headersize);

				// The shadow and text are inset 3 units. X is restored before the border is drawn,
				// so the rectangle starts at the original left edge.
				location.X += 3 ;

				if (mnDropShadowDist > 0 && !preRender)
					this.DrawDropShadow(location, gfx, preRender);
				
				if (!preRender)
				{
					gfx.DrawString(msHeaderText, BigFont, Brushes.Black, (float)location.X, (float)location.Y);
					location.X -= 3 ;
					gfx.DrawRectangle(Pens.Black, (float)location.X, (float)location.Y, (float)MaxWidth, headersize.Height);
				}

				// Rounded up, e.g. 18.2 becomes 19, so the next element cannot overlap the header.
				mnRenderedHeight += (int)Math.Ceiling(headersize.Height);
			}
			else
			{
				Point p1 = new Point(location.X, start);
				Point p2 = new Point(location.X+MaxWidth, start);
				if (!preRender)
					gfx.DrawLine(Pens.Black, p1, p2);
			}

			return true;
		}
		
		private void DrawDropShadow(Point location, Graphics gfx, bool preRender)
		{
			Brush shadowBrush = new SolidBrush (Color.FromArgb (45, Color.Black));
			
			if (!preRender)
				gfx.DrawString (msHeaderText, this.BigFont, shadowBrush, 
					(float)(location.X + mnDropShadowDist ), (float)(location.Y + mnDropShadowDist));
			shadowBrush.Dispose();
		}
		
		private void FillBackground(Point location, float MaxWidth, Graphics gfx, SizeF headerHeight)
		{
			// Modes other than SingleColor and DualColorGradient fill with white.
			Brush fillBrush = Brushes.White ;

			if (FillMode == BackgroundFillMode.SingleColor)
			{
				fillBrush = new SolidBrush (Color1);
			}
			else if (FillMode == BackgroundFillMode.DualColorGradient){
				// The gradient runs from Color1 at the top to Color2 at the bottom, over the
				// header's height.
				fillBrush = new LinearGradientBrush(
									new RectangleF(location.X + 1, location.Y, MaxWidth, headerHeight.Height - 1),
									mColor1,
									mColor2,
									LinearGradientMode.Vertical);
			}
			
			gfx.FillRectangle(fillBrush, (float)location.X, (float)location.Y, MaxWidth, headerHeight.Height);
			fillBrush.Dispose();
		}
	}		

	public class TextBlockFlowElement : FixedVerticalFlowElement
	{
		/// <summary>
		/// Static, so one font instance is shared by every text block.
		/// </summary>
		static Font mFont = new Font("Arial", 9, FontStyle.Regular);
		private string msText = string.Empty;
		private bool mbWordWrap;
		
		public TextBlockFlowElement(string text, bool wordWrap)
		{
			this.msText = text;
			mbWordWrap = wordWrap;
		}
		
		public override bool Render(Point location, 
			int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			this.mnRenderedHeight = 0;
			string TextToDisplay ;
			
			// Wrapping keeps all the text on several lines. Otherwise the text is cut to one line
			// ending in "...".
			if (mbWordWrap)
				TextToDisplay = Utilities.WordWrapString(msText, MaxWidth, gfx, mFont);
			else
				TextToDisplay = Utilities.LimitStringLength(msText, MaxWidth, gfx, mFont);
				
			SizeF size = gfx.MeasureString(TextToDisplay, mFont);
			
			if (!preRender)
				gfx.DrawString(TextToDisplay, mFont, Brushes.Black, (float)location.X, (float)location.Y);
			
			// The cast truncates, e.g. 14.7 becomes 14.
			this.mnRenderedHeight += (int) size.Height;

			return true;
		}
		
	}
	
	public class PassFailSectionHeaderElement : SectionHeaderFlowElement
	{
		private bool mbPassing;
		private const string PASS_SYMBOL = "þ";
		private const string FAIL_SYMBOL = "ý";
		private readonly Font WingDings = new Font("Wingdings", 24);
		
		public PassFailSectionHeaderElement(string headerText, Font font, bool bPassing):base(headerText, font)
		{
			this.mbPassing = bPassing;
		}

		public override bool Render(Point location, int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			// The base header draws first and sets RenderedHeight, which is then used to centre
			// the symbol vertically.
			base.Render(location, MaxWidth, MaxHeight, gfx, preRender);
			if (!preRender)
			{
				// Failing shows the fail symbol in red; passing shows the pass symbol in green.
				string symbol = FAIL_SYMBOL;
				Brush textBrush = Brushes.Red;
				if (mbPassing)
				{
					symbol = PASS_SYMBOL;
					textBrush = Brushes.Green;
				}
				
				SizeF size = gfx.MeasureString(symbol, WingDings);
				// The symbol is right-aligned at MaxWidth. With RenderedHeight 30 and a font
				// height of 36, Y is location.Y + 15 - 18, i.e. 3 above the top.
				gfx.DrawString(symbol, WingDings, textBrush, 
					location.X + MaxWidth - size.Width, 
					location.Y + this.RenderedHeight/2f  - WingDings.Height/2f);
			}
			
			return true;
		}
		
	}
	
	public class DualTextBlockFlowElement : FixedVerticalFlowElement
	{
		static Font mFont = new Font("Arial", 9, FontStyle.Regular);
		private string msText1 = string.Empty;
		private string msText2 = string.Empty;
		private bool mbWordWrap;
		
		public DualTextBlockFlowElement(string text1, string text2, bool wordWrap)
		{
			this.msText1 = text1;
			this.msText2 = text2;
			mbWordWrap = wordWrap;
		}
		
		public override bool Render(Point location, 
			int MaxWidth, int MaxHeight, Graphics gfx, bool preRender)
		{
			this.mnRenderedHeight = 0;
			string TextToDisplay ;
			// The first text is neither wrapped nor cut. The second text only gets the width left
			// after it, e.g. 500 - 120 = 380.
			SizeF text1len = gfx.MeasureString(msText1, mFont);
			
			if (mbWordWrap)
				TextToDisplay = Utilities.WordWrapString(msText2, (int)(MaxWidth - text1len.Width), gfx, mFont);
			else
				TextToDisplay = Utilities.LimitStringLength(msText2, (int)(MaxWidth - text1len.Width), gfx, mFont);
				
			SizeF size = gfx.MeasureString(TextToDisplay, mFont);
			
			if (!preRender)
			{
				gfx.DrawString(msText1, mFont, Brushes.Black, (float)location.X, (float)location.Y);
				gfx.DrawString(TextToDisplay, mFont, Brushes.Black, 
					(float)(location.X + text1len.Width), (float)location.Y);
			}
			
			// The height is taken from the second text only.
			this.mnRenderedHeight += (int) size.Height;

			return true;
		}
		
	}
}
