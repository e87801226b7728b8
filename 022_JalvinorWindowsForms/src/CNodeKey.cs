/*
 * Plain key/index pair that TreeViewEx.GetExpandedNodes records for each expanded node and
 * ExpandNodes looks up again, wrapped in a typed list. The parameterless constructor and
 * read/write properties let it be filled member by member.
 */
namespace Jalvinor.Windows.Forms
{
	/// <summary>
	/// Serializable Class for storing basic TreeNode info
	/// </summary>
	public class CNodeKey
	{
		/// <summary>
		/// Just makes a new CNODEKEY object when instantiated.
		/// </summary>
		public CNodeKey()
		{}

		/// <summary>
		/// instaniates class with all properties supplied
		/// </summary>
		/// <param name="NodeKey">Text for this node</param>
		/// <param name="NodeIndex">unique number used when Cap is duplicated</param>
		public CNodeKey(string NodeKey, int NodeIndex)
		{
			msNodeKey=NodeKey;
			mnNodeIndex=NodeIndex;
		}

		private string msNodeKey;
		public string NodeKey
		{
			get{return msNodeKey;}
			set{msNodeKey = value;}
		}

		private int mnNodeIndex;
		public int NodeIndex
		{
			get{return mnNodeIndex;}
			set{mnNodeIndex=value;}
		}
	}

	/// <summary>
	///CollectionBase strongly typed around 
	/// CNODE(serializable TreeNode Info)Keys
	/// </summary>
	public class CNodeKeyCollection : System.Collections.CollectionBase
	{
		public CNodeKeyCollection()
			: base()
		{
			
		}

		public CNodeKey this[int Index]
		{
			get{return (CNodeKey)this.List[Index];}
			set{this.List[Index]=value;}
		}

		public int Add(CNodeKey oNodeKey)
		{
			return this.List.Add(oNodeKey);
		}

		/// <summary>
		/// Appends in the source's order, which ExpandNodes relies on when it walks the list
		/// backwards.
		/// </summary>
		public void AddRange(CNodeKeyCollection oNodeKeys)
		{
			foreach(CNodeKey oNodeKey in oNodeKeys)
			{
				this.Add(oNodeKey);
			}
		}

		/// <summary>
		/// CNodeKey does not override Equals, so only the same instance is removed, not an equal
		/// key/index pair.
		/// </summary>
		public void Remove(CNodeKey oNodeKey)
		{
			this.List.Remove(oNodeKey);
		}



	}
}
