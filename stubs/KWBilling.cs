// Stand-in for the in-app billing SDK that CoinDlg buys through: there is no store here, so every
// purchase is logged and answers unpaid, unless a test sets answerPaid.
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public static class KWBilling
{
	// What every purchase answers; only the tests can set it.
	internal static bool answerPaid;

	public static bool Purchase(string productId)
	{
		Debug.Log("KWBilling.Purchase " + productId + (answerPaid ? " paid" : " unpaid"));
		return answerPaid;
	}
}
