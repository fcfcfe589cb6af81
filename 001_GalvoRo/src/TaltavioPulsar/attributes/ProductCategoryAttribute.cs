/*
 * Marks a class with the ProductCategory that PulsarProductFactory uses as its dictionary key.
 */
using QuaraTo;
using System;

namespace GalvoRo.TaltavioPulsar.attributes
{
    public class ProductCategoryAttribute : Attribute
    {
        public ProductCategory Category { get; }

        public ProductCategoryAttribute(ProductCategory productCategory)
        {
            Category = productCategory;
        }
    }
}
