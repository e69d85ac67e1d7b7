/*
 * Loads the player's inventory and the catalogue of inventory items through the economy requests
 * and passes results to an IDelegate stored at construction. GetInventory hands on the raw
 * response, with separate callbacks for network and cached results. GetInventoryItems asks for
 * item hits plus group, category and rarity helper objects and unpacks all four into lists. Both
 * requests are tagged with the group from GetRequestGroup. Failures are logged under the inventory
 * category and reported without the error table.
 */
using Core.Debugging;
using Core.Utils;
using KangaObjects;
using System;
using System.Collections;
using System.Collections.Generic;

namespace KangaServer
{
    public class InventoryServer : BaseServer
    {
        /// <summary>
        /// Set once in the constructor and used by every callback without a null check.
        /// </summary>
        private InventoryServer.IDelegate m_delegate;

        /// <summary>
        /// Passed to the base through an as cast, so a delegate that is not a RequestBaseBehaviour
        /// gives the base null.
        /// </summary>
        public InventoryServer(InventoryServer.IDelegate myDelegate) : base(myDelegate as RequestBaseBehaviour)
        {
            m_delegate = myDelegate;
        }

        public void GetInventory(int cacheTime = 0)
        {
            KangaRequests.BaseOptions options = new KangaRequests.BaseOptions();
            options.requestGroupId = GetRequestGroup();
            options.cacheTimeOut = cacheTime;
            KangaRequests.Economy.
                GetInventory(options,
                new Action<Hashtable>(InventoryFailCallback),
                new Action<Evrario.ResponseObjectHandler>(InventorySuccessCallback),
                new Action<Evrario.ResponseObjectHandler>(InventoryCacheSuccessCallback));
        }

        public void GetInventoryItems(int cacheTime = 0)
        {
            // Items are the hits, with includeInServerResponse set to false; the helper criteria
            // below leave that field unset.
            Evrario.CacheSearchCriteria itemsSearchCriteria = new Evrario.CacheSearchCriteria();
            itemsSearchCriteria.type = typeof(KangaObjects.InventoryItem);
            itemsSearchCriteria.includeInServerResponse = false;

            // These three types come back as helper objects, which the success callback reads with
            // GetHelperObjects.
            Evrario.CacheSearchCriteria[] additionalObjectCacheSearchCriteria = new Evrario.CacheSearchCriteria[]
            {
                new Evrario.CacheSearchCriteria() { type = typeof(KangaObjects.InventoryGroup) },
                new Evrario.CacheSearchCriteria() { type = typeof(KangaObjects.InventoryCategory) },
                new Evrario.CacheSearchCriteria() { type = typeof(KangaObjects.ItemRarity) }
            };

            KangaRequests.BaseOptions options = new KangaRequests.BaseOptions();
            options.cacheTimeOut = 0;
            options.requestGroupId = GetRequestGroup();
            // This later assignment is the one in force, so the caller's cacheTime decides the
            // timeout.
            options.cacheTimeOut = cacheTime;
            // One method serves as both the success and the cache callback, so cached and fresh
            // item lists reach the delegate the same way.
            KangaRequests.Economy.
                GetInventoryItems(options,
                itemsSearchCriteria,
                additionalObjectCacheSearchCriteria,
                new Action<Hashtable>(InventoryItemsFailCallback),
                new Action<Evrario.ResponseObjectHandler>(InventoryItemsSuccessCallback),
                new Action<Evrario.ResponseObjectHandler>(InventoryItemsSuccessCallback));
        }

        void InventoryCacheSuccessCallback(Evrario.ResponseObjectHandler objHandler)
        {
            m_delegate.InventoryCacheSuccess(objHandler);
        }

        void InventorySuccessCallback(Evrario.ResponseObjectHandler objHandler)
        {
            m_delegate.InventorySuccess(objHandler);
        }

        void InventoryFailCallback(Hashtable errorTable)
        {
            Debugger.Log("InventoryFailCallback", Debugger.Severity.MESSAGE, Debugger.Categories.INVENTORY);
            m_delegate.FailedInventory();
        }

        void InventoryItemsSuccessCallback(Evrario.ResponseObjectHandler objHandler)
        {
            List<InventoryItem> inventoryItems = new List<InventoryItem>();
            {
                int numHits = objHandler.GetNumHits();
                // Hits are read by index in order, so the list keeps the response's order; zero
                // hits give an empty list.
                for (int i = 0; i < numHits; i++)
                {
                    InventoryItem inventoryItem = objHandler.GetHitFromIndex<InventoryItem>(i);
                    inventoryItems.Add(inventoryItem);
                }
            }

            List<InventoryGroup> inventoryGroups = objHandler.GetHelperObjects<InventoryGroup>();
            List<InventoryCategory> inventoryCategories = objHandler.GetHelperObjects<InventoryCategory>();
            List<ItemRarity> itemRarities = objHandler.GetHelperObjects<ItemRarity>();

            // All four lists go to the delegate in one call, so items arrive together with the
            // group, category and rarity data from the same response.
            m_delegate.SetInventoryItems(inventoryItems, inventoryGroups, inventoryCategories, itemRarities);
        }

        void InventoryItemsFailCallback(Hashtable errorTable)
        {
            Debugger.Log("InventoryItemsFailCallback", Debugger.Severity.MESSAGE, Debugger.Categories.INVENTORY);
            m_delegate.FailedInventoryItems();
        }

        //IDelegate
        public interface IDelegate
        {
            void InventorySuccess(Evrario.ResponseObjectHandler responseObjectHandler);
            void InventoryCacheSuccess(Evrario.ResponseObjectHandler responseObjectHandler);
            void FailedInventory();
            void SetInventoryItems(List<InventoryItem> inventoryitems,
                List<InventoryGroup> inventoryGroups,
                List<InventoryCategory> inventoryCategories,
                List<ItemRarity> itemRarities);
            void FailedInventoryItems();
        }
    }
}
