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

        public virtual int ItemId
        {
            get
            {
                return m_ItemId;
            }
        }
    }
}
