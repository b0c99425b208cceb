/*
 * Builds a TreeView of StarTreeNode from a flat DataTable in which each row has a key, a parent
 * key and display text. SetData makes one node per row indexed by key, links each node under its
 * parent's node or at the root, then raises SetIcon for each node so callers can assign ImageKey;
 * image keys are loaded into the tree's ImageList on first use. Nodes keep their source row for
 * GetString lookups, and the wrapped collections return nodes typed as StarTreeNode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using MiveRel.Core.Utility;

namespace MiveRel.Controls
{
    /// <summary>
    /// 选中节点事件
    /// </summary>
    public delegate void StarTreeViewSelectedEventHandler(object sender, StarTreeViewSelectedEventArgs e);

    /// <summary>
    /// 选中节点事件参数
    /// </summary>
    public class StarTreeViewSelectedEventArgs : EventArgs
    {
        public StarTreeViewSelectedEventArgs(StarTreeNode CurrentNode)
        {
            this.CurrentNode = CurrentNode;
        }

        /// <summary>新选中的节点</summary>
        public StarTreeNode CurrentNode { get; private set; }
    }

    /// <summary>
    /// 节点事件参数（SetIcon）
    /// </summary>
    public class StarTreeNodeEventArgs : EventArgs
    {
        public StarTreeNodeEventArgs(StarTreeNode Node)
        {
            this.Node = Node;
        }

        public StarTreeNode Node { get; private set; }
    }

    /// <summary>
    /// 树：可由平面表（父键、键、文字）生成，图片按 ImageKey 取自 ResourceHelper
    /// </summary>
    public class StarTreeView : TreeView
    {
        public StarTreeView()
        {
            HideSelection = false;
            // 32-bit depth keeps the icons' alpha channel; images are added by key through
            // AddImage.
            ImageList = new ImageList();
            ImageList.ColorDepth = ColorDepth.Depth32Bit;
            Nodes = new StarTreeNodeCollection(base.Nodes);
        }

        /// <summary>根节点</summary>
        public new StarTreeNodeCollection Nodes { get; private set; }

        /// <summary>当前节点</summary>
        public new StarTreeNode SelectedNode
        {
            get { return base.SelectedNode as StarTreeNode; }
            set { base.SelectedNode = value; }
        }

        /// <summary>SetData 生成每个节点后触发，用于设置图标</summary>
        public event EventHandler<StarTreeNodeEventArgs> SetIcon;

        /// <summary>选中节点后触发</summary>
        public new event StarTreeViewSelectedEventHandler AfterSelect;

        /// <summary>
        /// 由平面表生成树：ParentField 为空或找不到父节点的行为根节点
        /// </summary>
        public void SetData(DataTable Table, string ParentField, string KeyField, string TextField)
        {
            BeginUpdate();
            base.Nodes.Clear();
            // Keys are compared as strings produced by ToString on the field values.
            Dictionary<string, StarTreeNode> dic = new Dictionary<string, StarTreeNode>();
            foreach (DataRow row in Table.Rows)
            {
                StarTreeNode node = new StarTreeNode(row[TextField].ToString());
                node.Key = row[KeyField].ToString();
                node.Row = row;
                dic[node.Key] = node;
            }
            // A second pass, so a child row may come before its parent row in the table.
            foreach (DataRow row in Table.Rows)
            {
                StarTreeNode node = dic[row[KeyField].ToString()];
                StarTreeNode parent;
                // A parent key that matches no row's key puts the node at the root; a row that
                // names itself as parent is also made a root.
                if (dic.TryGetValue(row[ParentField].ToString(), out parent) && parent != node) parent.Nodes.Add(node);
                else Nodes.Add(node);
            }
            foreach (StarTreeNode node in dic.Values)
            {
                // Runs after all links are made, so handlers see each node's parent and children,
                // and the ImageKey setter can reach the tree's ImageList.
                if (SetIcon != null) SetIcon(this, new StarTreeNodeEventArgs(node));
            }
            EndUpdate();
        }

        /// <summary>
        /// 对当前节点触发 AfterSelect
        /// </summary>
        public void RaiseAfterSelect()
        {
            if (AfterSelect != null) AfterSelect(this, new StarTreeViewSelectedEventArgs(SelectedNode));
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            // Forwards each native selection change to the typed AfterSelect event.
            RaiseAfterSelect();
        }

        internal void AddImage(string Key)
        {
            // Each key is loaded once; an icon that comes back null is not added.
            if (string.IsNullOrEmpty(Key) || ImageList.Images.ContainsKey(Key)) return;
            System.Drawing.Image image = ResourceHelper.GetIcon(Key);
            if (image != null) ImageList.Images.Add(Key, image);
        }
    }

    /// <summary>
    /// 树节点
    /// </summary>
    public class StarTreeNode : TreeNode
    {
        public StarTreeNode()
        {
            // Wraps base.Nodes so children added through it are real child nodes.
            Nodes = new StarTreeNodeCollection(base.Nodes);
        }

        public StarTreeNode(string Text)
            : this()
        {
            this.Text = Text;
        }

        /// <summary>节点键</summary>
        public string Key { get; set; }

        /// <summary>SetData 时对应的行</summary>
        internal DataRow Row { get; set; }

        /// <summary>子节点</summary>
        public new StarTreeNodeCollection Nodes { get; private set; }

        /// <summary>是否有子节点</summary>
        public bool HasChild { get { return Nodes.Count > 0; } }

        /// <summary>图片键（ResourceHelper.GetIcon）</summary>
        public new string ImageKey
        {
            set
            {
                StarTreeView tree = TreeView as StarTreeView;
                // Before the node is in a StarTreeView the image is not loaded, so ImageKey should
                // be set after the node is added, as SetData's SetIcon timing allows.
                if (tree != null) tree.AddImage(value);
                base.ImageKey = value;
                // The same key is used when selected, so the icon does not change on selection.
                SelectedImageKey = value;
            }
        }

        /// <summary>
        /// 取 SetData 时对应行的列值（空值为 ""）
        /// </summary>
        public string GetString(string Column)
        {
            // Nodes not built by SetData have no row and return ""; an unknown column name throws
            // from DataRow.
            return Row == null || Row.IsNull(Column) ? "" : Row[Column].ToString();
        }
    }

    /// <summary>
    /// 树节点集合
    /// </summary>
    public class StarTreeNodeCollection
    {
        readonly TreeNodeCollection nodes;

        internal StarTreeNodeCollection(TreeNodeCollection Nodes)
        {
            nodes = Nodes;
        }

        /// <summary>
        /// The cast throws InvalidCastException if a plain TreeNode was added to the underlying
        /// collection.
        /// </summary>
        public StarTreeNode this[int Index] { get { return (StarTreeNode)nodes[Index]; } }

        internal int Count { get { return nodes.Count; } }

        public void Add(StarTreeNode Node)
        {
            nodes.Add(Node);
        }
    }
}
