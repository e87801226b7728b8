/*
 * Holds contractor details (company, address and two operator names), all empty by default, and
 * derives its key from them.
 */
using System.Text;

namespace Jalvinor.CF.TestData
{
    public class CContractor : TestDataBase
    {
        private string msCompanyName = string.Empty;
        private string msAddress = string.Empty;
        private string msOperator1 = string.Empty;
        private string msOperator2 = string.Empty;

        public CContractor()
        {
        }
        public string CompanyName
        {
            get { return msCompanyName; }
            set { msCompanyName = value; }
        }
        public string Address
        {
            get { return msAddress; }
            set { msAddress = value; }
        }
        public string Operator1
        {
            get { return msOperator1; }
            set { msOperator1 = value; }
        }
        public string Operator2
        {
            get { return msOperator2; }
            set { msOperator2 = value; }
        }
        public bool HasData
        {
            // True as soon as any one of the four fields is non-empty.
            get { return msCompanyName.Length > 0 || msAddress.Length > 0 || msOperator1.Length > 0 || msOperator2.Length > 0; }
        }
        public override string Key
        {
            get { return this.MakeKey(); }
        }
        /// <summary>
        /// Plain concatenation with no separator, so company "AB" with an empty address gives the
        /// same key as company "A" with address "B".
        /// </summary>
        protected override string MakeKey()
        {
            StringBuilder sb = new StringBuilder(CompanyName);
            sb.Append(Address);
            sb.Append(Operator1);
            sb.Append(Operator2);
            return sb.ToString();
        }
    }
}
