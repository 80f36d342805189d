/*
 * Arranges ad items in a containment tree under a fixed root item. An added item goes under the
 * deepest node whose box, grown by 20 % of the item's own size, holds it, and then pulls in any
 * siblings that fit inside it. ToList flattens the tree depth-first without the root, and Find
 * collects every node whose box holds a point. Serialize writes the flattened items to XML, and
 * Deserialize rebuilds the tree by adding them back in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelteRio.Player.Model;
using System.Windows;
using System.Xml.Linq;

namespace WelteRio.Shared
{
    public class SceneManager
    {
        public TreeNode<AdItem> RootNode { get; set; }
        /// <summary>
        /// Reset by Clear and advanced only by GetNextCounter; nothing else here reads it.
        /// </summary>
        private int _counter;

        public SceneManager()
        {
			Clear();
        }

        /// <summary>
        /// Resets the counter and replaces the tree with a single root node titled &lt;root&gt;,
        /// since AddItem makes an item the root when RootNode is null.
        /// </summary>
        public void Clear()
        {
			_counter = 0;
            RootNode = null;
    		// These extreme values form the root's box, which each later item is first tested
    		// against.
    		AdItem ri = new AdItem();
	        ri.X = double.MinValue;
	        ri.Y = double.MinValue;
	        ri.Width = double.MaxValue;
            ri.Height = double.MaxValue;
	        ri.Title = "<root>";
	        ri.ZOrder = 0;
	        AddItem(ri);

        }

        /// <summary>
        /// With a root present, returns the node made for the item, or null when the item's box is
        /// not held by the root's inflated box; without a root the item becomes the root.
        /// </summary>
        public TreeNode<AdItem> AddItem(AdItem item)
        {
            if (this.RootNode != null)
            {
                return AddItem(item, RootNode);
            }

            TreeNode<AdItem> newRoot = new TreeNode<AdItem>();
            newRoot.Data = item;
            newRoot.FirstChild = null;
            newRoot.Next = null;
            newRoot.Prev = null;
            newRoot.Parent = null;
            this.RootNode = newRoot;
            return this.RootNode;
        }

        public List<AdItem> ToList()
        {
	        List<AdItem> result = new List<AdItem>();
	        if (RootNode != null)
	        {
		        ToList(RootNode, result); 
	        }

	        return result;
        }

        private void ToList(TreeNode<AdItem> node, List<AdItem> container)
        {
	        // Each child is added and then its own subtree, so parents come before their
	        // descendants and the root itself is left out.
	        for (TreeNode<AdItem> it = node.FirstChild; it != null; it = it.Next)
	        {
		        AdItem item = it.Data;
		        container.Add(item);
		        ToList(it, container);
	        }
        }

        /// <summary>
        /// Returns null when the item does not fit this node's inflated box; otherwise the first
        /// child in sibling order that accepts it takes it, and only when none does is it added as
        /// a new child here.
        /// </summary>
        private static TreeNode<AdItem> AddItem(AdItem item, TreeNode<AdItem> node)
        {
            TreeNode<AdItem> newNode;
            if (!InflatedContained(item.BBox, node.Data.BBox))
            {
                return null;
            }

	
            for (TreeNode<AdItem> it = node.FirstChild; it != null; it = it.Next)
            {
                newNode = AddItem(item, it);
                if (newNode != null)
                {
                    return newNode;
                }
            }
	
            TreeNode<AdItem> retval = node.AddChild(item);
            // Siblings that now fit inside the new node are moved under it, so a large item added
            // after smaller ones adopts them.
            CheckMoveSiblings(retval, node);
            return retval;
        }

        private static void CheckMoveSiblings(TreeNode<AdItem> node, TreeNode<AdItem> parent)
        {
            // Matches are gathered first and moved afterwards, because moving a node while walking
            // the sibling links would change the chain being walked.
            List<TreeNode<AdItem>> container = new List<TreeNode<AdItem>>();
	
            for (TreeNode<AdItem> it = parent.FirstChild; it != null; it = it.Next )
            {
                if (it != node && InflatedContained(it.Data.BBox, node.Data.BBox))
                {
                    container.Add(it);
                }
            }
	
            foreach (TreeNode<AdItem> it in container)
            {
                it.RemoveSubtree();
                node.AddSubtree(it);
            }

        }

        /// <summary>
        /// Grows the big box by 20 % of the small box's width and height, split evenly on both
        /// sides, then requires both corners of the small box inside it; Rect is a struct, so the
        /// caller's box is unchanged. Example: small (0,0,10,10) against big (1,1,10,10) gives dx =
        /// dy = 2, big becomes (0,0,12,12), which holds (0,0) and (10,10), so it counts as
        /// contained.
        /// </summary>
        private static bool InflatedContained(Rect small, Rect big)
        {
            double dx = 0.2 * small.Width;
            double dy = 0.2 * small.Height;

            big.X -= dx/2;
            big.Width += dx;
            big.Y -= dy/2;
            big.Height += dy;

            return big.Contains(new Point(small.X, small.Y)) &&
                   big.Contains(new Point(small.X + small.Width, small.Y + small.Height));
        }

        /// <summary>
        /// Unlike ToList, the root is tested too; every node is checked with its plain box whether
        /// or not its parent matched, and ancestors are listed before descendants.
        /// </summary>
        public IList<TreeNode<AdItem>> Find(Point p)
        {
	        List<TreeNode<AdItem>> result = new List<TreeNode<AdItem>>();
	        Find(p, RootNode, result);
	        return result;
        }

        public static void Find(Point p, TreeNode<AdItem> node, List<TreeNode<AdItem>> list)
        {
	        if (node.Data.BBox.Contains(p))
	        {
		        list.Add(node);
	        }
	
	        for (TreeNode<AdItem> it = node.FirstChild; it != null; it = it.Next)
	        {
		        Find(p, it, list);
	        }
        }

        /// <summary>
        /// Writes the items depth-first, parents before children; numbers use the current culture,
        /// as the XmlExtensions readers expect.
        /// </summary>
        public void Serialize(XDocument doc)
        {
            XElement scene = new XElement("Scene");
            foreach (AdItem item in ToList())
            {
                // Only these fields are written, and the root is not, since ToList skips it; the R
                // format gives text that parses back to the same double.
                scene.Add(new XElement("Item",
                                       new XAttribute("Title", item.Title),
                                       new XAttribute("ZOrder", item.ZOrder),
                                       new XElement("FilePath", item.FilePath),
                                       new XElement("X", item.X.ToString("R")),
                                       new XElement("Y", item.Y.ToString("R")),
                                       new XElement("Width", item.Width.ToString("R")),
                                       new XElement("Height", item.Height.ToString("R"))));
            }
            doc.Add(scene);
        }

        /// <summary>
        /// Adding the items back in the written order nests them again by their boxes.
        /// </summary>
        public void Deserialize(XDocument doc)
        {
            // Clear restores the root first; items are read as children of the document root,
            // which is the Scene element when Serialize wrote to an empty document, and a missing
            // element or attribute keeps the AdItem default.
            Clear();
            foreach (XElement element in doc.Root.Elements("Item"))
            {
                AdItem item = new AdItem();
                item.Title = element.SafeAttributeValue("Title", item.Title);
                item.ZOrder = element.SafeIntAttributeValue("ZOrder", item.ZOrder);
                item.FilePath = element.SafeReadValue("FilePath", item.FilePath);
                item.X = element.SafeReadValue("X", item.X);
                item.Y = element.SafeReadValue("Y", item.Y);
                item.Width = element.SafeReadValue("Width", item.Width);
                item.Height = element.SafeReadValue("Height", item.Height);
                AddItem(item);
            }
        }

        /// <summary>
        /// Increments before returning, so the first call after Clear returns 1.
        /// </summary>
        public int GetNextCounter()
        {
            _counter++;
            return _counter;
        }
    }
}
