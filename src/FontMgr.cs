/*
 * Applies a shared font and a global size factor to the listed Text components once, when the
 * component starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FontMgr : MonoBehaviour {
    public List<Text> listText;

    private int[] arrTextSizeAll;

    #region UnityMethods
    void Start () {
        if (listText != null)
        {
            // All original sizes are recorded before any are changed. Null entries are skipped and
            // keep a 0 slot. A 20-point text with a factor of 1.5 becomes 30.
            arrTextSizeAll = new int[listText.Count];
            for (int i = 0; i < listText.Count; i++)
            {
                if (listText[i] == null) { continue; }
                arrTextSizeAll[i] = listText[i].fontSize;
            }
            for (int i = 0; i < listText.Count; i++)
            {
                if (listText[i] != null)
                {
                    listText[i].font = GC.fontText;
                    listText[i].fontSize = Mathf.RoundToInt(arrTextSizeAll[i] * GC.fFontSize);
                }
            }
        }
    }
	#endregion
}
