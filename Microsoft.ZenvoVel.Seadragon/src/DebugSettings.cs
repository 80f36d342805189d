/*
 * Creates the native debug-settings component by name and queries IDebugSettings from it. If the
 * query gives null, the base is disposed, releasing the created reference, before the exception
 * leaves.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System.Runtime.InteropServices;
    using global::Seadragon;

	public class DebugSettings : DebugSettingsBase
    {
		unsafe public DebugSettings() : base("DebugSettings") {
			bool succeeded = false;
			try
			{
				m_Interface.op_Assign(NativeMethods.GetDebugSettingsFromUnknown(m_pUnk));
                if(m_Interface.op_Equality(null)) {
                    throw new COMException(
                        "QueryInterface for IDebugSettings failed on the System component", 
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
