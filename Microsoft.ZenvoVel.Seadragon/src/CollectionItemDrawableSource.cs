/*
 * Pairs a Collection with the id of one of its items. Both are fixed at construction, and nothing
 * checks that the id is in the collection.
 */
namespace Microsoft.ZenvoVel.Seadragon {
public class CollectionItemDrawableSource {
    Collection m_Collection;
    int m_Itemid;
    
    public CollectionItemDrawableSource(
        Collection collection,
        int itemid
    ) {
        m_Collection = collection;
        m_Itemid = itemid;
    }
    public virtual Collection DataSource
    {
        get
        {
            return m_Collection;
        }
    }
    public virtual int ItemId
    {
        get
        {
            return m_Itemid;
        }
    }
}
}
