/*
 * Holds one collection item's init string, component type and id, as read from the native
 * iterator, plus an optional viewport that the caller sets. The viewport fields stay zero and the
 * flag false until SetViewport runs; GetViewport then copies them out and returns true. For
 * example, after SetViewport(0.5, 0.1, 0.2) it yields width 0.5, x 0.1, y 0.2 and true, and before
 * any call it yields zeros and false.
 */
namespace Microsoft.ZenvoVel.Seadragon {
    using System.Runtime.InteropServices;

    public class CollectionItem
    {
        int m_id;
        string m_InitString;
        string m_TypeString;

        bool m_viewportSpecified;
        double m_viewportWidth;
        double m_viewportPosX;
        double m_viewportPosY;


        public CollectionItem(string initString, string typeString, int id)
        {
            m_id = id;

            m_InitString = initString;
            m_TypeString = typeString;
            m_viewportSpecified = false;
            m_viewportWidth = 0;
            m_viewportPosX = 0;
            m_viewportPosY = 0;
        }

        public int Id 
        {
            get 
            {
                return m_id;
            }
        }

        /// <summary>
        /// Returns the init string given at construction.
        /// </summary>
        public string Url 
        {
            get 
            {
                return m_InitString;
            }
        }

        public string ComponentType 
        {
            get 
            {
                return m_TypeString;
            }
        }

        public void SetViewport(double width, double x, double y) {
            m_viewportWidth = width;
            m_viewportPosX = x;
            m_viewportPosY = y;
            m_viewportSpecified = true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetViewport(out double width, out double x, out double y) {
            if (m_viewportSpecified) {
                width = m_viewportWidth;
                x = m_viewportPosX;
                y = m_viewportPosY;
            }
            else {
                width = 0;
                x = 0;
                y = 0;
            }
            return m_viewportSpecified;
        }
    }

}
