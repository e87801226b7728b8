/*
 * Holds a customer's company, contact, address and comment text, each starting as an empty string
 * rather than null. The Key property builds the record's lookup key again from the company name
 * and address on every read.
 */
using System.Text;

namespace Jalvinor.CF.TestData
{
 public class CCustomer : TestDataBase
 {
  #region Fields
  private string msCompanyName = string.Empty;
  private string msContactName = string.Empty;
  private string msAddress = string.Empty;
  private string msComment = string.Empty;
  #endregion Fields

  #region Constructors
  public CCustomer()
  { }
  #endregion Constructors

  #region Properties
  public string CompanyName
  {
   get { return msCompanyName; }
   set { msCompanyName = value; }
  }

  public string ContactName
  {
   get { return msContactName; }
   set { msContactName = value; }
  }

  public string Address
  {
   get { return msAddress; }
   set { msAddress = value; }
  }

  public string Comment
  {
   get { return msComment; }
   set { msComment = value; }
  }

  /// <summary>
  /// True once any of the four fields holds text, so a newly constructed customer reports false.
  /// </summary>
  public bool HasData { get { return msCompanyName.Length > 0 || msAddress.Length > 0 || msContactName.Length > 0 || msComment.Length > 0; } }

  public override string Key { get { return MakeKey(); } }
  #endregion  properties

  #region Methods
  /// <summary>
  /// Appends Address directly after CompanyName with no separator, so company "A" and address "B"
  /// give the key "AB".
  /// </summary>
  protected override string MakeKey()
  {
   System.Text.StringBuilder combine = new System.Text.StringBuilder(CompanyName);
   combine.Append(Address);
   return combine.ToString();
  }
  #endregion Methods

 }
}
