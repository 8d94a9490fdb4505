/*
 * Fills one result row with its description text and point value, then makes the row visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemGameOver : MonoBehaviour
{
    public Text txtDesc;
    public Text txtPt;

    public void InitItem(string strDesc, long nPt)
    {
        txtDesc.text = strDesc;
        txtPt.text = nPt.ToString();
        gameObject.SetActive(true);
    }
}
