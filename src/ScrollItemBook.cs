using UnityEngine;
using UnityEngine.UI;
using CALMENO;

/// <summary>
/// One row of the book list. It shows a book's icon, name, description and read progress, and it is
/// dimmed and made non-clickable until its prerequisite book is fully read. Clicking it asks
/// PopupBook.single to open the detail panel for its key.
/// </summary>
public class ScrollItemBook : MonoBehaviour
{
    PlayerBookData  data;
    BookKey         eKey;
    public Image    imgBookIcon;
    public Text     textName;
    public RectTransform    rtName;
    public Text     textDesc;
    public Text     textReadPer;
    public RectTransform rtReadPerFill;
    public Button   btnBook;
    public Image    imgNameBG, imgDescBG;

    public void Init(BookKey eKey)
    {
        this.eKey = eKey;
        this.data = GC.GetPlayerBook( eKey );
        BookData bData = BData.GetBook(eKey);

        textName.text = GC.GetBookName( eKey, true );
        // The name background is 100 units wider than the text's preferred width.
        rtName.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textName.preferredWidth + 100f);            
        textDesc.text = GC.GetBookDesc( eKey );
        imgBookIcon.sprite = bData.icon;

        // Uses the same formula as PopupBook.OpenDetail, so the row and the detail panel agree.
        // The fill stretches to fPer of the bar's width by moving anchorMax.x, and zero offsets
        // make it match the anchors exactly.
        float fPer = data.isAllRead == true ? 1f : (float)data.nReadCnt / (float)(bData.nClear + bData.nClearInc * data.nReadClearCnt);
        textReadPer.text = fPer.ToString("P0");
        rtReadPerFill.anchorMax = new Vector2(fPer,1f);
        rtReadPerFill.offsetMax = Vector2.zero;
        rtReadPerFill.offsetMin = Vector2.zero;
        // Books with no prerequisite (eNone) are always clickable.
        btnBook.interactable = bData.ePreRead == BookKey.eNone ? true : GC.GetPlayerBook(bData.ePreRead).isAllRead; 
        Color col = new Color( 57f / 255f, 42f / 255f, 35f / 255f );
        if( btnBook.interactable == false ) col = new Color( 32f / 255f, 32f / 255f, 32f / 255f );
        imgNameBG.color = col;
        imgDescBG.color = col;
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        PopupBook.single.OpenDetail(eKey);
    }
}
