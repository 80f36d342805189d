/*
 * Declares lookup of a property value by name, returned as object.
 */
namespace Microsoft.ZenvoVel.Seadragon {
public interface IPropertySet {
        object GetProperty(string name);
}
}
