// Stand-in for Telerik's RadTreeView and RadTreeNode (Telerik.Web.UI), on System.Web's
// TreeView: nodes kept across postbacks come back as RadTreeNodes.
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
    public class RadTreeView : TreeView
    {
        public new RadTreeNode SelectedNode
        {
            get { return base.SelectedNode as RadTreeNode; }
        }

        protected override TreeNode CreateNode()
        {
            return new RadTreeNode();
        }
    }

    public class RadTreeNode : TreeNode
    {
        public RadTreeNode()
        {
        }

        public RadTreeNode(string text) : base(text)
        {
        }

        /// <summary>
        /// Telerik's Nodes is a RadTreeNodeCollection; this returns ChildNodes.
        /// </summary>
        public TreeNodeCollection Nodes
        {
            get { return ChildNodes; }
        }
    }
}
