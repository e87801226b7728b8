/*
 * Loads a test job from a text export by reading the whole stream into memory and walking it line
 * by line. The first line picks one of two formats from a type tag, and every later line goes to
 * that format's reader along with its zero-based line number. Header lines fill the private
 * fields, such as route ends, cable and timestamp. Data lines read those fields to key the route
 * and name the cable, so header lines must come before data lines. The fields are not reset
 * between Load calls, so a reused instance carries the previous file's ends and cable forward.
 */
using System;
using System.IO;
using System.Globalization;
using Jalvinor.CF.TestData;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.IO.OPM.fbr {
	public class fbrJobFormatProvider : FbxJobFormatProvider {
		/// <summary>
		/// Defaults used when the header gives no ends. Data lines key the route as sEnd1 + "_" +
		/// sEnd2, which gives "Loc1_Loc2" when both defaults stand.
		/// </summary>
		private string sEnd1 = "Loc1";
		private string sEnd2 = "Loc2";
		private string sCable = "A1";
		private string sOTDRAt = "Loc1";
		private DateTime dTimeStamp;
		public override void Load(Stream inputStream, JobClass job, bool ignoreWarnings) {
			StreamReader sr = new StreamReader(inputStream);
			string sLoad = sr.ReadToEnd();
			StringReader sr2 = new StringReader(sLoad);
			string sLine = string.Empty;
			int nLine = 0;
			string sType = string.Empty;
			while ((sLine = sr2.ReadLine()) != null) {
				sLine = sLine.Trim();
				if (nLine == 0) {
					// If neither tag is found, Load returns at once: no CModelInfo is added and
					// JobFound is left unchanged.
					if (sLine.ToUpper().IndexOf("OLTS5") >= 0) {
						sType = "OLTS5";
					}
					else if (sLine.ToUpper().IndexOf("ORL3B") >= 0) {
						sType = "ORL3B";
					}
					else {
						// if type not found, don't fill job model
						return;
					}
				}
				else {
					// sType cannot be empty here because an unknown type has already returned.
					switch (sType) {
						case "OLTS5":
							ReadOLTS5Line(nLine, sLine, job);
							break;
						case "ORL3B":
							ReadORL3BLine(nLine, sLine, job);
							break;
					}
				}
				// Blank lines are counted too, so an extra empty line shifts every later header
				// position.
				nLine += 1;
			}
			job.Models.Add(new CModelInfo(sType, "", DateTime.Now));
			// A file of only header lines, or of data lines that all failed to parse, leaves
			// JobFound false.
			job.JobFound = job.Routes.Count > 0;
		}

		public override string[] ValidTypeKeys() {
			return new string[] { ".fbr", "fbr" };
		}
		private void ReadORL3BLine(int nLine, string sLine, JobClass job) {
			if (nLine < 16) {
				string[] sParts = sLine.Split(":".ToCharArray());
				switch (nLine) {
					case 1:
					case 2:
					case 3:
					case 11:
					case 12:
					case 13:
						//ignore these lines, contain useless power measurement information
						break;
					case 4:
						if (sParts.Length > 1) {
							// Only the text between the first and second colon is kept.
							job.Customer.CompanyName = sParts[1].Trim();
						}
						break;
					case 5:
						if (sParts.Length > 1) {
							job.Contractor.Operator1 = sParts[1].Trim();
						}
						break;
					case 6:
						if (sParts.Length > 1) {
							this.sOTDRAt = sParts[1].Trim();
						}
						break;
					case 7:
						if (sParts.Length > 1) {
							// Unlike the other header values, the cable name is not trimmed.
							this.sCable = sParts[1];
						}
						break;
					case 8:
						if (sParts.Length > 1) {
							string sLine2 = sParts[1].Trim();
							if (sLine2.ToLower().StartsWith("from")) {
								// Substring(5) drops "from" plus one separator character; for
								// "from A to B" this leaves "A to B", where " to " is at 1, giving
								// End1 "A" and End2 "B". nPos > 0 requires a non-empty first end,
								// otherwise the defaults stay.
								sLine2 = sLine2.Substring(5);
								int nPos = sLine2.ToLower().IndexOf(" to ");
								if (nPos > 0) {
									this.sEnd1 = sLine2.Substring(0, nPos).Trim();
									this.sEnd2 = sLine2.Substring(nPos + 4).Trim();
								}
							}
						}
						break;
					case 9:
						// Uses the whole line rather than sParts, because a time holds colons that
						// the split would break apart. The "date:" and "time:" labels are removed
						// and the rest is parsed with the current culture; a parse failure here is
						// not caught in this method.
						if (sLine.ToLower().StartsWith("date:")) {
							sLine = sLine.Substring(5).Trim();
							int nPos = sLine.ToLower().IndexOf("time:");
							if (nPos > 0) {
								sLine = sLine.Substring(0, nPos) + sLine.Substring(nPos + 5);
								this.dTimeStamp = DateTime.Parse(sLine);
							}//split off time
						}//split off date
						break;
					case 10:
						if (sParts.Length > 1) {
							job.Comment = sParts[1];
						}
						break;
				}
			}
			else {//data lines
				// Columns: wave, links, distance, reflectance distance (skipped), attenuation,
				// date, time.
				int nPos = 0;
				string sWave = this.GetNextValue(ref nPos, sLine);
				string sLinks = this.GetNextValue(ref nPos, sLine);
				string sDistance = this.GetNextValue(ref nPos, sLine);
				this.GetNextValue(ref nPos, sLine);//refl distance
				string sAtten = this.GetNextValue(ref nPos, sLine);
				string sDate = this.GetNextValue(ref nPos, sLine);
				string sTime = this.GetNextValue(ref nPos, sLine);
				// A 7-character date token is spaced as 2+3+2 characters, so "AABBBCC" becomes "AA
				// BBB CC".
				if (sDate.Length == 7) {
					sDate = sDate.Substring(0, 2) + " " + sDate.Substring(2, 3) + " " + sDate.Substring(5);
				}
				// "M" is appended directly to the time token, with no space, before parsing.
				sDate = sDate + " " + sTime + "M";
				// Any conversion or parse exception skips the whole line. Missing columns come
				// back as empty strings, which make the conversions throw.
				try {
					int nWave = Convert.ToInt32(sWave);
					// A wave value of 0 or less skips the line without error.
					if (nWave > 0) {
						int nLink = Convert.ToInt32(sLinks);
						// Distance and attenuation are parsed invariantly, and distance is
						// negated, so "12.5" becomes -12.5.
						double nDist = Convert.ToDouble(sDistance, CultureInfo.InvariantCulture) * -1;
						double nAtten = Convert.ToDouble(sAtten, CultureInfo.InvariantCulture);
						dTimeStamp = DateTime.Parse(sDate);
						//add route
						string sKey = this.sEnd1 + "_" + this.sEnd2;
						if (!job.Routes.ContainsKey(sKey)) {
							job.Routes.Add(new Route(sKey));
						}
						Route r = job.Routes[sKey];
						//add cable
						if (r.Cables.Count == 0) {
							// One cable per route: later lines reuse Cables[0] even if sCable has
							// since changed.
							r.Cables.Add(new Cable(this.sCable));
						}
						Cable c = r.Cables[0];
						//add only one fiber per line
						Fiber f = new Fiber(nWave);
						f.Measurements.Clear();//should have none anyway
						// Every ORL3B measurement is marked Forward.
						PowerMeasurement mLen = new PowerMeasurement(nLink, nDist, nAtten);
						mLen.Direction = TestDirections.AToZ;
						mLen.TimeStamp = this.dTimeStamp;
						f.Measurements.Add(mLen);
						c.Fibers.Add(f);
					}
				}
				catch { }//ignore values that won't export
			}
		}

		/// <summary>
		/// Skips leading whitespace and then collects characters up to the next whitespace,
		/// advancing nPos by reference so that successive calls walk the columns. For "1310  2 5.0"
		/// it returns "1310", "2" and "5.0"; once past the end it returns "".
		/// </summary>
		private string GetNextValue(ref int nPos, string sLine) {
			while (nPos < sLine.Length && Char.IsWhiteSpace(sLine[nPos])) {
				nPos += 1;
			}
			int nStart = nPos;
			while (nPos < sLine.Length && !Char.IsWhiteSpace(sLine[nPos])) {
				nPos += 1;
			}
			return sLine.Substring(nStart, nPos - nStart).Trim();
		}

		private void ReadOLTS5Line(int nLine, string sLine, JobClass job) {
			string[] sParts = sLine.Split(",".ToCharArray());
			switch (nLine) {
				case 1:
					if (sParts.Length > 1) {
						job.Customer.CompanyName = sParts[1];
					}
					break;
				case 2:
					if (sParts.Length > 1) {
						sEnd1 = sParts[1];
					}
					break;
				case 3:
					if (sParts.Length > 1) {
						sEnd2 = sParts[1];
					}
					if (sParts.Length > 3) {
						job.Contractor.Operator1 = sParts[3];
					}
					break;
				case 4:
					if (sParts.Length > 1) {
						sCable = sParts[1];
					}
					break;
				case 5:
					if (sParts.Length > 1) {
						if (sParts[1] == "B") {
							sOTDRAt = sEnd2;
						}
						else {
							sOTDRAt = sEnd1;
						}
					}
					break;
				case 6:
					if (sParts.Length > 1) {
						job.Comment = sParts[1];
					}
					break;
				case 7:
					if (sParts.Length > 1) {
						job.Filename = sParts[1];
					}
					break;
				default:
			// 17 fields describe up to two fibers, taken from fields 0-6 and 7-11, sharing the
			// link values in fields 1 and 4.
			if (sParts.Length == 17) {
				//Schema: fiber# loss500 length500 elr1300 loss1300 dist1300 elr1550 loss1550 length1550 dist1550 ??? ??? ??? date1 time ??? ???
				//some info may not have exported, could have different test types (500/1300 only, 1300 only, etc.)
				//  some 1550 only tests differ, not sure about other test combos
				try {
					int nWave1 = Convert.ToInt32(sParts[0]);
					if (nWave1 > 0) {
						int nLink1 = Convert.ToInt32(sParts[1]);
						int nLink2 = Convert.ToInt32(sParts[4]);
						// PositiveInfinity marks an empty field, and no measurement is created for
						// it. Field 3 feeds nLoss500 and field 2 feeds nLoss1300; fields 6 and 5
						// feed the R pair.
						double nLoss500 = double.PositiveInfinity;
						if (sParts[3].Length > 0) {
							nLoss500 = Convert.ToDouble(sParts[3], CultureInfo.InvariantCulture);
						}
						double nLoss1300 = double.PositiveInfinity;
						if (sParts[2].Length > 0) {
							nLoss1300 = Convert.ToDouble(sParts[2], CultureInfo.InvariantCulture);
						}
						double nLoss500R = double.PositiveInfinity;
						if (sParts[6].Length > 0) {
							nLoss500R = Convert.ToDouble(sParts[6], CultureInfo.InvariantCulture);
						}
						double nLoss1300R = double.PositiveInfinity;
						if (sParts[5].Length > 0) {
							nLoss1300R = Convert.ToDouble(sParts[5], CultureInfo.InvariantCulture);
						}
						// Fields 12-15 are joined with spaces and field 16 is added after a colon,
						// so "a","b","c","h","m" becomes "a b c h:m", parsed with the current
						// culture.
						string sDate = sParts[12] + " " + sParts[13] + " " + sParts[14] + " " + sParts[15] + ":" + sParts[16];
						dTimeStamp = DateTime.Parse(sDate);
						//add route
						string sKey = sEnd1 + "_" + sEnd2;
						if (!job.Routes.ContainsKey(sKey)) {
							job.Routes.Add(new Route(sKey));
						}
						Route r = job.Routes[sKey];
						//add cable
						if (r.Cables.Count == 0) {
							r.Cables.Add(new Cable(sCable));
						}
						Cable c = r.Cables[0];
						//add first fiber
						Fiber f1 = new Fiber(nWave1);
						f1.Measurements.Clear();//should have none anyway
						//add measurements
						if (nLoss500 != double.PositiveInfinity) {
							PowerMeasurement m500 = new PowerMeasurement(nLink1, nLoss500, 0.0);//elr not saved by link data, reset to 0
							m500.UnknownReference = true;//reference not stored in link data
							m500.Direction = TestDirections.AToZ;
							m500.TimeStamp = this.dTimeStamp;
							f1.Measurements.Add(m500);
						}
						if (nLoss1300 != double.PositiveInfinity) {
							PowerMeasurement m1300 = new PowerMeasurement(nLink1, nLoss1300, 0.0);
							m1300.UnknownReference = true;
							m1300.Direction = TestDirections.ZToA;
							m1300.TimeStamp = this.dTimeStamp;
							f1.Measurements.Add(m1300);
						}
						//add reverse measurements
						if (nLoss500R != double.PositiveInfinity) {
							PowerMeasurement m5001 = new PowerMeasurement(nLink2, nLoss500R, 0.0);//elr not saved by link data, reset to 0
							m5001.UnknownReference = true;//reference not stored in link data
							m5001.Direction = TestDirections.AToZ;
							m5001.TimeStamp = this.dTimeStamp;
							f1.Measurements.Add(m5001);
						}
						if (nLoss1300R != double.PositiveInfinity) {
							PowerMeasurement m13001 = new PowerMeasurement(nLink2, nLoss1300R, 0.0);
							m13001.UnknownReference = true;
							m13001.Direction = TestDirections.ZToA;
							m13001.TimeStamp = this.dTimeStamp;
							f1.Measurements.Add(m13001);
						}
						// A fiber with no readable values is not added.
						if (f1.Measurements.Count > 0) {
							c.Fibers.Add(f1);//add fiber
						}
						//add second fiber
						int nWave2 = Convert.ToInt32(sParts[7]);
						if (nWave2 > 0) {
							//store 2nd values
							nLoss500 = double.PositiveInfinity;
							if (sParts[9].Length > 0) {
								nLoss500 = Convert.ToDouble(sParts[9], CultureInfo.InvariantCulture);
							}
							nLoss1300 = double.PositiveInfinity;
							if (sParts[8].Length > 0) {
								nLoss1300 = Convert.ToDouble(sParts[8], CultureInfo.InvariantCulture);
							}
							nLoss500R = double.PositiveInfinity;
							if (sParts[11].Length > 0) {
								nLoss500R = Convert.ToDouble(sParts[11], CultureInfo.InvariantCulture);
							}
							nLoss1300R = double.PositiveInfinity;
							if (sParts[10].Length > 0) {
								nLoss1300R = Convert.ToDouble(sParts[10], CultureInfo.InvariantCulture);
							}
							Fiber f2 = new Fiber(nWave2);
							f2.Measurements.Clear();//should have none anyway
							//add measurements
							if (nLoss500 != double.PositiveInfinity) {
								PowerMeasurement m500 = new PowerMeasurement(nLink1, nLoss500, 0.0);//elr not saved by link data, reset to 0
								m500.UnknownReference = true;//reference not stored in link data
								m500.Direction = TestDirections.AToZ;
								m500.TimeStamp = this.dTimeStamp;
								f2.Measurements.Add(m500);
							}
							if (nLoss1300 != double.PositiveInfinity) {
								PowerMeasurement m1300 = new PowerMeasurement(nLink1, nLoss1300, 0.0);
								m1300.UnknownReference = true;
								m1300.Direction = TestDirections.ZToA;
								m1300.TimeStamp = this.dTimeStamp;
								f2.Measurements.Add(m1300);
							}
							//add reverse measurements
							if (nLoss500R != double.PositiveInfinity) {
								PowerMeasurement m5001 = new PowerMeasurement(nLink2, nLoss500R, 0.0);//elr not saved by link data, reset to 0
								m5001.UnknownReference = true;//reference not stored in link data
								m5001.Direction = TestDirections.AToZ;
								m5001.TimeStamp = this.dTimeStamp;
								f2.Measurements.Add(m5001);
							}
							if (nLoss1300R != double.PositiveInfinity) {
								PowerMeasurement m13001 = new PowerMeasurement(nLink2, nLoss1300R, 0.0);
								m13001.UnknownReference = true;
								m13001.Direction = TestDirections.ZToA;
								m13001.TimeStamp = this.dTimeStamp;
								f2.Measurements.Add(m13001);
							}
							if (f2.Measurements.Count > 0) {
								c.Fibers.Add(f2);//add fiber
							}
						}//2nd fiber not null
					}//first wave is real
				}
				catch { }//skip invalid lines
			}//OLTS data line
			else if (sParts.Length == 13) {
				//Att.Rev.
				//Schema: fiber# loss500 length500 elr1300 loss1300 dist1300 elr1550 loss1550 length1550 dist1550 ??? date1 time
				//some info may not have exported, could have different test types (500/1300 only, 1300 only, etc.)
				//  some 1550 only tests differ, not sure about other test combos
				try {
					// A 13-field line yields one fiber with at most one Forward measurement.
					int nWave1 = Convert.ToInt32(sParts[0]);
					if (nWave1 > 0) {
						int nLink1 = Convert.ToInt32(sParts[1]);
						double nLength = double.PositiveInfinity;
						if (sParts[2].Length > 0) {
							nLength = Convert.ToDouble(sParts[2], CultureInfo.InvariantCulture);
						}
						double nLoss = double.PositiveInfinity;
						if (sParts[3].Length > 0) {
							nLoss = Convert.ToDouble(sParts[3], CultureInfo.InvariantCulture);
							// When field 3 is present, the stored value becomes field 3 minus
							// field 2; for example "3.0" and "10.5" give 7.5 with nLoss 10.5.
							// Without field 3, the raw field 2 is kept and nLoss stays
							// PositiveInfinity.
							nLength = nLoss - nLength;
						}
						string sDate = sParts[8] + " " + sParts[9] + " " + sParts[10] + " " + sParts[11] + ":" + sParts[12];
						// Kept local, so the shared dTimeStamp is not updated by 13-field lines.
						DateTime dTime = DateTime.Parse(sDate);
						//add route
						string sKey = sEnd1 + "_" + sEnd2;
						if (!job.Routes.ContainsKey(sKey)) {
							job.Routes.Add(new Route(sKey));
						}
						Route r = job.Routes[sKey];
						//add cable
						if (r.Cables.Count == 0) {
							r.Cables.Add(new Cable(sCable));
						}
						Cable c = r.Cables[0];
						//add first fiber
						Fiber f1 = new Fiber(nWave1);
						f1.Measurements.Clear();//should have none anyway
						//add measurements
						if (nLength != double.PositiveInfinity) {
							// Unlike 17-field lines, UnknownReference is not set, and the field-3
							// value is passed as the third argument.
							PowerMeasurement m500 = new PowerMeasurement(nLink1, nLength, nLoss);
							m500.Direction = TestDirections.AToZ;
							m500.TimeStamp = dTime;
							f1.Measurements.Add(m500);
						}
						if (f1.Measurements.Count > 0) {
							c.Fibers.Add(f1);//add fiber
						}
					}//first wave is real
				}
				catch { }//skip invalid lines
			}//OLTS data line
					break;
			}
		}
	}
}
