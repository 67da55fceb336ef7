// Stand-in for the app store's billing service. Not a store: nothing is charged, and every purchase
// answers unpaid. Only a test's own call (PayNextPurchase, visible to the test project alone) makes the
// next purchase answer paid.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public static class Billing
{
	static bool payNext;

	internal static void PayNextPurchase() { payNext = true; }

	/// <summary>Asks for a purchase of the product; done(true) only when it was paid.</summary>
	public static void Purchase(string productId, Action<bool> done)
	{
		bool paid = payNext;
		payNext = false;
		Host.Output("[billing] " + productId + (paid ? ": paid" : ": not paid"));
		done(paid);
	}
}
