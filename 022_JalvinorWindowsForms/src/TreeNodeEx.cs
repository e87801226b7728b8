/*
 * Extends a tree node with a key/value DictionaryEntry and an integer index, which together
 * identify the node in TreeViewEx. Through IDictionaryEnumerator it offers two views at once.
 * Entry, Key and Value always return this node's own entry. Current, MoveNext and Reset walk the
 * child Nodes collection through an enumerator taken on the first MoveNext after construction or
 * Reset. As a result, Key and Value do not change as MoveNext advances.
 */
using System.Windows.Forms;
using System.Collections;


namespace Jalvinor.Windows.Forms
{
	/// <summary>
	/// TreeNodeEx is the only type of TreeNode that can be added to the TreeViewEx.
	/// Extends that basic functionality of a TreeNode but also exposes functionality
	/// of the DictionaryEntry. 
	/// TreeNodeEx also implemetns IDictionaryEnumerator which
	/// exposes the underlying node collection of the basic treenode.
	/// (So you can expand to trees to support nodes of nodes of nodes etc...)
	/// </summary>
	public class TreeNodeEx : System.Windows.Forms.TreeNode, System.Collections.IDictionaryEnumerator
	{

		private System.Collections.DictionaryEntry nodeEntry;
		/// <summary>
		/// Enumerator over this node's own Nodes collection. Current, MoveNext and Reset all share
		/// it, so every caller of those members moves the same cursor.
		/// </summary>
		private System.Collections.IEnumerator enumerator;
		/// <summary>
		/// Paired with NodeKey: TreeViewEx.FindNode needs both the key and this index to match.
		/// </summary>
		private int mnIndex;

		/// <summary>
		/// preferred constructor, starts with an empty (KEY,VALUE) entry
		/// and an index of 0 (zero)
		/// </summary>
		public TreeNodeEx() 
		{
			
			enumerator = null;
			// The entry starts with a null Key, so NodeKey must be assigned before it is read,
			// because its getter calls ToString on the key.
			nodeEntry = new DictionaryEntry();
			this.NodeIndex = 0;
		}
		
		public string NodeKey{
			/// <summary>
			/// Read/Write Surrogate for DictionaryEntry.Key
			/// return or set string representation of key for 
			///	the underlying DictionaryEntry
			/// </summary>
			///
			get{ return nodeEntry.Key.ToString();}
			set{nodeEntry.Key = value;}
		}
			
		public object NodeValue{
			/// <summary>
			/// Read/Write Surrogate for DictionaryEntry.Value
			/// return or set object representation of value for 
			///	the underlying DictionaryEntry
			/// </summary>
			///
			get{return nodeEntry.Value; }
			set{nodeEntry.Value = value;}
		}
			
		public int NodeIndex{
			/// <summary>
			/// Read/Write index of this node, used to keep
			/// nodes with the same key unique
			/// </summary>
			///
			get{return this.mnIndex; }
			set{this.mnIndex = value;}
		}

		#region IDictionaryEnumerator Members

		public System.Collections.DictionaryEntry Entry
		{
			/// <summary>
			/// Get the current node as a DictionaryEntry.
			/// </summary>
			get { return nodeEntry; }
		}

		public object Current
		{
			/// <summary>
			/// Gets the current element in the child node collection.
			/// </summary>
			get { if (this.enumerator == null) { return this.Nodes.GetEnumerator().Current; } return this.enumerator.Current; }
		}

		public object Key
		{
			/// <summary>
			/// gets the current keyed element in the underlying DictionaryEntry.
			/// </summary>
			get { return this.nodeEntry.Key; }
		}

		public object Value
		{
			/// <summary>
			/// Gets the current value element in the underlying DictionaryEntry.
			/// </summary>
			get { return this.nodeEntry.Value; }
		}

		public void Reset()
		{
			/// <summary>
			/// Resets the enumerator over the child nodes.
			/// </summary>
			this.enumerator = null;
		}

		public bool MoveNext()
		{
			/// <summary>
			///  Advances the enumerator to the next element in the TreeNodeEx
			///  collection. 
			/// </summary>
			if (this.enumerator == null) { this.enumerator = this.Nodes.GetEnumerator(); }
			bool bRet = this.enumerator.MoveNext();


			return bRet;
		}

		#endregion


	}
}
