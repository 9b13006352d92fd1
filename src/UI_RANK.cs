/*
 * One row of a standings list. Set fills the row's texts and tints them in one colour. Select
 * darkens the background, and Disable resets it to white before hiding, so a reused row starts
 * unselected. The damage format adds group separators, so 1234567 shows as "1,234,567" and 0 shows
 * as "0".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_RANK : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI txtPosition;
    [SerializeField] TextMeshProUGUI txtName;
    [SerializeField] TextMeshProUGUI txtKills;
    [SerializeField] TextMeshProUGUI txtScores;
    [SerializeField] Image imgBG;

    public void Set(Standings value, Color color)
    {
        txtPosition.text = value.Position.ToString();
        txtName.text = value.Name;
        txtKills.text = value.Kills.ToString();
        txtScores.text = value.Damage.ToString("###,###,##0");
        txtPosition.color = color;
        txtName.color = color;
        txtKills.color = color;
        txtScores.color = color;
    }

    public void Disable()
    {
        imgBG.color = Color.white;
        gameObject.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Select()
    {
        imgBG.color = Color.black;
    }
}
