/*
 * Registers five consumable gem packs with Unity IAP when Start runs. The store later calls
 * OnInitialized, which keeps the controller; only then can BuyConsumable start a purchase.
 * ProcessPurchase forwards each confirmed purchase to the static OnPurchaseConsumable event. It
 * then reports Complete right away, so the store treats the purchase as finished and does not
 * deliver it again.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store of the crystal shop. The pack buttons call BuyConsumable with a product id; only a
/// purchase that the store confirms raises OnPurchaseConsumable.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The event is static, so listeners subscribe without a reference to this component; with no
    /// subscriber, a confirmed purchase is still completed.
    /// </summary>
    public static event Action<PurchaseEventArgs> OnPurchaseConsumable;

    static readonly string[] consumables = { "gems_pack_small", "gems_pack_middle", "gems_pack_large", "gems_pack_giant", "gems_pack_giant_max" };
    IStoreController controller;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in consumables)
            builder.AddProduct(id, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(string productId)
    {
        // Until OnInitialized arrives, or after OnInitializeFailed, controller is null and a
        // button press only logs.
        if (controller == null)
        {
            Debug.Log("Purchase failed: store not initialized");
            return;
        }
        Product product = controller.products.WithID(productId);
        // An id outside the registered list finds no product and takes the else branch.
        if (product != null && product.availableToPurchase)
            controller.InitiatePurchase(product);
        else
            Debug.Log("Purchase failed: product " + productId + " not available");
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (OnPurchaseConsumable != null)
            OnPurchaseConsumable(args);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase failed: " + product.definition.id + ", " + reason);
    }
}
