namespace Quaravel
{
	/// <summary>
	/// Product information.
	/// </summary>
	public class Product
	{
		#region Fields
		
		/// <summary>
		/// The product identifier.
		/// </summary>
		private string _productId;
		
		/// <summary>
		/// The product code.
		/// </summary>
		private string _productCode;
		
		/// <summary>
		/// The product description.
		/// </summary>
		private string _description;
		
		/// <summary>
		/// The product name.
		/// </summary>
		private string _name;
		
		/// <summary>
		/// The product image URL.
		/// </summary>
		private string _imageUrl;

		/// <summary>
		/// Whether the product is hidden or not.
		/// </summary>
		private bool _isHidden;
		#endregion
		
		#region Properties

		/// <summary>
		/// Gets the product id.
		/// </summary>
		/// <value>The product id.</value>
		public string ProductId
		{
			// These values are read-only from outside; no setter or constructor is shown.
			get { return this._productId; }
		}
		
		/// <summary>
		/// Gets the product code.
		/// </summary>
		/// <value>The product code.</value>
		public string ProductCode
		{
			get { return this._productCode; }
		}
		
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return this._description; }
		}
		
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return this._name; }
		}
		
		/// <summary>
		/// Gets the image URL.
		/// </summary>
		/// <value>The image URL.</value>
		public string ImageUrl
		{
			get { return this._imageUrl; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is hidden.
		/// </summary>
		/// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
		public bool IsHidden
		{
			get { return this._isHidden; }
		}
		#endregion
		
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			// Uses the property getters, so a null field shows up as empty text in the output.
			return string.Format("[Product: ProductId={0}, ProductCode={1}, IsHidden={2}, Name={3}, Description={4}, ImageUrl={5}]", ProductId, ProductCode, IsHidden, Name, Description, ImageUrl);
		}
	}
}
