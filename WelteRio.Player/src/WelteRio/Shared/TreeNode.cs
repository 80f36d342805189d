namespace WelteRio.Shared
{
    /// <summary>
    /// A node of a linked tree: children form a doubly linked list starting at FirstChild.
    /// </summary>
    public class TreeNode<T>
    {
        public T Data { get; set; }
        public TreeNode<T> Parent { get; set; }
        public TreeNode<T> FirstChild { get; set; }
        public TreeNode<T> Next { get; set; }
        public TreeNode<T> Prev { get; set; }

        /// <summary>
        /// Appends a new node holding data as the last child and returns it.
        /// </summary>
        public TreeNode<T> AddChild(T data)
        {
            TreeNode<T> child = new TreeNode<T>();
            child.Data = data;
            AddSubtree(child);
            return child;
        }

        /// <summary>
        /// Appends an unlinked node, with its children, as the last child.
        /// </summary>
        public void AddSubtree(TreeNode<T> node)
        {
            node.Parent = this;
            node.Next = null;
            node.Prev = null;
            if (FirstChild == null)
            {
                FirstChild = node;
                return;
            }

            TreeNode<T> last = FirstChild;
            while (last.Next != null)
            {
                last = last.Next;
            }
            last.Next = node;
            node.Prev = last;
        }

        /// <summary>
        /// Unlinks this node, with its children, from its parent and siblings.
        /// </summary>
        public void RemoveSubtree()
        {
            if (Prev != null)
            {
                Prev.Next = Next;
            }
            else if (Parent != null)
            {
                Parent.FirstChild = Next;
            }
            if (Next != null)
            {
                Next.Prev = Prev;
            }
            Parent = null;
            Next = null;
            Prev = null;
        }
    }
}
