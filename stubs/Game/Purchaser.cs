// Stands in for the in-app billing wrapper (Unity IAP): nothing is ever paid unless a test sets PayForTests.
using System.Collections;
using WELRIRIO;

public class Purchaser
{
	public static readonly Purchaser Instance = new Purchaser();

	// tests only: make purchases succeed
	public static bool PayForTests;

	// Buys the Store row storeIndex; result.value is true only if it was paid.
	public IEnumerator BuyCoroutine(int storeIndex, Boxer<bool> result)
	{
		yield return null;
		result.value = PayForTests;
	}

	// The Store row's price as text.
	public string Price(int storeIndex)
	{
		var row = RefTable.StoreModel.Instance.Get(storeIndex);
		if (row == null)
			return string.Empty;
		return row.PriceAmount.Value.ToString("N0");
	}
}
