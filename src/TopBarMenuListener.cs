using UnityEngine;

/// <summary>
/// Receives button events from the top bar menu.
/// </summary>
public interface TopBarMenuListener {
	/// <summary>
	/// Raises the buy currency button event.
	/// </summary>
	/// <param name="currency">Currency.</param>
	void OnBuyCurrencyButton(Currency currency);

	/// <summary>
	/// Raises the close button event.
	/// </summary>
	void OnCloseButton();
}
