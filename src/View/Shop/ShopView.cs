namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// The shop screen under the SceneLayer (ShopController.InitShop).
    /// </summary>
    [RequirePrefab("GUI/Shop/ShopView")]
    public class ShopView : SceneBase
    {
    }
}
