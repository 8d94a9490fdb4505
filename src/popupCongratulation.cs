/*
 * Congratulation popup that shows a title, a message and any number of extra text lines. InitPopup
 * hides every pooled line and then takes one line per string from the pool, cloning the first line
 * when the pool runs out. Escape closes it only while it is the focused page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class popupCongratulation : UIPage
{
    public List<Text>   listText;

    public Text         textMsg;
    public Text         textTitle;


    /// <summary>
    /// Unlike the other pools, this accessor activates the line it returns. A clone is placed at
    /// local (0, 0) under the first line's parent and is kept for later calls.
    /// </summary>
    private Text nextText
    {
        get
        {
            for (int i = 0; i < listText.Count; ++i)
            {
                if (!listText[i].gameObject.activeSelf)
                {
                    listText[i].gameObject.SetActive(true);
                    return listText[i];
                }
            }

            GameObject cloneImage = Instantiate(listText[0].gameObject) as GameObject;

            cloneImage.transform.SetParent(listText[0].transform.parent);
            cloneImage.transform.localScale = new Vector2(1f, 1f);
            cloneImage.transform.localPosition = new Vector2(0, 0);

            Text text = cloneImage.GetComponent<Text>();
            listText.Add(text);
            text.gameObject.SetActive(true);

            return text;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void InitPopup(string strTitle,string strMsg,List<string> listStr)
    {
        for (int i = 0; i < listText.Count; ++i)
        {
            listText[i].gameObject.SetActive(false);
        }

        textTitle.text = strTitle;
        textMsg.text = strMsg;

        // Each read of nextText takes a new line. An empty listStr leaves only the title and
        // message visible.
        for (int i = 0; i < listStr.Count; ++i)
        {
            nextText.text = listStr[i];
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) == true && UIMgr.focused == this)
        { 
            OnClose();
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

}
