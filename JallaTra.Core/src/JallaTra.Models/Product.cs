using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
	/// <summary>Data model for a ProductList Item</summary>
    /// <remarks>Only used to deserialize the JSON results and probably won't need to interact with this directly</remarks>
	public class ProductList
	{
		public List<UserProduct> incentive_products { get; set; }
	}

	public class ProductData
	{
	    public ProductList results { get; set; }
	}

	/// <summary>
	/// Root of the JSON: products sit at data.results.incentive_products; any missing level comes
	/// back null.
	/// </summary>
	public class ProductObject
	{
		public ProductData data { get; set; }
	}
}
