namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;


    public partial class CollectionEnumerator : System.Collections.IEnumerator, IDisposable
	{
        /// <summary>
        /// Becomes false through Invalidate, and Reset then throws.
        /// </summary>
        bool m_Valid = false;
        CollectionItem m_Current;

        unsafe global::Seadragon.ICollectionItemIterator * m_Iterator;
        
        void ReleaseManagedResources() {
            ReleaseUnmanagedResources();
        }

        public void Invalidate() {
            m_Valid = false;
        }

        public virtual Object Current
        {
            get
            {
                // m_Current is null both before the first MoveNext and after Reset.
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
            // After Invalidate, Reset refuses to run, because the native iterator no longer
            // matches the collection.
            if(!m_Valid)
                throw new InvalidOperationException("The collection has changed and this call is no longer valid.");
            m_Current = null;
        }

        /// <summary>
        /// Both paths end up releasing the native iterator. The explicit path goes through
        /// ReleaseManagedResources.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool a) {	
	        if(a) {		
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
