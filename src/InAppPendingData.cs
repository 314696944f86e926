/*
 * Stores one purchased package that the backend has not yet delivered: index, price, package id
 * and receipt, each under its own ValteRixPlayerPrefs key. Set and Clear save immediately.
 * IsPendingData first checks that the package id and receipt agree, then reports pending only when
 * a receipt is stored.
 */
using JsonFx.Json;

// In-app pending data is a container of in-app data that was purchased, but wasn't delivered yet
// by backend
public class InAppPendingData
{
	const string packageIndexSaveId = "inappPendingPackageIndex";
	const string packageSaveId = "inappPendingPackage";
	const string receiptSaveId = "inappPendingReceipt";
	const string packagePriceId = "inappPendingPrice";

	public InAppPendingData()
	{

	}

	/// <summary>
	/// Writing a new package overwrites any earlier pending one, since the keys are fixed.
	/// </summary>
	public void Set(int packageIndex, float packagePrice, string packageId, string receipt)
	{
		ValteRixPlayerPrefs.SetInt(packageIndexSaveId, packageIndex);
		ValteRixPlayerPrefs.SetString(packageSaveId, packageId);
		ValteRixPlayerPrefs.SetString(receiptSaveId, receipt);
		ValteRixPlayerPrefs.SetFloat(packagePriceId, packagePrice);
		ValteRixPlayerPrefs.Save();
	}

	public void Clear()
	{
		ValteRixPlayerPrefs.DeleteKey(packageIndexSaveId);
		ValteRixPlayerPrefs.DeleteKey(packageSaveId);
		ValteRixPlayerPrefs.DeleteKey(receiptSaveId);
		ValteRixPlayerPrefs.DeleteKey(packagePriceId);
		ValteRixPlayerPrefs.Save();
	}

	public bool IsPendingData()
	{
		CheckDataIntegrity();
		
		// After the integrity check, a stored receipt alone decides the result.
		if (string.IsNullOrEmpty(GetReceipt()))
		{
			return false;
		}
		
		return true;
	}

	private void CheckDataIntegrity()
	{
		// if package id or receipt are missing, remove both to avoid IAP-243 deadlock
		if (string.IsNullOrEmpty(GetPackageId()) != string.IsNullOrEmpty(GetReceipt()))
		{
			Clear();
		}
	}

	public int GetPackageIndex()
	{
		return ValteRixPlayerPrefs.GetInt(packageIndexSaveId);
	}

	public string GetPackageId()
	{
		return ValteRixPlayerPrefs.GetString(packageSaveId);
	}

	public string GetReceipt()
	{
		return ValteRixPlayerPrefs.GetString(receiptSaveId);
	}

	public float GetPrice()
	{
		return ValteRixPlayerPrefs.GetFloat(packagePriceId);
	}
}
