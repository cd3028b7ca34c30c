/*
 * Five port index entries that correspond to the PortIndexOpened flags: area, bazaar, shop,
 * shipyard and bank.
 */
namespace Skyless.Assets.Code.Skyless.UI.Enums
{
    public enum PortIndexItemType
    {
        Area,
        Bazaar,
        Shop,
        Shipyard,
        Bank
    }
}
