/*
 * Walks a native collection's items through a native iterator and makes a CollectionItem for each
 * step. The constructor gets the iterator from ICollection::GetIterator and throws an exception
 * built from the result code if that fails. MoveNext then pulls one item per call until Next
 * returns nonzero. Current throws until the first successful MoveNext and again after Reset, and
 * Reset throws once Invalidate has been called. Dispose releases the iterator and clears the
 * pointer, so a second Dispose does nothing.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;


    public partial class CollectionEnumerator : System.Collections.IEnumerator, IDisposable
	{
        bool m_Valid = false;
        CollectionItem m_Current;

        unsafe global::Seadragon.ICollectionItemIterator * m_Iterator;

        /// <summary>
        /// Takes a native iterator over the collection's items as they are now.
        /// </summary>
        unsafe public CollectionEnumerator(global::Seadragon.ICollection * collection) {
            global::Seadragon.ICollectionItemIterator * iterator = null;
            int r = collection->GetIterator(&iterator);
            if (r < 0) {
                throw NativeMethods.CreateExceptionFromHResult((ISdUnknown *)collection, "ICollection::GetIterator failed", r);
            }
            m_Iterator = iterator;
            // m_Valid starts true, and only Invalidate sets it false.
            m_Valid = true;
        }
        
        void ReleaseManagedResources() {
            ReleaseUnmanagedResources();
        }

        unsafe void ReleaseUnmanagedResources() {
            if (m_Iterator != null) {
                ((ISdUnknown *)m_Iterator)->Release();
                m_Iterator = null;
            }
        }

        unsafe public virtual bool MoveNext() {
            string initString;
            string componentType;
            int id;
            // Any nonzero result, including a positive one, ends the walk, and m_Current keeps the
            // last item.
            if (m_Iterator->Next(out initString, out componentType, out id) != 0) {
                return false;
            }
            m_Current = new CollectionItem(initString, componentType, id);
            return true;
        }

        public void Invalidate() {
            m_Valid = false;
        }

        public virtual Object Current
        {
            get
            {
                if(null == m_Current) {
                    throw new InvalidOperationException(
                        "The enumerator has been reset. Still positioned before first element. Call MoveNext first."
                        );
                }
                return m_Current;
            }
        }

        public virtual void Reset()
        {
            if(!m_Valid)
                throw new InvalidOperationException("The collection has changed and this call is no longer valid.");
            m_Current = null;
        }

        /// <summary>
        /// Both branches release the iterator, so the flag makes no difference here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {	
	        if(disposing) {		
                ReleaseManagedResources();
	        }
	        else {
                ReleaseUnmanagedResources();
	        }
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    } 
}
