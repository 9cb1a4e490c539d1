/*
 * Mutable pair of a vendor id and a product id, both set by the constructor.
 */
namespace Zenvatix.Matter.Core.Commissioning.DeviceInformation
{
    public class Product
    {
        public ushort VendorId { get; set; }

        public ushort ProductId { get; set; }

        public Product(ushort vendorId, ushort productId)
        {
            VendorId = vendorId;
            ProductId = productId;
        }
    }
}
