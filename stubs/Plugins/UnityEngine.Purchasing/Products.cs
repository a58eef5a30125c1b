// Stand-in for Unity IAP's product types (Product, ProductDefinition, ProductCollection,
// PurchaseEventArgs): a billing service, not rebuilt; products are those the builder added.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        // Host-only (tests): the store-specific id defaults to the id.
        public ProductDefinition(string id, string storeSpecificId = null)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId ?? id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }

        // Host-only (tests).
        public Product(ProductDefinition definition, bool availableToPurchase = true)
        {
            this.definition = definition;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        // Host-only (tests): a test that makes a purchase succeed hands this to ProcessPurchase.
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }
}
