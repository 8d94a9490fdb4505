/*
 * Connects the game's shop to Unity In-App Purchasing. On Awake a single persistent instance
 * registers 25 consumable products and starts asynchronous initialization; each product has a
 * game-side ID and one store-specific ID shared by Google Play and the Apple App Store. The
 * controller and extension provider arrive later in OnInitialized and are held in static fields,
 * and the purchase and restore methods check IsInitialized before using them. A UI passes a
 * ShopID, GetIDFromShopID maps it to the game-side ID, and BuyProductID asks the store to start a
 * purchase. The store then calls ProcessPurchase, which validates the receipt locally; if it is
 * valid, RealProcess grants the matching pack, saves player data and refreshes the store popup.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using CALMENO;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Game-side product IDs. Each is passed to builder.AddProduct and comes back as
    /// product.definition.id in ProcessPurchase, so the exact strings here must match the string
    /// comparisons in RealProcess and the returns in GetIDFromShopID.
    /// </summary>
    private static string kIDOriginalMawangPackage = "originalmawangpackage";
    private static string kIDOriginalAutoPackage = "originalautopackage";
    private static string kIDOriginalMawangCompletePackage = "originalmawangcompletepackage";
    private static string kIDOriginalMawangBoostPackage = "originalmawangboostpackage";
    private static string kIDOriginalMonsterPackage = "originalmonsterpackage";
    private static string kIDOriginalMonsterFullPackage = "originalmonsterfullpackage";
    private static string kIDOriginalRoomPackage = "originalroompackage";
    private static string kIDOriginalDungeonPackage = "originaldungeonpackage";
    private static string kIDOriginalMawangRebecca = "originalmawangrebecca";
    private static string kIDOriginalMawangEmma = "originalmawangemma";
    private static string kIDOriginalMawangTania = "originalmawangtania";
    private static string kIDOriginalMawangFloria = "originalmawangfloria";
    private static string kIDOriginalMawangMeriel = "originalmawangmeriel";
    private static string kIDOriginalInheritMonster = "originalinheritmonster";
    /// <summary>
    /// Second group of game-side IDs, registered, looked up and matched exactly like the group
    /// above.
    /// </summary>
    private static string kIDAwakeMawangFullPack = "awakemawangfullpack";
    private static string kIDAwakeRoomPack = "awakeroompack";
    private static string kIDAwakeEquipmentPack = "awakeequipmentpack";
    private static string kIDAwakeDungeonPack = "awakedungeonpack";
    private static string kIDAwakeRoomContainer = "awakeroomcontainer";
    private static string kIDAwakeSkillPack = "awakeskillpack";
    private static string kIDAwakeMawangPack = "awakemawangpack";
    private static string kIDAwakeMonsterContainer = "awakemonstercontainer";
    private static string kIDKrMWSkinPackage = "krmwskinpackage";
    private static string kIDJpMWSkinPackage = "jpmwskinpackage";
    private static string kIDCnMWSkinPackage = "cnmwskinpackage";

    /// <summary>
    /// Store-specific IDs, each paired with one game-side ID in InitializePurchasing. The same
    /// string is given for both Google Play and the Apple App Store, so each store resolves the
    /// product by that one ID.
    /// </summary>
    private static string kGoogleNonCSOriginalMawangPackage = "dm_ori_mw_package";
    private static string kGoogleNonCSAutoPackage = "dm_ori_auto_package";
    private static string kGoogleNonCSMawangCompletePackage = "dm_ori_mw_complete_package";
    private static string kGoogleNonCSMawangBoostPackage = "dm_mw_boost_package";
    private static string kGoogleNonCSMonsterPackage = "dm_ori_fusion_package";
    private static string kGoogleNonCSMonsterFullPackage = "dm_ori_inherit_monster_package";
    private static string kGoogleNonCSRoomPackage = "dm_ori_specialroom_package";
    private static string kGoogleNonCSDungeonPackage = "dm_ori_dungeon_package";
    private static string kGoogleNonCSMawangRebecca = "dm_ori_mw_rebecca";
    private static string kGoogleNonCSMawangEmma = "dm_ori_mw_emma";
    private static string kGoogleNonCSMawangTania = "dm_ori_mw_tania";
    private static string kGoogleNonCSMawangFloria = "dm_ori_mw_floria";
    private static string kGoogleNonCSMawangMeriel = "dm_ori_mw_meriel";
    private static string kGoogleNonCSInheritMonster = "dm_ori_inherit_monster";
    private static string kGoogleNonCSAwkMawangFullPackage = "dm_awk_mw_full_pack";
    private static string kGoogleNonCSAwkRoomPackage = "dm_awk_room_pack";
    private static string kGoogleNonCSAwkEquipmentPackage = "dm_awk_equip_pack";
    private static string kGoogleNonCSAwkDungeonPackage = "dm_awk_dungeon_pack";
    private static string kGoogleNonCSAwkRoomContainer = "dm_awk_room_container";
    private static string kGoogleNonCSAwkSkillPackage = "dm_awk_skill_pack";
    private static string kGoogleNonCSAwkMawangPackage = "dm_awk_mw_pack";
    private static string kGoogleNonCSAwkMonsterContainer = "dm_awk_mon_container";
    private static string kGoogleNonCSKrMWSkinPackage = "dm_kr_mwskin_pack";
    private static string kGoogleNonCSJpMWSkinPackage = "dm_jp_mw_skin_pack";
    private static string kGoogleNonCSCnMWSkinPackage = "dm_cn_mw_skin_pack";

    /// <summary>
    /// The live instance, claimed in Awake. Because its GameObject is kept across scene loads,
    /// later copies find this set and destroy themselves.
    /// </summary>
    public static Purchaser single;

    /// <summary>
    /// Static, so the initialized store outlives any particular Purchaser instance. It stays null
    /// until OnInitialized runs, and TryInitialize and IsInitialized both test it.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private static Action<bool> are = null;

    /// <summary>
    /// Keeps exactly one listener. The first instance claims single, persists across scenes and
    /// starts initialization. Any later instance destroys its own GameObject and returns before
    /// touching the shared static state.
    /// </summary>
    private void Awake()
    {
        if (single != null)
        {
            // Unity finishes the destroy at the end of the frame, so the return below is what
            // stops this duplicate from overwriting single or starting a second initialization.
            Destroy(gameObject);
            return;
        }

        single = this;
        // Keeps this listener alive across scene changes, because UnityPurchasing.Initialize
        // registers this instance to receive every later store callback.
        DontDestroyOnLoad(gameObject);

        // Initialization is asynchronous, so products are not usable when Awake returns. Until
        // OnInitialized runs, BuyProductID and RestorePurchases only log a failure and
        // GetProductPrice returns its fallback text.
        TryInitialize();
    }

    /// <summary>
    /// Public way to retry after a failed initialization. Once a controller has been received,
    /// repeat calls do nothing. A call made while an earlier initialization is still pending finds
    /// the controller still null and starts another one.
    /// </summary>
    public void TryInitialize()
    {
        if (m_StoreController == null)
        {
            // If we haven't set up the Unity Purchasing reference
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Builds the product catalog and hands it to UnityPurchasing.Initialize. The result arrives
    /// later in OnInitialized or OnInitializeFailed, not on return. Every product is Consumable, so
    /// the store lets the same product be bought again, and the checks in RealProcess decide
    /// whether a repeat purchase grants anything.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each AddProduct call pairs one game-side ID with a store-specific ID per named store.
        // The IDs collection maps a store name to its ID, and here both stores receive the same
        // string.
        builder.AddProduct(kIDOriginalMawangPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSOriginalMawangPackage, GooglePlay.Name },
            { kGoogleNonCSOriginalMawangPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalAutoPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAutoPackage, GooglePlay.Name },
            { kGoogleNonCSAutoPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangCompletePackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangCompletePackage, GooglePlay.Name },
            { kGoogleNonCSMawangCompletePackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangBoostPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangBoostPackage, GooglePlay.Name },
            { kGoogleNonCSMawangBoostPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMonsterPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMonsterPackage, GooglePlay.Name },
            { kGoogleNonCSMonsterPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMonsterFullPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMonsterFullPackage, GooglePlay.Name },
            { kGoogleNonCSMonsterFullPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalRoomPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSRoomPackage, GooglePlay.Name },
            { kGoogleNonCSRoomPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalDungeonPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSDungeonPackage, GooglePlay.Name },
            { kGoogleNonCSDungeonPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangRebecca, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangRebecca, GooglePlay.Name },
            { kGoogleNonCSMawangRebecca, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangEmma, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangEmma, GooglePlay.Name },
            { kGoogleNonCSMawangEmma, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangTania, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangTania, GooglePlay.Name },
            { kGoogleNonCSMawangTania, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangFloria, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangFloria, GooglePlay.Name },
            { kGoogleNonCSMawangFloria, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalMawangMeriel, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSMawangMeriel, GooglePlay.Name },
            { kGoogleNonCSMawangMeriel, AppleAppStore.Name }
        });
        builder.AddProduct(kIDOriginalInheritMonster, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSInheritMonster, GooglePlay.Name },
            { kGoogleNonCSInheritMonster, AppleAppStore.Name }
        });
        // Products are found later by ID, not by position, so the order of these registrations has
        // no effect on lookup or on RealProcess.
        builder.AddProduct(kIDAwakeMawangFullPack, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkMawangFullPackage, GooglePlay.Name },
            { kGoogleNonCSAwkMawangFullPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeRoomPack, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkRoomPackage, GooglePlay.Name },
            { kGoogleNonCSAwkRoomPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeEquipmentPack, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkEquipmentPackage, GooglePlay.Name },
            { kGoogleNonCSAwkEquipmentPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeDungeonPack, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkDungeonPackage, GooglePlay.Name },
            { kGoogleNonCSAwkDungeonPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeRoomContainer, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkRoomContainer, GooglePlay.Name },
            { kGoogleNonCSAwkRoomContainer, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeSkillPack, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkSkillPackage, GooglePlay.Name },
            { kGoogleNonCSAwkSkillPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeMawangPack, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkMawangPackage, GooglePlay.Name },
            { kGoogleNonCSAwkMawangPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDAwakeMonsterContainer, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSAwkMonsterContainer, GooglePlay.Name },
            { kGoogleNonCSAwkMonsterContainer, AppleAppStore.Name }
        });
        // Each of the three skin variants has its own game-side and store ID, so each is a
        // separate product in both stores.
        builder.AddProduct(kIDKrMWSkinPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSKrMWSkinPackage, GooglePlay.Name },
            { kGoogleNonCSKrMWSkinPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDJpMWSkinPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSJpMWSkinPackage, GooglePlay.Name },
            { kGoogleNonCSJpMWSkinPackage, AppleAppStore.Name }
        });
        builder.AddProduct(kIDCnMWSkinPackage, ProductType.Consumable, new IDs
        {
            { kGoogleNonCSCnMWSkinPackage, GooglePlay.Name },
            { kGoogleNonCSCnMWSkinPackage, AppleAppStore.Name }
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// OnInitialized sets both references together, so they become non-null at the same moment.
    /// After OnInitializeFailed both stay null and this keeps returning false.
    /// </summary>
    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Entry point for shop UI: it translates the enum and starts the purchase. A ShopID without a
    /// case in GetIDFromShopID yields string.Empty, which matches none of the registered IDs, so
    /// BuyProductID only logs its not-found message.
    /// </summary>
    public void BuyProductByShopID(ShopID eID)
    {
        BuyProductID(GetIDFromShopID(eID));
    }

    /// <summary>
    /// Maps each shop enum value to the game-side ID registered in InitializePurchasing. For
    /// example, ShopID.eAwkEquipPack gives awakeequipmentpack, which RealProcess turns back into
    /// ShopID.eAwkEquipPack and ValueKey.eAwkEquipPack. This switch and the branch chain in
    /// RealProcess must be changed together.
    /// </summary>
    public string GetIDFromShopID(ShopID eID)
    {
        switch (eID)
        {
            // The original-group cases come first. Note that eOriMawangFullPack returns the
            // "complete" package ID, not a constant with FullPack in its name.
            case ShopID.eOriMawangPack:
                return kIDOriginalMawangPackage;
            case ShopID.eOriAutoPack:
                return kIDOriginalAutoPackage;
            case ShopID.eOriMawangFullPack:
                return kIDOriginalMawangCompletePackage;
            case ShopID.eOriBoostPack:
                return kIDOriginalMawangBoostPackage;
            case ShopID.eOriMonsterPack:
                return kIDOriginalMonsterPackage;
            case ShopID.eOriMonsterFullPack:
                return kIDOriginalMonsterFullPackage;
            case ShopID.eOriRoomPack:
                return kIDOriginalRoomPackage;
            case ShopID.eOriDungeonPack:
                return kIDOriginalDungeonPackage;
            case ShopID.eOriRebecca:
                return kIDOriginalMawangRebecca;
            case ShopID.eOriEmma:
                return kIDOriginalMawangEmma;
            case ShopID.eOriTania:
                return kIDOriginalMawangTania;
            case ShopID.eOriFloria:
                return kIDOriginalMawangFloria;
            case ShopID.eOriMeriel:
                return kIDOriginalMawangMeriel;
            case ShopID.eOriInheritMonster:
                return kIDOriginalInheritMonster;
            // Case order in a switch does not affect matching, so listing eAwkMawangPack before
            // eAwkMawangFullPack here does not matter.
            case ShopID.eAwkMawangPack:
                return kIDAwakeMawangPack;
            case ShopID.eAwkMawangFullPack:
                return kIDAwakeMawangFullPack;
            case ShopID.eAwkEquipPack:
                return kIDAwakeEquipmentPack;
            case ShopID.eAwkSkillPack:
                return kIDAwakeSkillPack;
            case ShopID.eAwkRoomPack:
                return kIDAwakeRoomPack;
            case ShopID.eAwkDungeonPack:
                return kIDAwakeDungeonPack;
            case ShopID.eAwkMonContainer:
                return kIDAwakeMonsterContainer;
            case ShopID.eAwkRoomContainer:
                return kIDAwakeRoomContainer;
            case ShopID.eKrMWSkinPack:
                return kIDKrMWSkinPackage;
            case ShopID.eJpMWSkinPack:
                return kIDJpMWSkinPackage;
            case ShopID.eCnMWSkinPack:
                return kIDCnMWSkinPackage;
        }

        // Reached for any ShopID without a case above. Callers receive string.Empty rather than an
        // exception.
        return string.Empty;
    }

    /// <summary>
    /// Requests an asynchronous store purchase for a game-side ID. Reaching InitiatePurchase only
    /// means the store dialog was requested; the outcome comes later through ProcessPurchase or
    /// OnPurchaseFailed. Every failure path here only logs, so the caller has no return value or
    /// exception to react to.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If the stores throw an unexpected exception, use try..catch to protect my logic here.
        try
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    // product.definition.id is the game-side ID, not the store-specific one, so
                    // this log shows the same string the caller passed in.
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    
                    // Returns immediately. Nothing is granted here; granting waits for the
                    // ProcessPurchase callback.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    // Covers both an ID with no registered product and a product that the current
                    // store reported as not available to purchase.
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                // Hit when a shop button is pressed before OnInitialized has run or after
                // initialization failed. TryInitialize can be called to start again.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Any exception from the lookup or from the purchase call is logged and swallowed
            // here, so it never reaches the shop UI that made the call.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Returns the store's localized price string for display. Before initialization it returns the
    /// literal text Error instead, so UI that shows this value will display that word until the
    /// store is ready.
    /// </summary>
    public string GetProductPrice(ShopID eID)
    {
        if (IsInitialized())
        {
            // The price comes from product metadata that the store supplied during initialization,
            // so it carries the store's own currency and formatting rather than a value kept in
            // this code.
            return m_StoreController.products.WithID(GetIDFromShopID(eID)).metadata.localizedPriceString;
        }

        return "Error";
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting for Purchasing to initialize, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Stops before reaching the extension provider, which is still null until
            // initialization succeeds.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. 
            // Expect a confirmation response in the Action<bool> below, 
            // and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs. The static references stay null, so IsInitialized stays false and a later
    /// TryInitialize call can start over.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Store callback for each completed transaction, including ones redelivered or restored.
    /// CrossPlatformValidator checks the receipt against the Google Play and Apple tangle data and
    /// the app identifier. The reward is granted through RealProcess only when Validate does not
    /// throw IAPSecurityException. The method returns Complete in every case, including an invalid
    /// receipt, so the store treats the transaction as finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Starts true and is cleared only by the IAPSecurityException handler. Exception types not
        // caught below leave the method before any reward or return value.
        bool validPurchase = true;

        // Local Receipt 정보를 사용하기 위한 Validator
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        // Validate throws IAPSecurityException for a receipt it cannot verify. For Apple the
        // result can list several products, for Google Play a single one.
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            // These fields are only logged. The grant below uses
            // args.purchasedProduct.definition.id, not any product ID read from the receipt.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            // Nothing is granted or saved for this transaction, yet it is still returned as
            // Complete below.
            Debug.Log("Invalid receipt, not unlocking content");
            // Suppresses the grant below while still letting the method reach its Complete return.
            validPurchase = false;
        }


        // RealProcess receives the game-side ID from the product definition, the same string
        // passed to AddProduct, not the store-specific ID.
        if (validPurchase == true)
        {
            // 실제 보상
            RealProcess(args.purchasedProduct.definition.id);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Grants one pack per recognized game-side ID. Each branch runs the same steps: log; return
    /// early if GC.CheckShopPurchase reports that ShopID; call GC.BuyRebirthStore with the matching
    /// ValueKey and 1; for each entry in the pack's listDetail whose nMax exceeds GC's total buy
    /// count, call GC.UnlockRebirthStoreItem; call GC.AddShopPurchase; show a message. Only
    /// branches that reach their end fall through to the save and popup refresh.
    /// </summary>
    protected void RealProcess(string strID)
    {
        // Assigned in every recognized branch before it is read. The unrecognized branch returns
        // without reading either variable.
        ValueKey eKey;
        // Holds the pack definition from BData for eKey. Its listDetail drives the unlock loop and
        // its strName fills the message.
        RebirthStorePackData pkData;

        // Comparison is ordinal and case-sensitive, so the ID must match the constant exactly. For
        // example, OriginalMawangPackage with capitals falls through to the unrecognized branch.
        if (string.Equals(strID, kIDOriginalMawangPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // When this check returns true, the branch logs and returns. The grant steps, the save
            // and the popup refresh are skipped, and ProcessPurchase still returns Complete
            // afterwards.
            if (GC.CheckShopPurchase(ShopID.eOriMawangPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriMawangPack;
            // Runs before the detail loop, so every GC.GetRebirthStoreTotalBuyCnt read in the loop
            // happens after this call.
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            // With an empty listDetail no unlock calls are made, but AddShopPurchase and the
            // message below still run.
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                // Skips a detail whose nMax is at or below GC's total buy count for it. For
                // example, nMax 3 with a count of 3 is skipped, while nMax 3 with a count of 2
                // reaches the unlock call.
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                // The unlock is passed both the pack key and the detail entry.
                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            // Called only after the BuyRebirthStore call and the unlock loop have run for this
            // pack.
            GC.AddShopPurchase(ShopID.eOriMawangPack);
            // String.Replace substitutes every [V1] occurrence, so a template that uses the
            // placeholder twice shows the pack name twice.
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalAutoPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // Same steps as the first branch. Only the ShopID and the ValueKey differ, and they
            // share a name with the case in GetIDFromShopID that returns this ID.
            if (GC.CheckShopPurchase(ShopID.eOriAutoPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriAutoPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriAutoPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangCompletePackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // The complete-package ID pairs with the FullPack names here, eOriMawangFullPack for
            // both the ShopID and the ValueKey, matching GetIDFromShopID.
            if (GC.CheckShopPurchase(ShopID.eOriMawangFullPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriMawangFullPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriMawangFullPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangBoostPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // The boost package ID pairs with eOriBoostPack in this branch and in GetIDFromShopID.
            // A change to either enum name must be made in both places.
            if (GC.CheckShopPurchase(ShopID.eOriBoostPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriBoostPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriBoostPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMonsterPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriMonsterPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriMonsterPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriMonsterPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMonsterFullPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriMonsterFullPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriMonsterFullPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                // Uses the same threshold test as every other branch: an entry is unlocked only
                // while GC's total buy count is below nMax.
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriMonsterFullPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalRoomPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriRoomPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriRoomPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriRoomPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalDungeonPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriDungeonPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriDungeonPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriDungeonPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangRebecca, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // From here through the Meriel branch, each single-character product runs the same
            // steps with its own ShopID and ValueKey.
            if (GC.CheckShopPurchase(ShopID.eOriRebecca) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriRebecca;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriRebecca);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangEmma, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriEmma) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriEmma;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriEmma);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangTania, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriTania) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriTania;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriTania);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangFloria, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriFloria) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriFloria;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriFloria);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalMawangMeriel, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eOriMeriel) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriMeriel;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriMeriel);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDOriginalInheritMonster, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // The inherit-monster product uses eOriInheritMonster for both the ShopID and the
            // ValueKey, the same pairing GetIDFromShopID uses.
            if (GC.CheckShopPurchase(ShopID.eOriInheritMonster) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eOriInheritMonster;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eOriInheritMonster);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if ( string.Equals(strID, kIDAwakeMawangFullPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // Awake-group branches start here. Their order differs from the case order in
            // GetIDFromShopID, which does not matter because each branch compares a full ID.
            if (GC.CheckShopPurchase(ShopID.eAwkMawangFullPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkMawangFullPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkMawangFullPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if ( string.Equals(strID, kIDAwakeRoomPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eAwkRoomPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkRoomPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkRoomPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDAwakeEquipmentPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eAwkEquipPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkEquipPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                // As in every branch, an entry already at or above its nMax limit is left out
                // while the rest of the pack is still granted.
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkEquipPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDAwakeDungeonPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eAwkDungeonPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkDungeonPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkDungeonPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDAwakeRoomContainer, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eAwkRoomContainer) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkRoomContainer;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkRoomContainer);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDAwakeSkillPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eAwkSkillPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkSkillPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkSkillPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDAwakeMawangPack, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // The awake Mawang pack and the awake Mawang full pack are separate products with
            // separate ShopID checks, so each one's early return tests only its own ShopID.
            if (GC.CheckShopPurchase(ShopID.eAwkMawangPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkMawangPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkMawangPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDAwakeMonsterContainer, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // eAwkMonContainer is the enum name used for the monster-container ID both here and in
            // GetIDFromShopID.
            if (GC.CheckShopPurchase(ShopID.eAwkMonContainer) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eAwkMonContainer;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eAwkMonContainer);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDKrMWSkinPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            // Each skin variant checks and records only its own ShopID and grants only its own
            // ValueKey's pack.
            if (GC.CheckShopPurchase(ShopID.eKrMWSkinPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eKrMWSkinPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eKrMWSkinPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDJpMWSkinPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eJpMWSkinPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eJpMWSkinPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eJpMWSkinPack);
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else if (string.Equals(strID, kIDCnMWSkinPackage, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", strID));

            if (GC.CheckShopPurchase(ShopID.eCnMWSkinPack) == true)
            {
                Debug.Log("Already Have" + strID);
                return;
            }

            eKey = ValueKey.eCnMWSkinPack;
            GC.BuyRebirthStore(eKey, 1);

            pkData = BData.GetRebirthStorePackData(eKey);
            for (int i = 0; i < pkData.listDetail.Count; ++i)
            {
                if (BData.GetRebirthStore(pkData.listDetail[i]).nMax <= GC.GetRebirthStoreTotalBuyCnt(pkData.listDetail[i]))
                    continue;

                GC.UnlockRebirthStoreItem(eKey, pkData.listDetail[i]);
            }

            GC.AddShopPurchase(ShopID.eCnMWSkinPack);
            // This is the last recognized branch. Like the others, it falls through to the save
            // below once its message is shown.
            UIMgr.SetMsg(BData.GetStrings("UI0272").Replace("[V1]", pkData.strName));
        }
        else
        {
            // Any ID not listed above, including an empty string, is logged here. Nothing is
            // granted, saved or refreshed, and ProcessPurchase still returns Complete.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", strID));
            return;
        }

        // Reached only after a recognized branch has run all its grant steps. This single save
        // covers whichever branch ran.
        SaveManager.PlayerDataSave();

        // The popup may not be open. When it is, its bPurchased flag is set before RefreshList, so
        // the refresh runs with the flag already true.
        if (PopupRebirthStore.single != null)
        {
            PopupRebirthStore.single.bPurchased = true;
            PopupRebirthStore.single.RefreshList();
        }
    }

    /// <summary>
    /// Only logs the store-specific ID and the reason. No game state changes, so a failed or
    /// cancelled purchase grants nothing and saves nothing.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
