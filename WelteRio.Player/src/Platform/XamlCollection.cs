/*
 * A List<T> that also implements the untyped IList explicitly, mapping each call onto the generic
 * list with a cast to T, so code holding it as an untyped IList can add and edit items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace WelteRio.Player.Platform
{
    public class XamlCollection<T> : List<T>, IList where T : class
    {
        /// <summary>
        /// Public and virtual; returns the new item's index, the last position, and a value that is
        /// not a T throws InvalidCastException.
        /// </summary>
        public virtual int Add(object value)
        {
            base.Add((T)value);
            return Count - 1;
        }

        bool IList.Contains(object value)
        {
            // Contains, IndexOf and Remove cast too, so a value of another type throws rather than
            // reporting no match.
            return base.Contains((T)value);
        }

        void IList.Clear()
        {
            Clear();
        }

        int IList.IndexOf(object value)
        {
            return base.IndexOf((T)value);
        }

        void IList.Insert(int index, object value)
        {
            base.Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            base.Remove((T)value);
        }

        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }
    }
}
