/*
 * Holds the preparer, customer, project and cable details for a printed cover page, along with
 * per-section include flags and logo alignments, and lays them out on one page. PrintCoverPage
 * draws from the top margin downward: an optional page heading, the preparer block, the customer
 * block, the project table, the cable grid, and the prepared-by and job-description rows. Each of
 * these moves a shared cursor down by its own height plus an 18-pixel gap. It then jumps to the
 * bottom margin, draws the tested-with line and two resource logos, and stacks the signature lines
 * upward from there. Print hooks PrintCoverPage to a new PrintDocument for a single page and needs
 * Module set first.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Jalvinor.Reporting.Properties;

#endregion


namespace Jalvinor.Reporting
{
	/// <summary>
	/// Contains all the properties needed to print a cover page.
	/// </summary>
	[Serializable()]
	public class CoverPageInfo
	{
		#region Constructor

		/// <summary>
		/// Does nothing itself; all defaults come from the field initializers below: empty strings,
		/// TopCenter and TopRight logo alignments, DateTime.MinValue for the award date, and
		/// include flags that are false apart from the advertisement section.
		/// </summary>
		public CoverPageInfo()
		{

		}

		#endregion

		#region PreparerTitle Information
		/// <summary>
		/// Drawn as the customer block's heading whenever IncludeCustomer is set, with no check for
		/// an empty title.
		/// </summary>
		public string CustomerSectionTitle
		{
			get { return msCustomerSectionTitle; }
			set { msCustomerSectionTitle = value; }
		}

		/// <summary>
		/// Backed by msPreparerReportTitle. When it is not empty it is drawn at the very top of the
		/// page, above the preparer block, with a full-width rule under it.
		/// </summary>
		public string PreparerSectionTitle
		{
			get { return msPreparerReportTitle; }
			set { msPreparerReportTitle = value; }
		}

		/// <summary>
		/// Controls the single "prepared by" row that shows the PreparedBy text. It is separate
		/// from IncludePreparer, which controls the whole preparer address block.
		/// </summary>
		public bool IncludePreparedBy
		{
			get { return mbIncludePreparedBy; }
			set { mbIncludePreparedBy = value; }
		}
		/// <summary>
		/// Controls the job-description row, which prints the Description property.
		/// </summary>
		public bool IncludeJobDescription
		{
			get { return mbIncludeJobDescription; }
			set { mbIncludeJobDescription = value; }
		}
		#endregion

		#region Preparer Information

		/// <summary>
		/// Drawn at its natural pixel size and clipped to a rectangle worked out from
		/// PreparerLogoAlignment; a null logo skips the logo layout entirely.
		/// </summary>
		public Image PreparerLogo
		{
			get { return mimgPrepLogo; }
			set { mimgPrepLogo = value; }
		}


		/// <summary>
		/// An empty value drops its row from the preparer table; the same holds for each preparer
		/// string property below.
		/// </summary>
		public string PreparerName
		{
			get { return msPrepName; }
			set { msPrepName = value; }
		}


		public string PreparerAddress
		{
			get { return msPrepAddress; }
			set { msPrepAddress = value; }
		}


		public string PreparerContact
		{
			get { return msPrepContact; }
			set { msPrepContact = value; }
		}


		public string PreparerCity
		{
			get { return msPrepCity; }
			set { msPrepCity = value; }
		}


		public string PreparerState
		{
			get { return msPrepState; }
			set { msPrepState = value; }
		}


		public string PreparerPostalCode
		{
			get { return msPrepPostalCode; }
			set { msPrepPostalCode = value; }
		}

		public string PreparerCountry
		{
			get { return msPrepCountry; }
			set { msPrepCountry = value; }
		}

		public string PreparerPhoneNumber
		{
			get { return msPrepPhoneNumber; }
			set { msPrepPhoneNumber = value; }
		}

		public string PreparerEmail
		{
			get { return msPrepEmail; }
			set { msPrepEmail = value; }
		}



		#endregion

		#region Customer Information

		/// <summary>
		/// Placed by CustomerLogoAlignment using the same rules as the preparer logo; null means
		/// the customer table alone sets the block's height.
		/// </summary>
		public Image CustomerLogo
		{
			get { return mimgCustLogo; }
			set { mimgCustLogo = value; }
		}

		public string CustomerName
		{
			get { return msCustName; }
			set { msCustName = value; }
		}

		public string CustomerContact
		{
			get { return msCustContact; }
			set { msCustContact = value; }
		}

		public string CustomerAddress
		{
			get { return msCustAddress; }
			set { msCustAddress = value; }
		}


		public string CustomerCity
		{
			get { return msCustCity; }
			set { msCustCity = value; }
		}


		public string CustomerState
		{
			get { return msCustState; }
			set { msCustState = value; }
		}


		public string CustomerPostalCode
		{
			get { return msCustPostalCode; }
			set { msCustPostalCode = value; }
		}

		public string CustomerCountry
		{
			get { return msCustCountry; }
			set { msCustCountry = value; }
		}

		public string CustomerPhoneNumber
		{
			get { return msCustPhoneNumber; }
			set { msCustPhoneNumber = value; }
		}

		public string CustomerEmail
		{
			get { return msCustEmail; }
			set { msCustEmail = value; }
		}

		/// <summary>
		/// Backed by msJobDescription and printed only when IncludeJobDescription is set.
		/// </summary>
		public string Description
		{
			get { return msJobDescription; }
			set { msJobDescription = value; }
		}
		#endregion

		#region Project Information

		public string ContractNumber
		{
			get { return msContractNum; }
			set { msContractNum = value; }
		}


		public string TestPhase
		{
			get { return msTestPhase; }
			set { msTestPhase = value; }
		}


		/// <summary>
		/// Printed through ToShortDateString. If it is never set, it prints DateTime.MinValue's
		/// date.
		/// </summary>
		public DateTime AwardDate
		{
			get { return mAwardDate; }
			set { mAwardDate = value; }
		}


		public string ProjectManager
		{
			get { return msProjectManager; }
			set { msProjectManager = value; }
		}

		/// <summary>
		/// Free text for the single "prepared by" row; it is not related to PreparerName.
		/// </summary>
		public string PreparedBy
		{
			get { return msPreparedBy; }
			set { msPreparedBy = value; }
		}
		#endregion

		#region Section Options
		/// <summary>
		/// Enables the customer block; when false, its heading, table and logo are all skipped.
		/// </summary>
		public bool IncludeCustomer
		{
			get { return mbIncludeCustomer; }
			set { mbIncludeCustomer = value; }
		}


		public bool IncludePreparer
		{
			get { return mbIncludePreparer; }
			set { mbIncludePreparer = value; }
		}

		/// <summary>
		/// Backed by mbIncludeAcceptanceSig. It adds the two label-and-underline signature rows,
		/// which are stacked upward from just above the bottom advertisement line.
		/// </summary>
		public bool IncludeSignature
		{
			get { return mbIncludeAcceptanceSig; }
			set { mbIncludeAcceptanceSig = value; }
		}


		#endregion

		#region Project Information Booleans

		/// <summary>
		/// Project rows depend only on these flags, not on content. A flagged row is printed even
		/// when its text is empty, unlike the preparer and customer rows, which are skipped when
		/// empty.
		/// </summary>
		public bool IncludeContractNum
		{
			get { return mbIncludeContractNum; }
			set { mbIncludeContractNum = value; }
		}


		public bool IncludeAwardDate
		{
			get { return mbIncludeAwardDate; }
			set { mbIncludeAwardDate = value; }
		}


		public bool IncludeTestPhase
		{
			get { return mbIncludeTestPhase; }
			set { mbIncludeTestPhase = value; }
		}


		public bool IncludeProjectManager
		{
			get { return mbIncludeProjectManager; }
			set { mbIncludeProjectManager = value; }
		}

		/// <summary>
		/// Each cable flag fills a fixed label/value pair slot in the four-column cable grid; when
		/// the flag is false the slot is left as null cells.
		/// </summary>
		public bool IncludeCableID
		{
			get { return mbIncludeCableID; }
			set { mbIncludeCableID = value; }
		}

		public bool IncludeCableType
		{
			get { return mbIncludeCableType; }
			set { mbIncludeCableType = value; }
		}

		public bool IncludeTestSite
		{
			get { return mbIncludeTestSite; }
			set { mbIncludeTestSite = value; }
		}

		public bool IncludeFarSite
		{
			get { return mbIncludeFarSite; }
			set { mbIncludeFarSite = value; }
		}

		/// <summary>
		/// Adds the tested-by pair to the cable grid. It also opens the project heading by itself,
		/// although it adds no row to the project table.
		/// </summary>
		public bool IncludeTestedBy
		{
			get { return mbIncludeTestedBy; }
			set { mbIncludeTestedBy = value; }
		}
		#endregion

		#region Logo Positions
		/// <summary>
		/// Only TopLeft, TopRight and TopCenter position the logo. Any other value draws it into an
		/// empty rectangle at the origin, and the table stays at the cursor.
		/// </summary>
		public ContentAlignment PreparerLogoAlignment
		{
			get { return mePreparerLogo; }
			set { mePreparerLogo = value; }
		}

		public ContentAlignment CustomerLogoAlignment
		{
			get { return meCustomerLogo; }
			set { meCustomerLogo = value; }
		}
		#endregion

		#region CableDefinition Information
		public string CableTestSite
		{
			get { return msCableTestSite; }
			set { msCableTestSite = value; }
		}

		public string CableFarSite
		{
			get { return msCableFarSite; }
			set { msCableFarSite = value; }
		}

		public string CableID
		{
			get { return msCableID; }
			set { msCableID = value; }
		}

		public string CableType
		{
			get { return msCableType; }
			set { msCableType = value; }
		}

		public string CableTestedBy
		{
			get { return msCableTestedBy; }
			set { msCableTestedBy = value; }
		}

		#endregion

		#region Module Information
		/// <summary>
		/// Required by Print, which throws when it is empty, and inserted into the tested-with text
		/// at the foot of the page.
		/// </summary>
		public string Module
		{
			get { return msModule; }
			set { msModule = value; }
		}
		#endregion

		#region Member Variables

		/// <summary>
		/// String fields start as string.Empty because the drawing code compares against
		/// string.Empty to decide whether to print a row or heading.
		/// </summary>
		private string msCustomerSectionTitle = string.Empty;
		private string msPreparerReportTitle = string.Empty;

		private string msModule = string.Empty;
		private string msPrepName = string.Empty,
			msPrepAddress = string.Empty,
			msPrepCity = string.Empty,
			msPrepContact = string.Empty,
			msPrepState = string.Empty,
			msPrepPostalCode = string.Empty,
			msPrepCountry = string.Empty,
			msPrepPhoneNumber = string.Empty,
			msPrepEmail = string.Empty;

		/// <summary>
		/// The preparer logo is centred above its table by default; the customer logo defaults to
		/// the right of its table.
		/// </summary>
		private ContentAlignment mePreparerLogo = ContentAlignment.TopCenter;


		private string msCustName = string.Empty,
			msCustContact = string.Empty,
			msCustAddress = string.Empty,
			msCustCity = string.Empty,
			msCustState = string.Empty,
			msCustPostalCode = string.Empty,
			msCustCountry = string.Empty,
			msCustPhoneNumber = string.Empty,
			msCustEmail = string.Empty;

		private ContentAlignment meCustomerLogo = ContentAlignment.TopRight;

		private string msCableTestSite = "", msCableFarSite = "", msCableID = "", msCableType = "", msCableTestedBy = "";

		#region Project Information

		private string msContractNum = string.Empty;
		/// <summary>
		/// Leaving the award date unset prints the minimum date rather than a blank.
		/// </summary>
		private DateTime mAwardDate = DateTime.MinValue;
		private string msTestPhase = string.Empty;
		private string msProjectManager = string.Empty;
		private string msJobDescription = string.Empty;
		private string msPreparedBy = string.Empty;
		#endregion

		#region Printing Fonts

		/// <summary>
		/// These fonts are static, so every instance shares them and serialization leaves them out.
		/// The drawing code reads their Height to move the cursor.
		/// </summary>
		public static Font BigFont = new System.Drawing.Font("Arial", 16.0F, System.Drawing.FontStyle.Regular);
		public static Font BigBoldFont = new System.Drawing.Font("Arial", 16.0F, System.Drawing.FontStyle.Bold);
		public static Font LargeBoldFont = new System.Drawing.Font("Arial", 14.0F, System.Drawing.FontStyle.Bold);
		public static Font NormalFont = new System.Drawing.Font("Arial", 11.0F);
		public static Font NormalBoldFont = new System.Drawing.Font("Arial", 11.0F, System.Drawing.FontStyle.Bold);
		public static Font SmallFont = new System.Drawing.Font("Arial", 8.0F, System.Drawing.FontStyle.Regular);
		public static Font SmallBoldFond = new System.Drawing.Font("Arial", 8.0F, System.Drawing.FontStyle.Bold);
		#endregion

		#region Section Booleans
		private bool mbIncludePreparer,
			mbIncludeCustomer;

		/// <summary>
		/// Initialized to true, and no member of the class assigns it, so the bottom advertisement
		/// block and the rule above it are always drawn.
		/// </summary>
		private bool mbJalvinorSection = true;

		#region Project Information Booleans
		private bool mbIncludeContractNum,
			mbIncludeAwardDate,
			mbIncludeTestPhase,
			mbIncludeProjectManager,
			mbIncludeTestSite,
			mbIncludeFarSite,
			mbIncludeCableID,
			mbIncludeCableType,
			mbIncludeTestedBy,
			mbIncludeAcceptanceSig,
			mbIncludeJobDescription,
			mbIncludePreparedBy;

		#endregion

		#endregion

		#region Member Const/Enums/Structs/Images

		/// <summary>
		/// The value 9 that appears in the drawing code is half of this gap.
		/// </summary>
		private const int Buffer			= 18; //Space between sections in pixels
		private Image	  mimgPrepLogo,
			mimgCustLogo;

		#endregion

		#endregion

		#region PrintPage handler

		/// <summary>
		/// Draws a cover page onto the page being given to the event
		/// </summary>
		/// <param name="e">The new page for the printer</param>
		public void PrintCoverPage(System.Drawing.Printing.PrintPageEventArgs e)
		{
			#region Variable Definitions
			//starting point for the printer
			Point loc = new Point(e.MarginBounds.X, e.MarginBounds.Y);
			#endregion //variable definitions

			#region Section Headings
			// An empty title skips the heading, rule and gap, so the preparer block starts right
			// at the top margin.
			if (PreparerSectionTitle != string.Empty)
			{
				e.Graphics.DrawString(PreparerSectionTitle, BigBoldFont, Brushes.Black, new PointF(loc.X, loc.Y));
				loc.Y += BigBoldFont.Height;
				e.Graphics.DrawLine(Pens.Black, loc.X, loc.Y, loc.X + e.MarginBounds.Width, loc.Y);
				loc.Y += Buffer;
			}
			#endregion

			#region Preparer Info Section
			// Rows are gathered into a list first because the number of non-empty fields isn't
			// known until each one is checked.
			if (mbIncludePreparer)
			{
				#region Collect Preparer info
				TableCell[] curCell;

				//collect both columns of data into one set
				System.Collections.Generic.List<TableCell[]> currentCollection = new System.Collections.Generic.List<TableCell[]>();

				if (PreparerName != string.Empty)
				{
					// The name row has an empty label cell, so the name sits in the value column
					// in LargeBoldFont, lined up with the values below it.
					curCell = new TableCell[2];
					curCell[0] = new TableCell(string.Empty);
					curCell[1] = new TableCell(PreparerName, LargeBoldFont);
					currentCollection.Add(curCell);
				}

				if (PreparerAddress != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Address);
					curCell[1] = new TableCell(PreparerAddress);
					currentCollection.Add(curCell);
				}

				// City, state and postal code share one row when any one of them is non-empty; the
				// empty parts are still passed to the format string.
				if (PreparerCity != string.Empty || PreparerState != string.Empty || PreparerPostalCode != string.Empty)
				{

					curCell = new TableCell[2];
					curCell[0] = new TableCell(string.Empty);
					curCell[1] = new TableCell(string.Format(Resources.Cover_AddressFormat,
						PreparerCity, PreparerState, PreparerPostalCode));
					currentCollection.Add(curCell);
				}

				if (PreparerContact != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Contact);
					curCell[1] = new TableCell(PreparerContact);
					currentCollection.Add(curCell);
				}

				if (PreparerPhoneNumber != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Phone);
					curCell[1] = new TableCell(PreparerPhoneNumber);
					currentCollection.Add(curCell);
				}

				if (PreparerEmail != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Email);
					curCell[1] = new TableCell(PreparerEmail);
					currentCollection.Add(curCell);
				}

				//now put into an array of tableCells
				TableCell[,] tc = new TableCell[currentCollection.Count, 2];
				// The list is copied into a rectangular array with one row per kept field and two
				// columns, since that is the form Table takes. If every field is empty it has zero
				// rows.
				for (int i = 0; i < tc.GetLength(0); i++)
				{
					tc[i, 0] = currentCollection[i][0];
					tc[i, 1] = currentCollection[i][1];
				}

				Table prepInfoTable = new Table(tc);
				#endregion //collect preparer Info

				#region Preparer Logo
				//Where the info table will go
				Point infoLoc = new Point(loc.X, loc.Y);
				if (PreparerLogo != null)
				{
					Rectangle rect = new Rectangle();
					// This is the horizontal room left beside the table. For example, a margin
					// width of 650 and a table width of 400 leave 650 - 18 - 400 = 232, so a
					// 300-pixel-wide logo gets a 232-pixel rectangle and is clipped.
					int logoSpace = e.MarginBounds.Width - Buffer - prepInfoTable.Width(e.Graphics);
					int logoArea = 0;

					switch (mePreparerLogo)
					{
						case ContentAlignment.TopLeft: //placed before the info
							loc.X = e.MarginBounds.Left;
							rect.X = e.MarginBounds.Left;
							rect.Y = loc.Y;

							// logoArea takes the larger of the table height and the logo height.
							if (prepInfoTable.Height > PreparerLogo.Height)
							{
								logoArea = prepInfoTable.Height;
							}
							else
							{
								logoArea = PreparerLogo.Height;
							}

							if (logoSpace < PreparerLogo.Width)
							{
								rect.Width = logoSpace;
							}
							else
							{
								rect.Width = PreparerLogo.Width;
							}

							// Because logoArea is never smaller than the logo height, this test is
							// false and the rectangle height becomes the logo height. For example,
							// table 120 and logo 80 give logoArea 120, and 120 < 80 is false, so
							// the height is 80.
							if (logoArea < PreparerLogo.Height)
							{
								rect.Height = prepInfoTable.Height;
							}
							else
							{
								rect.Height = PreparerLogo.Height;
							}

							// The table starts just past the logo's rectangle plus one gap, so it
							// never overlaps the clipped logo.
							infoLoc.X = e.MarginBounds.Left + rect.Width + Buffer;
							break;
						case ContentAlignment.TopRight: //placed after the info
							if (prepInfoTable.Height > PreparerLogo.Height)
							{
								logoArea = prepInfoTable.Height;
							}
							else
							{
								logoArea = PreparerLogo.Height;
							}

							if (logoSpace < PreparerLogo.Width)
							{
								rect.Width = logoSpace;
							}
							else
							{
								rect.Width = PreparerLogo.Width;
							}

							if (logoArea < PreparerLogo.Height)
							{
								rect.Height = prepInfoTable.Height;
							}
							else
							{
								rect.Height = PreparerLogo.Height;
							}

							// The logo's right edge is flush with the right margin, and the table
							// stays at the left margin.
							loc.X = e.MarginBounds.Right - rect.Width;
							rect.X = loc.X;
							rect.Y = loc.Y;
							infoLoc.X = e.MarginBounds.Left;
							break;
						case ContentAlignment.TopCenter: //placed before and centered
							// Centres the logo on the margin box. For example, X 100, width 650
							// and a logo 200 wide give 100 + 325 - 100 = 325.
							rect.X = e.MarginBounds.X + e.MarginBounds.Width / 2 - PreparerLogo.Width / 2;
							rect.Y = loc.Y;
							rect.Width = PreparerLogo.Width;
							rect.Height = PreparerLogo.Height;

							loc.X = e.MarginBounds.X + e.MarginBounds.Width / 2 - PreparerLogo.Width / 2;
							// The table starts directly under the centred logo with no gap and is
							// centred by its own measured width.
							infoLoc.Y = loc.Y + PreparerLogo.Height;
							infoLoc.X = e.MarginBounds.Left + e.MarginBounds.Width / 2 - prepInfoTable.Width(e.Graphics) / 2;
							break;
						default: //do nothing
							break;
					} //end switch

					// Draws the logo at its natural size, clipped to rect, so only the width limit
					// from logoSpace can crop it.
					e.Graphics.DrawImageUnscaledAndClipped(PreparerLogo, rect);
					// This advance is overwritten below once the table height is known; it only
					// matters for the default alignment case.
					loc.Y += rect.Height + Buffer;
				}
				#endregion //preparer logo

				#region Draw preparer Info
				//draw the table.
				prepInfoTable.DrawTable(new PointF(infoLoc.X, infoLoc.Y), e, Table.Modes.NoLines);

				// For side-by-side layouts, the block's height is the taller of the table and the
				// logo. For example, infoLoc.Y 200, table 120 and logo 80 give 200 + 120 + 18 =
				// 338. For a centred logo, infoLoc.Y already sits below the logo.
				if (mimgPrepLogo != null)
				{
					if (mePreparerLogo == ContentAlignment.TopRight || mePreparerLogo == ContentAlignment.TopLeft)
					{
						if (prepInfoTable.Height > PreparerLogo.Height)
						{
							loc.Y = infoLoc.Y + prepInfoTable.Height + Buffer;
						}
						else
						{
							loc.Y = infoLoc.Y + PreparerLogo.Height + Buffer;
						}
					}
					else
					{
						loc.Y = infoLoc.Y + prepInfoTable.Height + Buffer;
					}
				}
				else
				{
					loc.Y = infoLoc.Y + prepInfoTable.Height + Buffer;
				}

				// The alignment cases move loc.X, so it is reset to the left margin before the
				// next section.
				loc.X = e.MarginBounds.X;
				#endregion
			} //end if (mbIncludePreparer)
			#endregion //end Preparer Section

			#region Customer Info Section
			if (mbIncludeCustomer)
			{
				// Unlike the preparer heading, this heading is drawn even when the title is empty.
				e.Graphics.DrawString(CustomerSectionTitle, BigBoldFont, Brushes.Black, new PointF(loc.X, loc.Y));
				loc.Y += BigBoldFont.Height;
				e.Graphics.DrawLine(Pens.Black, loc.X, loc.Y, loc.X + e.MarginBounds.Width, loc.Y);
				loc.Y += Buffer;
				// The customer table starts below this block's own heading. The collection, logo
				// placement and cursor update that follow use the same rules as the preparer
				// block.
				Point infoLoc = new Point(loc.X, loc.Y);

				#region Collect Customer info
				TableCell[] curCell;

				//collect both columns of data into one set
				System.Collections.Generic.List<TableCell[]> currentCollection = new System.Collections.Generic.List<TableCell[]>();

				if (CustomerName != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(string.Empty);
					curCell[1] = new TableCell(CustomerName, LargeBoldFont);
					currentCollection.Add(curCell);
				}

				if (CustomerAddress != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Address);
					curCell[1] = new TableCell(CustomerAddress);
					currentCollection.Add(curCell);
				}

				if (CustomerCity != string.Empty || CustomerState != string.Empty || CustomerPostalCode != string.Empty)
				{

					curCell = new TableCell[2];
					curCell[0] = new TableCell(string.Empty);
					curCell[1] = new TableCell(string.Format(Resources.Cover_AddressFormat,
						CustomerCity, CustomerState, CustomerPostalCode));
					currentCollection.Add(curCell);
				}

				if (CustomerContact != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Contact);
					curCell[1] = new TableCell(CustomerContact);
					currentCollection.Add(curCell);
				}

				if (CustomerPhoneNumber != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Phone);
					curCell[1] = new TableCell(CustomerPhoneNumber);
					currentCollection.Add(curCell);
				}

				if (CustomerEmail != string.Empty)
				{
					curCell = new TableCell[2];
					curCell[0] = new TableCell(Resources.Cover_Email);
					curCell[1] = new TableCell(CustomerEmail);
					currentCollection.Add(curCell);
				}

				//now put into an array of tableCells
				TableCell[,] tc = new TableCell[currentCollection.Count, 2];
				for (int i = 0; i < tc.GetLength(0); i++)
				{
					tc[i, 0] = currentCollection[i][0];
					tc[i, 1] = currentCollection[i][1];
				}

				Table custInfoTable = new Table(tc);
				#endregion //collect customer Info

				#region Customer Logo

				if (CustomerLogo != null)
				{
					Rectangle rect = new Rectangle();
					// Same arithmetic as the preparer logo: the margin width minus one gap minus
					// the customer table's measured width.
					int logoSpace = e.MarginBounds.Width - Buffer - custInfoTable.Width(e.Graphics);
					int logoArea = 0;

					switch (meCustomerLogo)
					{
						case ContentAlignment.TopLeft: //placed before the info
							loc.X = e.MarginBounds.Left;
							rect.X = e.MarginBounds.Left;
							rect.Y = loc.Y;

							if (custInfoTable.Height > CustomerLogo.Height)
							{
								logoArea = custInfoTable.Height;
							}
							else
							{
								logoArea = CustomerLogo.Height;
							}

							if (logoSpace < CustomerLogo.Width)
							{
								rect.Width = logoSpace;
							}
							else
							{
								rect.Width = CustomerLogo.Width;
							}

							// logoArea is at least the logo height here too, so the rectangle
							// height ends up being the logo's height.
							if (logoArea < CustomerLogo.Height)
							{
								rect.Height = custInfoTable.Height;
							}
							else
							{
								rect.Height = CustomerLogo.Height;
							}

							infoLoc.X = e.MarginBounds.Left + rect.Width + Buffer;
							break;
						case ContentAlignment.TopRight: //placed after the info
							if (custInfoTable.Height > CustomerLogo.Height)
							{
								logoArea = custInfoTable.Height;
							}
							else
							{
								logoArea = CustomerLogo.Height;
							}

							if (logoSpace < CustomerLogo.Width)
							{
								rect.Width = logoSpace;
							}
							else
							{
								rect.Width = CustomerLogo.Width;
							}

							if (logoArea < CustomerLogo.Height)
							{
								rect.Height = custInfoTable.Height;
							}
							else
							{
								rect.Height = CustomerLogo.Height;
							}

							loc.X = e.MarginBounds.Right - rect.Width;
							rect.X = loc.X;
							rect.Y = loc.Y;
							infoLoc.X = e.MarginBounds.Left;
							break;
						case ContentAlignment.TopCenter: //placed before and centered
							rect.X = e.MarginBounds.X + e.MarginBounds.Width / 2 - CustomerLogo.Width / 2;
							rect.Y = loc.Y;
							rect.Width = CustomerLogo.Width;
							rect.Height = CustomerLogo.Height;

							loc.X = e.MarginBounds.X + e.MarginBounds.Width / 2 - CustomerLogo.Width / 2;
							infoLoc.Y = loc.Y + CustomerLogo.Height;
							// Puts the table directly under the centred logo and centres it by its
							// own width.
							infoLoc.X = e.MarginBounds.Left + e.MarginBounds.Width / 2 - custInfoTable.Width(e.Graphics) / 2;
							break;
						default: //do nothing
							break;
					} //end switch

					e.Graphics.DrawImageUnscaledAndClipped(CustomerLogo, rect);
					loc.Y += rect.Height + Buffer;
				}
				#endregion //Customer logo

				#region Draw Customer Info
				//draw the table.
				custInfoTable.DrawTable(new PointF(infoLoc.X, infoLoc.Y), e, Table.Modes.NoLines);

				// The next cursor position is infoLoc.Y plus the taller of the table and the logo
				// for side layouts, or plus the table height otherwise, then one gap.
				if (mimgCustLogo != null)
				{
					if (meCustomerLogo == ContentAlignment.TopRight || meCustomerLogo == ContentAlignment.TopLeft)
					{
						if (custInfoTable.Height > CustomerLogo.Height)
						{
							loc.Y = infoLoc.Y + custInfoTable.Height + Buffer;
						}
						else
						{
							loc.Y = infoLoc.Y + CustomerLogo.Height + Buffer;
						}
					}
					else
					{
						loc.Y = infoLoc.Y + custInfoTable.Height + Buffer;
					}
				}
				else
				{
					loc.Y = infoLoc.Y + custInfoTable.Height + Buffer;
				}

				// Resets the column to the left margin, because the logo cases may have moved
				// loc.X.
				loc.X = e.MarginBounds.X;
				#endregion
			} //end if(mbIncludeCustomer)
			#endregion //end customer section

			#region Project Info Section

			// The project heading appears when any project flag or the tested-by flag is set. The
			// tested-by row itself goes into the cable grid below.
			if (mbIncludeContractNum || mbIncludeAwardDate || mbIncludeTestPhase || mbIncludeProjectManager || mbIncludeTestedBy)
			{
				loc.X = e.MarginBounds.X;
				e.Graphics.DrawLine(Pens.Black, loc.X, loc.Y, loc.X + e.MarginBounds.Width, loc.Y);
				// Half a gap separates the rule from the project heading.
				loc.Y += 9;

				e.Graphics.DrawString(Resources.Cover_ProjectInfo, LargeBoldFont, Brushes.Black, new PointF(loc.X, loc.Y));
				loc.Y += LargeBoldFont.Height + Buffer;

				#region Render Info from user
				TableCell[] projectCollection;

				//collect both columns of data into one set
				System.Collections.Generic.List<TableCell[]> projectCollectionList = new System.Collections.Generic.List<TableCell[]>();

				// Every project row is built, but only those whose flag is set are added to the
				// list, so row order is fixed as contract, award date, test phase, project
				// manager.
				projectCollection = new TableCell[2];
				projectCollection[0] = new TableCell(Resources.Cover_ContractNum);
				projectCollection[1] = new TableCell(ContractNumber);
				if (mbIncludeContractNum) projectCollectionList.Add(projectCollection);

				projectCollection = new TableCell[2];
				projectCollection[0] = new TableCell(Resources.Cover_AwardDate);
				projectCollection[1] = new TableCell(AwardDate.ToShortDateString());
				if (mbIncludeAwardDate) projectCollectionList.Add(projectCollection);

				projectCollection = new TableCell[2];
				projectCollection[0] = new TableCell(Resources.Cover_TestPhase);
				projectCollection[1] = new TableCell(TestPhase);
				if (mbIncludeTestPhase) projectCollectionList.Add(projectCollection);

				projectCollection = new TableCell[2];
				projectCollection[0] = new TableCell(Resources.Cover_ProjectManager);
				projectCollection[1] = new TableCell(ProjectManager);
				if (mbIncludeProjectManager) projectCollectionList.Add(projectCollection);


				//now put into an array of tableCells
				TableCell[,] tc = new TableCell[projectCollectionList.Count, 2];
				// Copies the chosen rows into the two-column array that Table takes.
				for (int i = 0; i < tc.GetLength(0); i++)
				{
					tc[i, 0] = projectCollectionList[i][0];
					tc[i, 1] = projectCollectionList[i][1];
				}

				Table projectInfoTable = new Table(tc);
				projectInfoTable.DrawTable(new PointF(loc.X, loc.Y), e, Table.Modes.NoLines);

				loc.Y += projectInfoTable.Height + Buffer;
				#endregion //render info from user
			} //end project info section
			#endregion //end project Info if

			#region Cable Definition Section

			// The cable grid is always drawn. Its cells always total ten: five label/value pairs
			// in a fixed order, with nulls standing in for any pair that is switched off.
			System.Collections.Generic.List<TableCell> cellCol = new System.Collections.Generic.List<TableCell>();

			if (mbIncludeTestedBy)
			{
				cellCol.Add(new TableCell(Resources.Cover_TestedBy));
				cellCol.Add(new TableCell(CableTestedBy));
			}
			else
			{
				// Null placeholders keep every later pair in its same grid position whether or not
				// this pair is included.
				cellCol.Add(null);
				cellCol.Add(null);
			}

			if (mbIncludeCableID)
			{
				cellCol.Add(new TableCell(Resources.Cover_CableID));
				cellCol.Add(new TableCell(CableID));
			}
			else
			{
				cellCol.Add(null);
				cellCol.Add(null);
			}

			if (mbIncludeTestSite)
			{
				cellCol.Add(new TableCell(Resources.Cover_TestSite));
				cellCol.Add(new TableCell(CableTestSite));
			}
			else
			{
				cellCol.Add(null);
				cellCol.Add(null);
			}

			if (mbIncludeCableType)
			{
				cellCol.Add(new TableCell(Resources.Cover_CableType));
				cellCol.Add(new TableCell(CableType));
			}
			else
			{
				cellCol.Add(null);
				cellCol.Add(null);
			}

			if (mbIncludeFarSite)
			{
				cellCol.Add(new TableCell(Resources.Cover_FarSite));
				cellCol.Add(new TableCell(CableFarSite));
			}
			else
			{
				cellCol.Add(null);
				cellCol.Add(null);
			}

			// Ten cells over four columns gives ceiling(2.5) = 3 rows.
			int rows = Convert.ToInt32(System.Math.Ceiling(cellCol.Count / 4f));
			TableCell[,] cableBuf = new TableCell[rows, 4];
			int write = 0, column = 0, cRow = 0;
			// The wrap test compares the column to rows, not to the grid's four columns. With rows
			// at 3 it fills columns 0 to 3 and then starts a new row. Rows 0 and 1 take
			// tested-by/cable ID and test site/cable type, and row 2 gets far site with two null
			// cells after it.
			for (; write < cellCol.Count; write++)
			{
				cableBuf[cRow, column] = cellCol[write];
				if (rows >= column + 1)
				{
					column++;
				}
				else
				{
					column = 0;
					cRow++;
				}
			}

			Table cableTable = new Table(cableBuf);
			// SpaceEvently is set on the cable grid only; the other tables use the defaults.
			cableTable.SpaceEvently = true;
			cableTable.DrawTable(new PointF(loc.X, loc.Y), e, Table.Modes.NoLines);
			// The cursor moves by the grid's height plus a gap. If every cable flag is off, the
			// grid holds only null cells.
			loc.Y += cableTable.Height + Buffer;

			#endregion //end cable definition

			#region Prepared By Section
			if (mbIncludePreparedBy)
			{
				TableCell[,] tc = new TableCell[1, 2];
				tc[0, 0] = new TableCell(Resources.Cover_Preparer);
				tc[0, 1] = new TableCell(PreparedBy);
				Table t = new Table(tc);
				t.DrawTable(new PointF(loc.X, loc.Y), e, Table.Modes.NoLines);

				// This row is followed by a half gap, while the job description row below it gets
				// a full gap.
				loc.Y += t.Height + 9;
			}
			#endregion

			#region Job Description Section
			if (mbIncludeJobDescription)
			{
				TableCell[,] tc = new TableCell[1, 2];
				tc[0, 0] = new TableCell(Resources.Cover_JobDescription);
				tc[0, 1] = new TableCell(Description);
				Table t = new Table(tc);
				t.DrawTable(new PointF(loc.X, loc.Y), e, Table.Modes.NoLines);

				loc.Y += t.Height + Buffer;
			}
			#endregion

			#region Jalvinor Advertisement Section
			// This block is placed relative to the bottom margin, not the running cursor, so
			// content above can overlap it if it runs long.
			if (mbJalvinorSection)
			{
				string report = string.Format(Resources.Cover_TestedWith, Module);
				Image talroLogo = Resources.TalroVel_Logo;
				Image jalvinorLogo = Resources.Jalvinor_Logo_0_3;
				SizeF RptSz = e.Graphics.MeasureString(report, SmallFont);
				// The text sits above the left logo with a 4-pixel gap. For example, a bottom
				// margin of 1000, a logo 60 high and text 13 high put the text at 1000 - 60 - 13 -
				// 4 = 923.
				e.Graphics.DrawString(	report, 
					SmallFont, Brushes.Black,
					new PointF(e.MarginBounds.X,
					e.MarginBounds.Bottom - talroLogo.Height - RptSz.Height - 4));
				e.Graphics.DrawImageUnscaled(talroLogo,
					new Rectangle(e.MarginBounds.X,
					e.MarginBounds.Bottom - talroLogo.Height,
					talroLogo.Width,
					talroLogo.Height));

				// The right logo sits in the bottom-right corner of the margin box, independent of
				// the left logo and the text.
				e.Graphics.DrawImageUnscaled(jalvinorLogo,
					new Rectangle(e.MarginBounds.Right - jalvinorLogo.Width,
					e.MarginBounds.Bottom - jalvinorLogo.Height,
					jalvinorLogo.Width,
					jalvinorLogo.Height));

				loc.X = e.MarginBounds.X;
				// The rule goes one gap above the text. With the same numbers, that is 1000 - 13 -
				// 60 - 18 = 909.
				loc.Y = (int)(e.MarginBounds.Bottom - RptSz.Height - talroLogo.Height
					- Buffer);
				// The two resource images are disposed once drawn; they are not used again in this
				// method.
				talroLogo.Dispose();
				jalvinorLogo.Dispose();
				//horizotal line above siganture
				e.Graphics.DrawLine(Pens.Black, loc.X, loc.Y, loc.X + e.MarginBounds.Width, loc.Y);

				// From here on the cursor moves upward. It starts two gaps above the rule, so 909
				// - 36 = 873 in the example.
				loc.Y -= 36;
			}

			#endregion

			#region Acceptance Signature Section

			// Signature rows are laid out from loc.Y upward, so they end up just above the
			// advertisement rule instead of following the content above.
			if (mbIncludeAcceptanceSig)
			{
				#region Received By...
				SizeF rbSz = e.Graphics.MeasureString(Resources.Cover_Signature, NormalBoldFont);
				e.Graphics.DrawString(Resources.Cover_Signature,
					NormalBoldFont, Brushes.Black, new PointF((float)loc.X,
					(float)loc.Y));

				// The underline runs from the end of the label to the right margin, along the
				// label's bottom edge.
				e.Graphics.DrawLine	(Pens.Black, new Point(loc.X + (int)rbSz.Width,
					loc.Y + (int)rbSz.Height),
					new Point(e.MarginBounds.Right, loc.Y + (int)rbSz.Height));

				// Moving up by both label heights places the accepted-by row directly above the
				// signature row. For example, 873 - 18 - 18 = 837 when both are 18 high.
				loc.Y -= (int)rbSz.Height;

				SizeF tsSz	= e.Graphics.MeasureString(Resources.Cover_AcceptedBy, NormalBoldFont);
				loc.Y -= (int)tsSz.Height;

				e.Graphics.DrawString(Resources.Cover_AcceptedBy,
					NormalBoldFont, Brushes.Black, new PointF(loc.X, loc.Y));
				e.Graphics.DrawLine	(Pens.Black, new Point(loc.X + (int)tsSz.Width,
					loc.Y + (int)tsSz.Height),
					new Point(e.MarginBounds.Right, loc.Y + (int)tsSz.Height));

				loc.Y -= (int)tsSz.Height;
				loc.Y -= Buffer;

				#endregion
			}

			#endregion //End Acceptance Signature
		}
		#endregion

		#region Printing

		/// <summary>
		/// Begins the printing process for a cover page using PrintDocument.
		/// </summary>
		public virtual void Print()
		{
			// The check is only against string.Empty, so a null Module passes and is formatted
			// into the tested-with text as empty.
			if(msModule == string.Empty)
			{
				throw new ArgumentException("Module ID must be set before printing can be completed.");
			}
			// A new PrintDocument with default settings, so output goes to the default printer
			// with its default page margins.
			PrintDocument prnt = new PrintDocument();
			prnt.PrintPage += new PrintPageEventHandler(this.prnt_PrintPage);

			// Print runs the print loop and raises PrintPage for each page before it returns, so
			// the handler can be removed right afterward.
			prnt.Print();

			// A new delegate for the same instance and method counts as equal, so this removes the
			// handler added above.
			prnt.PrintPage -= new PrintPageEventHandler(this.prnt_PrintPage);
		}

		/// <summary>
		/// HasMorePages is never set, so it stays false and the document ends after this one cover
		/// page.
		/// </summary>
		private void prnt_PrintPage(object sender, PrintPageEventArgs e)
		{
			PrintCoverPage (e);
		}
		#endregion

	} //end class
} //end namespace
