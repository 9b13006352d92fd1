/*
 * Binds one shop item row to its UI: name, price and a grouped amount, and a purchase button whose
 * click is ignored if it ended a scroll drag.
 */
using System;

using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class GoodsInfo : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI txtName;

	[SerializeField]
	private TextMeshProUGUI txtValue;

	[SerializeField]
	private TextMeshProUGUI txtPrice;

	[SerializeField]
	private Button btnPurchase;

	[SerializeField]
	private OnDragButtonInScroll onDragButtonInScroll;

	public void AddSingleListener(UnityAction call)
	{
		// All listeners are cleared first, so a reused row runs only the newest callback.
		btnPurchase.onClick.RemoveAllListeners();
		btnPurchase.onClick.AddListener(() =>
		{
			if(!onDragButtonInScroll.IsDragged)
				call();
		});
	}

	public void SetPrice(string value)
	{
		txtPrice.text = value;
	}

	public void SetName(string value)
	{
		txtName.text = value;
	}

	public void SetValue(int value)
	{
		// Digits are grouped in thousands, so 1234567 becomes "1,234,567" (separator depends on
		// culture) and 0 becomes "0".
		txtValue.text = value.ToString("###,###,##0");
	}
}
