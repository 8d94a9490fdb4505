// What a typed click reaches: a button the player could press now, as the scene arranges it.
using System.Linq;
using CALMENO;
using Xunit;

public class ClickTests
{
    [Fact]
    public void ClicksReachOnlyWhatThePlayerCouldPress()
    {
        // 금단의 묶음: 사는 확인 창이 열린 동안 뒤의 목록은 눌리지 않고, 해금 카드 고르기 단추는 꺼져 있다
        Play.ToTitle();
        Play.Do("call pageTitle.OnShowDavilShop", "call PopupRebirthStore.SelectCategoryForbidden Category1", "call PopupMsg.ClickYes");
        Play.Do("call " + Play.Item<ScrollItemMaseogStore>(i => i.eKey == ValueKey.eOriRebecca) + ".OnClick", "call PopupRebirthStore.ItemBuy",
            "call ScrollItemRebirthStore.OnClick");
        Assert.Contains("refused: btnUnlockCardSelect is hidden", GameHost.Command("call PopupRebirthStore.SaveUnlockCard"));
        Assert.Contains("behind the open goBuyConfirmPanel", GameHost.Command("call ScrollItemMaseogStore.OnClick"));
        Assert.Contains("behind the open goBuyConfirmPanel", GameHost.Command("call PopupRebirthStore.OnClose"));
        Assert.Empty(GC.current.dictRebirthStore);

        // 잠긴 난이도, 단추가 부르지 않는 메서드와 정적 메서드
        Play.Do("call PopupRebirthStore.CloseBuyConfirm", "call PopupRebirthStore.OnClose", "call pageTitle.OnNext", "call pageTitle.OnNext",
            "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        Assert.Contains("refused: btnDiffSelectRight is not interactable", GameHost.Command("call pageTitle.ChangeDiff 1"));
        Assert.Equal("refused: no button calls pageTitle.ChangeDiff(2)", GameHost.Command("call pageTitle.ChangeDiff 2"));
        Assert.Equal("refused: no button calls pageTitle.ResetMenu", GameHost.Command("call pageTitle.ResetMenu"));
        Assert.Equal("refused: no button calls UIMgr.AddPage", GameHost.Command("call UIMgr.AddPage PopupRebirthStore"));

        // 나무의 둘째 줄은 미리 보기이고, 만들기 화면의 줄은 그 패널과 함께 꺼져 있다
        Play.NewGame();
        ActionCard card = pageDefence.obj.actionTreeCanvas.listActionCardD2.First(c => c.gameObject.activeSelf);
        Assert.Contains("is under cvTree2, which takes no clicks now", GameHost.Command("call " + Play.Item<ActionCard>(c => c == card) + ".OnClick"));
        Assert.Equal(0, GC.nDay);
        Assert.Equal("no active ScrollItemRoomSpecialModiItem", GameHost.Command("call ScrollItemRoomSpecialModiItem.OnClick"));

        // 레시피 창의 줄은 단추가 꺼져 있다 (보기만)
        Play.Do("call pageDefence.OnClickRecipeMenu", "wait 1");
        Assert.Contains("is disabled", GameHost.Command("call ScrollItemMonsterSpecialModi.OnClick"));
    }
}
