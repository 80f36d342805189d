/*
 * Wraps a native collection-properties component. When it wraps an existing object, the base
 * constructor does the query. When it creates a new one by name, it queries ICollectionProperties
 * here. If that query gives null, the base is disposed, which releases the created reference
 * before the exception leaves.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System;
    using System.Runtime.InteropServices;
    using global::Seadragon;

	public class CollectionProperties : CollectionPropertiesBase
    {
		public CollectionProperties(IntPtr native) : base(native) {
		}

		unsafe public CollectionProperties() : base("CollectionProperties") {
			bool succeeded = false;
			try
			{
				m_Interface.op_Assign(NativeMethods.GetCollectionPropertiesFromUnknown(m_pUnk));
                if(m_Interface.op_Equality(null)) {
                    throw new COMException(
                        "QueryInterface for ICollectionProperties failed on the CollectionProperties component", 
                        -2147467262
                        );
                }
                succeeded = true;
			}
			finally
			{
				if (!succeeded)
				{
					base.Dispose(true);
				}
			}
		}
	}

}
