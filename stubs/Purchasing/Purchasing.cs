// Stand-in for Unity IAP (UnityEngine.Purchasing): the product data the game keeps and reads for a purchase.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string isoCurrencyCode { get; }
		public decimal localizedPrice { get; }

		public ProductMetadata(string isoCurrencyCode, decimal localizedPrice)
		{
			this.isoCurrencyCode = isoCurrencyCode;
			this.localizedPrice = localizedPrice;
		}
	}

	public class Product
	{
		public ProductMetadata metadata { get; }
		public string receipt { get; }

		public Product(ProductMetadata metadata, string receipt)
		{
			this.metadata = metadata;
			this.receipt = receipt;
		}
	}
}
