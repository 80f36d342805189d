/*
 * Packages the result of an asynchronous collection AddItem for the completion handlers, together
 * with the cancel flag and the user state.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.ComponentModel;
    using global::Seadragon;
    using SdUnknown = System.IntPtr;


    /// <summary>
    /// ItemId is the id the native side reported for the added item.
    /// </summary>
    public class AddItemCompletedEventArgs : AsyncCompletedEventArgs
    {
        int m_ItemId;

        /// <summary>
        /// Any negative r becomes the Error exception built from pUnk. Zero or a positive r leaves
        /// Error null, and itemid is kept either way.
        /// </summary>
        unsafe public AddItemCompletedEventArgs(ISdUnknown * pUnk, int r, int itemid, bool cancelled, object state)
            : base((r < 0) ? NativeMethods.CreateExceptionFromHResult(pUnk, "ICollection::AddItem failed", r) : null, cancelled, state)
        {
            m_ItemId = itemid;
        }

        public virtual int ItemId
        {
            get
            {
                return m_ItemId;
            }
        }
    }
}
