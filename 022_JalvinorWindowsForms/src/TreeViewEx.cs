/*
 * Tree view that identifies TreeNodeEx nodes by key plus index rather than by text, so several
 * nodes can share display text. Every collection it walks is cast node by node to TreeNodeEx, so
 * only that type may be added. FindNode drives the rest: AddNode calls it on the whole tree to
 * reject a duplicate key/index pair, and ExpandNodes calls it to reopen the nodes recorded by
 * GetExpandedNodes. Together these let a caller save the expanded state, rebuild the tree and
 * restore it. It also reports the lowest visible node and raises VScrollChanged from WndProc.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.Windows.Forms
{
	/// <summary>
	/// TreeViewEx extends the functionality of the TreeView such that nodes
	/// with the exact same display text (CaptionKey) can be added while still
	/// maintaining unique status. TreeViewEx also maintains the expaned/collapsed
	/// states of the nodes so that the tree can be saved and restored.
	/// </summary>
	public class TreeViewEx : TreeView
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// TreeViewEx Constructor
		/// </summary>
		public TreeViewEx()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}


		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// TreeViewEx
			// 
			this.Name = "TreeViewEx";

}
		#endregion

		/// <summary>
		/// Locate a Node based on matching the CaptionKey (display Text) and
		/// the Index.
		/// </summary>
		/// <param name="oNodes">Collection to look for the node in</param>
		/// <param name="Key">Text to search for AS CaptionKey</param>
		/// <param name="Index">The index of the node</param>
		/// <returns></returns>
		public TreeNodeEx FindNode(TreeNodeCollection oNodes, string Key, int Index)
		{
			TreeNodeEx oRet=null;

			// Depth-first: each node's subtree is searched before the node itself is compared, and
			// the first match ends the search. The foreach cast throws InvalidCastException if it
			// meets a plain TreeNode.
			foreach(TreeNodeEx oNode in oNodes ){
				oRet=this.FindNode(oNode.Nodes,Key,Index);
				if(oRet != null) break;
				if( (oNode.NodeKey==Key) && (oNode.NodeIndex==Index) )
					return oNode;
			}

			return oRet;
		}
		
		/// <summary>
		/// Locate a Node based on matching the CaptionKey (display Text).
		/// NOTE: The Index is defaulted to 0. The first node with a 
		/// CaptionKey of text and Index of 0 (zero)will be returned.
		/// Return null if no match is found.
		/// </summary>
		/// <param name="oNodes">Collection to look for the node in</param>
		/// <param name="Key">Text to search for AS CaptionKey</param>
		/// <returns></returns>
		public TreeNodeEx FindNode(TreeNodeCollection oNodes, string Key)
		{
			//default to use node zero
			return this.FindNode(oNodes, Key, 0);
		}

		/// <summary>
		/// Adds a node to a given TreeNodeCollection ensuring unique status based
		/// on the given CaptionKey (display Text) and the Index.
		/// </summary>
		/// <param name="oNodes">Collection to add the TreeNodeEx to</param>
		/// <param name="Text">String to display for this node</param>
		/// <param name="Key">Object identifier's string value as CaptionKey</param>
		/// <param name="Index">An index number</param>
		/// <returns>New TreeNodeEx</returns>
		public TreeNodeEx AddNode(TreeNodeCollection oNodes, string Text, string Key, int Index)
		{
			
			// Uniqueness is checked against the whole tree, not only against oNodes, so a
			// key/index pair can exist only once anywhere in the view, even under different
			// parents.
			if(this.FindNode(this.Nodes, Key, Index) != null)
			{
				throw new ArgumentException( "Key is already associated with a member of this collection: Key = " + Key + " Index = " + Index.ToString());
			}
			TreeNodeEx newNode =new TreeNodeEx();

			newNode.Text=Text;
			newNode.NodeKey=Key;
			newNode.NodeIndex = Index;
			newNode.Tag = string.Empty;

			oNodes.Add(newNode);
		
			return newNode;

		}
		/// <summary>
		/// Adds a node to a given TreeNodeCollection ensuring unique status based
		/// on the given CaptionKey (display Text). This version of AddNode defaults
		/// to an Index of 0 (zero).
		/// </summary>
		/// <param name="oNodes">Collection to add the TreeNodeEx to</param>
		/// <param name="Text">String to display for this node</param>
		/// <param name="Key">Object identifier's string value as CaptionKey</param>
		/// <returns>New TreeNodeEx</returns>
		public TreeNodeEx AddNode(TreeNodeCollection oNodes, string Text, string Key)
		{
			return this.AddNode(oNodes, Text, Key,0);
		}

		/// <summary>
		/// Gets a CNodeKeyCollection of all the nodes that
		/// are expanded.
		/// </summary>
		/// <param name="oNodes">treenode collection to get the 
		/// expanded nodes from</param>
		/// <returns>CNODE key collection</returns>
		public CNodeKeyCollection GetExpandedNodes(TreeNodeCollection oNodes)
		{
			CNodeKeyCollection oCNodeKeys=new CNodeKeyCollection();
			if(oNodes !=null)
			{
				foreach(TreeNodeEx oNode in oNodes)
				{
					// Children are added before their parent, so for an expanded node A with an
					// expanded child B the result is [B, A].
					oCNodeKeys.AddRange(this.GetExpandedNodes(oNode.Nodes));
					if(oNode.IsExpanded)
					{
						oCNodeKeys.Add(new CNodeKey(oNode.NodeKey, oNode.NodeIndex));
					}
				}
			}
			return oCNodeKeys;
		}

		/// <summary>
		/// Given a collection of CNodeKeys, expand the 
		/// nodes in the tree that match those keys and indeces.
		/// </summary>
		/// <param name="oNodeKeys">list of the keys to expand</param>
		public void ExpandNodes(CNodeKeyCollection oNodeKeys)
		{
			// Walking the list from the end reverses that order: with [B, A], A is expanded first
			// and then B, so parents open before their children. Keys whose node no longer exists
			// are skipped.
			for(int i=oNodeKeys.Count-1;i>=0;i--)
			{
				TreeNodeEx oNode=this.FindNode(this.Nodes,oNodeKeys[i].NodeKey,oNodeKeys[i].NodeIndex);
				if(oNode != null){oNode.Expand();}
			}
		}
		
		/// <summary>
		/// gets the lowest visble node in the tree
		/// </summary>
		public TreeNodeEx BottomNode
		{
			get{
				return FindBottomNode(this.Nodes);
			}
		}
		/// <summary>
		/// Recursively finds the lowest visble node in the tree
		/// </summary>
		/// <param name="oNodes">list of nodes to look for deepest visible node in</param>
		/// <returns>TreeNodeEx found or null</returns>
		private TreeNodeEx FindBottomNode(TreeNodeCollection oNodes)
		{
			TreeNodeEx oBottomNode=null;
			if(oNodes != null)
			{
				// Tries the last child first and searches its subtree before testing the child
				// itself, so a visible descendant wins over its visible parent. For example, with
				// root children P and Q, where Q is expanded with a visible child R, R is
				// returned.
				for(int i=oNodes.Count-1;i>=0;i--)
				{	
					oBottomNode=FindBottomNode(oNodes[i].Nodes);
					if(oBottomNode != null) break;

					if(oNodes[i].IsVisible){oBottomNode=(TreeNodeEx)oNodes[i];break;}
				}
			}
			return oBottomNode;
		}

		private EventHandler mhVScrollEvent;
		public event EventHandler VScrollChanged
		{
			add{mhVScrollEvent += value;}
			remove{mhVScrollEvent -= value;}
		}

		protected override void WndProc(ref Message m)
		{
			
			// VScrollChanged is raised only for message number 277 and only while a handler is
			// attached. The message still goes on to the base WndProc afterwards.
			if(m.Msg==277 && this.mhVScrollEvent != null) 
			{
				this.mhVScrollEvent(this,new EventArgs());
			}
			base.WndProc(ref m);
		}

	}
}
