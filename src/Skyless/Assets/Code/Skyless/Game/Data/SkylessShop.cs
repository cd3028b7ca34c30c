/*
 * A Shop subclass that adds no members, so all behaviour comes from Shop.
 */
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class SkylessShop : Shop
    {
    }
}
