// Stands in for Hive.InAppPurchases.InAppEventArgs: the store's answer, its result and the products it names (plain stand-in, billing).
using System;

namespace Hive.InAppPurchases
{
	public class InAppEventArgs : EventArgs
	{
		private readonly InAppResultCodes _resultCode;

		public InAppEventArgs(InAppResultCodes resultCode, InAppProduct[] products = null)
		{
			_resultCode = resultCode;
			Products = products;
		}

		public bool Succeeded { get { return _resultCode == InAppResultCodes.OK; } }

		public InAppProduct[] Products { get; set; }

		public InAppProduct FindProduct(string identifier)
		{
			return Products == null ? null : Array.Find(Products, p => p.Identifier == identifier);
		}
	}
}
