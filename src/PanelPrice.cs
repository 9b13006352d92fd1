using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The price of an item on sale with its buy button, shown while there is something to buy.
/// </summary>
public class PanelPrice : MonoBehaviour
{
    [SerializeField]
    private Button btnBuy;
    [SerializeField]
    private TextMeshProUGUI txtPrice;
    [SerializeField]
    private GameObject currencyCOINS;
    [SerializeField]
    private GameObject currencyCASH;

    public void AddListener(UnityAction call)
    {
        btnBuy.onClick.AddListener(call);
    }

    /// <summary>
    /// Shows the value in the given .NET number format (null: plain digits) with the icon of its
    /// currency.
    /// </summary>
    public void Set(Points price, string format)
    {
        txtPrice.text = price.value.ToString(format);
        currencyCOINS.SetActive(price.currency == CURRENCY.COINS);
        currencyCASH.SetActive(price.currency == CURRENCY.CASH);
    }

    public void Visible(bool value)
    {
        gameObject.SetActive(value);
    }
}
